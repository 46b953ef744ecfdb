using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// A line at another player's leaderboard score with the player's name, or the saved-state line.
/// </summary>
public class PlayerScoreLine : LineSettings
{
    [Header("Player Score Line")]
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI scoreText;

    private IScore mPlayerScore;

    /// <summary>
    /// The leaderboard score this line shows; the line's float score is its value.
    /// </summary>
    public new IScore Score
    {
        get { return mPlayerScore; }
    }

    public void SetPlayerScoreSettings(IUserProfile userProfile, IScore score)
    {
        mPlayerScore = score;
        nameText.SetText(userProfile.userName);
        SetScore(score.value);
    }

    public override void SetScore(float score)
    {
        base.SetScore(score);
        scoreText.SetText(((int)score).ToString());
    }
}
