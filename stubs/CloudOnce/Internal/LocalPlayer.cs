// Stand-in for the sign-in service's score and profile records (not the library's API): the local player's entries.
using System;
using UnityEngine.SocialPlatforms;

namespace CloudOnce.Internal
{
    internal class LocalScore : IScore
    {
        public string leaderboardID { get; set; }
        public long value { get; set; }
        public DateTime date { get; }
        public string formattedValue { get { return value.ToString(); } }
        public string userID { get; set; }
        public int rank { get; set; }

        public void ReportScore(Action<bool> callback)
        {
            new UnifiedLeaderboard(leaderboardID).SubmitScore(value, result =>
            {
                if (callback != null)
                {
                    callback(result.Result);
                }
            });
        }
    }

    internal class LocalUserProfile : IUserProfile
    {
        public string userName { get; set; }
        public string id { get; set; }
    }
}
