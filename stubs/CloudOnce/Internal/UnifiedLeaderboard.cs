// Stand-in for the cloud library's leaderboard (not the library): the local player's best submitted score in the local cloud file.
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace CloudOnce.Internal
{
    /// <summary>
    /// Only the local player is on the board: the best score submitted, stored under "leaderboard.ID",
    /// with rank 1.
    /// </summary>
    public class UnifiedLeaderboard
    {
        private readonly string mId;

        public UnifiedLeaderboard(string id)
        {
            mId = id;
        }

        public string ID
        {
            get { return mId; }
        }

        public void SubmitScore(long score, Action<CloudRequestResult<bool>> onComplete = null)
        {
            LocalScore best = PlayerBest();
            if (best == null || score > best.value)
            {
                LocalCloud.Set("leaderboard." + mId, score.ToString(CultureInfo.InvariantCulture), true);
            }
            if (onComplete != null)
            {
                onComplete(new CloudRequestResult<bool>(true));
            }
        }

        public void LoadScores(Action<IScore[]> callback)
        {
            LocalScore best = PlayerBest();
            callback(best == null ? new IScore[0] : new IScore[] { best });
        }

        public void ShowOverlay()
        {
            LocalScore best = PlayerBest();
            Console.WriteLine("Leaderboard overlay: " + mId);
            Console.WriteLine(best == null ? "  no scores" : "  1. " + Cloud.PlayerDisplayName + " " + best.value);
        }

        internal LocalScore PlayerBest()
        {
            string entry = LocalCloud.Get("leaderboard." + mId);
            if (entry == null)
            {
                return null;
            }
            LocalScore score = new LocalScore();
            score.leaderboardID = mId;
            score.value = long.Parse(entry, CultureInfo.InvariantCulture);
            score.userID = Cloud.PlayerID;
            score.rank = 1;
            return score;
        }
    }
}
