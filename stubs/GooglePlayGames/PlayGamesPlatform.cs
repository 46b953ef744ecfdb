// Stand-in for the games service's platform (not the service): score queries answered from the local leaderboard.
using System;
using CloudOnce.Internal;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform kInstance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance
        {
            get { return kInstance; }
        }

        /// <summary>Answers at once; PlayerScore is the local player's best (rank 1), or null before any submit.</summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            callback(new LeaderboardScoreData(new UnifiedLeaderboard(leaderboardId).PlayerBest()));
        }
    }
}
