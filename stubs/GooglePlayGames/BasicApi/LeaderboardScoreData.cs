// Stand-in for the games service's leaderboard query types (not the service): the options and the answer.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        PlayerCentered,
    }

    public enum LeaderboardCollection
    {
        Public,
    }

    public enum LeaderboardTimeSpan
    {
        AllTime,
    }

    public class LeaderboardScoreData
    {
        private readonly IScore mPlayerScore;

        internal LeaderboardScoreData(IScore playerScore)
        {
            mPlayerScore = playerScore;
        }

        public IScore PlayerScore
        {
            get { return mPlayerScore; }
        }
    }
}
