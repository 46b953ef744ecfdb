/*
 * Wraps achievement unlocking and incrementing with guards and result callbacks, and records each
 * achievement's unlocked state at the time it is registered. Unlock and Increment do nothing when
 * there is no internet, the player is not signed in or the achievement is already unlocked.
 * Otherwise they forward to the achievement's own call and report through optional callbacks.
 */
using System;
using CloudOnce;
using CloudOnce.Internal;
using System.Collections.Generic;
using UnityEngine;

public static class AchievementHelper
{
    /// <summary>
    /// Maps an achievement ID to whether that achievement was already unlocked when it was
    /// registered.
    /// </summary>
    public static Dictionary<string, bool> achievementsStartStates = new Dictionary<string, bool>();

    public static void RegisterAchievementState(UnifiedAchievement achievement)
    {
        // The first registration of an ID wins, and later calls never overwrite it.
        if (!achievementsStartStates.ContainsKey(achievement.ID))
        {
            achievementsStartStates.Add(achievement.ID, achievement.IsUnlocked);
        }
    }

    public static void RegisterAllAchievements()
    {
        for (int i = 0; i < Achievements.All.Length; i++)
        {
            achievementsStartStates.Add(Achievements.All[i].ID, Achievements.All[i].IsUnlocked);
        }
    }

    public static void Unlock(this UnifiedAchievement achievement, Action<UnifiedAchievement> onUnlock,Action<CloudRequestResult<bool>> onComplete = null )
    {
        if (!CommonFunction.InternetAvaliable())
        {
            return;
        }

        if (!Cloud.IsSignedIn)
        {
            return;
        }

        if (achievement.IsUnlocked)
        {
            return;
        }

        achievement.Unlock(result =>
        {
            // onUnlock runs only when result.Result is true, while onComplete receives every
            // result.
            if (result.Result && onUnlock != null)
            {
                onUnlock(achievement);
            }
            if (onComplete != null)
            {
                onComplete(result);
            }
        });
    }

    public static void Increment(this UnifiedAchievement achievement, double current, double goal, Action<UnifiedAchievement> onUnlock, Action<CloudRequestResult<bool>> onComplete = null)
    {
        // Negative progress is logged and dropped before the connection and sign-in checks.
        if (current < 0)
        {
            Debug.LogError("under 0: " + current);
            return;
        }

        if (!CommonFunction.InternetAvaliable())
        {
            return;
        }

        if (!Cloud.IsSignedIn)
        {
            return;
        }

        if (achievement.IsUnlocked)
        {
            return;
        }

        achievement.Increment(current, goal, result =>
        {
            // Unlike in Unlock, the unlock callback here depends on the achievement's IsUnlocked
            // after the request, not on result.Result.
            if (achievement.IsUnlocked && onUnlock != null)
            {
                onUnlock(achievement);
            }
            if (onComplete != null)
            {
                onComplete(result);
            }
        });
    }
}
