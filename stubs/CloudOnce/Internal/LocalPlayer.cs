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

        // Scores are submitted through the leaderboard; the interface asks for the member.
        public void ReportScore(Action<bool> callback)
        {
        }
    }

    internal class LocalUserProfile : IUserProfile
    {
        public string userName { get; set; }
        public string id { get; set; }
    }
}
