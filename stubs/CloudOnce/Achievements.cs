// Stand-in for the achievements class the cloud library generates for a game (not the library): the achievements src/ uses.
using CloudOnce.Internal;

namespace CloudOnce
{
    public static class Achievements
    {
        public static UnifiedAchievement HeightOfOne { get; } = new UnifiedAchievement("HeightOfOne");
        public static UnifiedAchievement GigantTower60 { get; } = new UnifiedAchievement("GigantTower60");
        public static UnifiedAchievement UltimateTower100 { get; } = new UnifiedAchievement("UltimateTower100");
        public static UnifiedAchievement InRow10 { get; } = new UnifiedAchievement("InRow10");
        public static UnifiedAchievement InRow20 { get; } = new UnifiedAchievement("InRow20");
        public static UnifiedAchievement InRow25 { get; } = new UnifiedAchievement("InRow25");
        public static UnifiedAchievement InRow40 { get; } = new UnifiedAchievement("InRow40");
        public static UnifiedAchievement InRow50 { get; } = new UnifiedAchievement("InRow50");
        public static UnifiedAchievement MissplacedInRow3 { get; } = new UnifiedAchievement("MissplacedInRow3");
        public static UnifiedAchievement MissplacedInRow4 { get; } = new UnifiedAchievement("MissplacedInRow4");
        public static UnifiedAchievement MissplacedInRow5 { get; } = new UnifiedAchievement("MissplacedInRow5");
        public static UnifiedAchievement PerfectUntilTheEnd { get; } = new UnifiedAchievement("PerfectUntilTheEnd");
        public static UnifiedAchievement EagleEye { get; } = new UnifiedAchievement("EagleEye");
        public static UnifiedAchievement OverAverage { get; } = new UnifiedAchievement("OverAverage");
        public static UnifiedAchievement SuperSpeed { get; } = new UnifiedAchievement("SuperSpeed");
        public static UnifiedAchievement CoinRain { get; } = new UnifiedAchievement("CoinRain");
        public static UnifiedAchievement CrazyConstruction { get; } = new UnifiedAchievement("CrazyConstruction");
        public static UnifiedAchievement AllColorsUnlocked { get; } = new UnifiedAchievement("AllColorsUnlocked");
        public static UnifiedAchievement EarnedCoins500 { get; } = new UnifiedAchievement("EarnedCoins500");
        public static UnifiedAchievement EarnedCoins2000 { get; } = new UnifiedAchievement("EarnedCoins2000");
        public static UnifiedAchievement EarnedCoins10000 { get; } = new UnifiedAchievement("EarnedCoins10000");

        public static UnifiedAchievement[] All { get; } =
        {
            HeightOfOne, GigantTower60, UltimateTower100, InRow10, InRow20, InRow25, InRow40, InRow50,
            MissplacedInRow3, MissplacedInRow4, MissplacedInRow5, PerfectUntilTheEnd, EagleEye, OverAverage,
            SuperSpeed, CoinRain, CrazyConstruction, AllColorsUnlocked, EarnedCoins500, EarnedCoins2000,
            EarnedCoins10000,
        };
    }
}
