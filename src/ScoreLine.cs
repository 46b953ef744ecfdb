using TMPro;
using UnityEngine;

/// <summary>
/// The last and best lines. A stationary line stays at a score given outright (the saved best);
/// a line set from the current height moves with the tower.
/// </summary>
public class ScoreLine : LineSettings
{
    [Header("Score Line")]
    public TextMeshProUGUI scoreText;

    private bool mStationary;

    public bool Stationary
    {
        get { return mStationary; }
    }

    public void SetScore(float score, bool stationary)
    {
        // Set again at its own score (an equal resubmit), a stationary line stays stationary.
        mStationary = stationary || (mStationary && score == Score);
        SetScore(score);
    }

    /// <summary>
    /// Shows the whole bricks of the score; the line's tween passes fractions on the way.
    /// </summary>
    public void SetScoreDisplay(float score)
    {
        scoreText.SetText(((int)score).ToString());
    }
}
