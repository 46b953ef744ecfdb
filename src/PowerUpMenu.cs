using UnityEngine;

/// <summary>
/// The power-up panel; its power-ups are the Useables under it. The first time the coins can buy
/// one of them, it starts BrickManager's power-up tutorial (once: the tutorial marks itself done).
/// </summary>
public class PowerUpMenu : MonoBehaviour
{
    public int powerUpsForAchievement = 3;

    private Useable[] mUseables;

    private void Awake()
    {
        mUseables = GetComponentsInChildren<Useable>(true);
    }

    private void Update()
    {
        BrickManager brickManager = BrickManager.Instance;
        if (brickManager.PowerUpMenuMovementTutorialDone || brickManager.IsInsideTutorial)
        {
            return;
        }

        for (int i = 0; i < mUseables.Length; i++)
        {
            if (CoinAttractor.Instance.Coins >= mUseables[i].price)
            {
                brickManager.StartOpenPowerUpMenuTutorial();
                return;
            }
        }
    }

    /// <summary>
    /// Called after each power-up bought: the power-ups used in this run (their stack counts,
    /// which every restart clears) count towards the crazy construction achievement.
    /// </summary>
    public void CheckForAchievements()
    {
        int used = 0;
        for (int i = 0; i < mUseables.Length; i++)
        {
            used += mUseables[i].StackCount;
        }
        AchievementHelper.Increment(CloudOnce.Achievements.CrazyConstruction, used, powerUpsForAchievement, result => BrickManager.Instance.achievementButton.AchievementUnlocked(result, string.Empty, BrickManager.Instance.achievementCoinReward), null);
    }
}
