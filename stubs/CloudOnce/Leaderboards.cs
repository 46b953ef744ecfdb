// Stand-in for the leaderboards class the cloud library generates for a game (not the library): the leaderboard src/ uses.
using CloudOnce.Internal;

namespace CloudOnce
{
    public static class Leaderboards
    {
        public static UnifiedLeaderboard Height { get; } = new UnifiedLeaderboard("Height");
    }
}
