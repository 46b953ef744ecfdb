/*
 * Turns an unlocked achievement into a present and later pays the present out as physical coins.
 * AchievementUnlocked shows a message through BrickManager, stores the coin amount in
 * mPresentcoinSum and asks BrickManager to spawn the present. UsePresent then runs
 * SpawnCoinsRoutine, which reads that same field, releases one coin per frame and clears the field
 * at the end. SetValue can set the amount directly, and both the unlock and the payout send an
 * analytics event with the player's current state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using TMPro;
using DG.Tweening;
using System;

public class AchievementButton : MonoBehaviour
{
    public JumpInJumpOut presentJumpInJumpOut;
    public TextMeshProUGUI valueDisplay;
    public GameObject coinSpawnPosition;
    public Rigidbody2D rigidBody2D;
    public int sortingLayer = 1;

    /// <summary>
    /// Coins still held by this present. AchievementUnlocked and SetValue write it,
    /// SpawnCoinsRoutine reads it for its loop count, and it is set to 0 after the payout.
    /// </summary>
    private int mPresentcoinSum;

    public int PresentValue
    {
        get
        {
            return mPresentcoinSum;
        }
    }

    public void AchievementUnlocked(CloudOnce.Internal.UnifiedAchievement achievement, string messageText, int coinValue)
    {
        // A null or empty message falls back to the fixed congratulation text, and the message
        // panel is shown in both cases.
        if (!string.IsNullOrEmpty(messageText))
        {
            BrickManager.Instance.messageText.SetText(messageText);
            BrickManager.Instance.messageJumpInJumpOut.Show();
        }
        else
        {
            BrickManager.Instance.messageText.SetText("CONGRATULATION, HERE IS A PRESENT FOR YOU!");
            BrickManager.Instance.messageJumpInJumpOut.Show();
        }

        // The amount is stored here as well as passed to SpawnPresent, because SpawnCoinsRoutine
        // later reads the stored value.
        mPresentcoinSum = coinValue;
        BrickManager.Instance.SpawnPresent(coinValue, transform, 1.5f);

        //analytics
        Analytics.CustomEvent("UnlockedAchievement", new Dictionary<string, object>
        {
            { "playerID", CloudOnce.Cloud.PlayerID },
            { "coins", CoinAttractor.Instance.Coins },
            { "adFreeVersion", CloudOnce.CloudVariables.AdFreeVersion },
            { "gameTime",  Time.time},
            { "best", BrickManager.Instance.yourBestMarkerLine.Score},
            { "current", BrickManager.Instance.lastAttemptMarkerLine.Score},
            { "achievementID", achievement.ID },
            { "value", coinValue},
        });
    }

    public void UsePresent(bool achievement)
    {
        AudioPoolHelper.Play(BrickManager.Instance.clickSound);
        StartCoroutine(SpawnCoinsRoutine(achievement));
      
    }

    public void SetValue(int coinValue)
    {
        if(valueDisplay != null)
        {
            valueDisplay.SetText(coinValue.ToString());
        }
        mPresentcoinSum = coinValue;
    }

    IEnumerator SpawnCoinsRoutine(bool achievement)
    {    
        //analytics
        Analytics.CustomEvent("UsePresent", new Dictionary<string, object>
        {
            { "playerID", CloudOnce.Cloud.PlayerID },
            { "coins", CoinAttractor.Instance.Coins},
            { "adFreeVersion", CloudOnce.CloudVariables.AdFreeVersion },
            { "gameTime",  Time.time},
            { "best", BrickManager.Instance.yourBestMarkerLine.Score},
            { "current", BrickManager.Instance.lastAttemptMarkerLine.Score},
            { "value", mPresentcoinSum },
        });

        // Releases one coin per iteration, with a frame between them. For a sum of 3, i runs 2, 1,
        // 0, so the display shows the coins left after each release; a sum of 0 releases none.
        for (int i = mPresentcoinSum - 1; i >= 0; i--)
        {
            yield return null;
            PoolObject coinObject = BrickManager.Instance.coinPool.Pop();
            coinObject.transform.localScale = Vector3.one;
            coinObject.transform.position = coinSpawnPosition.transform.position;

            Coin coin = coinObject.GetComponent<Coin>();
            coin.SetFree(false, false, true, sortingLayer);

            Vector2 force;
            // Achievement presents throw coins downward (y between -1 and -0.5) and other presents
            // throw them upward (y between 0.1 and 0.7). In both cases x is within ±0.5 and the
            // vector is scaled by a random factor of 300 to 800.
            if (achievement)
            {
                force = new Vector2(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-1f, -0.5f)) * UnityEngine.Random.Range(300f, 800f);
            }
            else
            {
                force = new Vector2(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(0.1f, 0.7f)) * UnityEngine.Random.Range(300f, 800f);
            }

            if(valueDisplay != null)
            {
                valueDisplay.SetText(i.ToString());
            }
            coin.RigidBody2D.AddForce(force);

            AudioPoolHelper.Play(BrickManager.Instance.dispenceSounds.Random<AudioClip>(), BrickManager.Instance.dispenseSoundsVolumehRange.Random(0), BrickManager.Instance.dispenseSoundsPitchRange.Random(0.1f));
        }

        // Once the sum is cleared, another UsePresent releases nothing until SetValue or
        // AchievementUnlocked sets a new amount; the present is then hidden.
        mPresentcoinSum = 0;
        presentJumpInJumpOut.Hide();
    }
}
