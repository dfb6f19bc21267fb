/*
 * Gives the names of the level files by pattern: level1 to level8, extreme1 to extreme3, three
 * cohort endless levels and the tutorial. Each mode in Modes gets three numbered levels and one
 * endless level.
 */
using System.Linq;

namespace GameHost
{
    // The level files the scenes use, under src/Assets/Resources/Levels.
    public static class Levels
    {
        public static readonly string[] Standard = Enumerable.Range(1, 8).Select(i => "level" + i).ToArray();
        public static readonly string[] Extreme = Enumerable.Range(1, 3).Select(i => "extreme" + i).ToArray();
        public static readonly string[] CohortEndless = { "endless1", "endless2", "endless3" };
        public const string Tutorial = "TutorialLevel";

        // The modes UserData keeps, in GamemodsPage's order.
        public static readonly PlayerType[] Modes =
        {
            PlayerType.Default01, PlayerType.Default02, PlayerType.Default03, PlayerType.LimitPlayer, PlayerType.ThreePointLimit,
            PlayerType.TimePlayer, PlayerType.WallToWall, PlayerType.HoldPlayer, PlayerType.FlappyPlayer
        };

        public static string[] ModeLevels(PlayerType mode)
        {
            // String concatenation writes the enum's name, so Default01 gives Default01_1,
            // Default01_2 and Default01_3.
            return Enumerable.Range(1, 3).Select(i => mode + "_" + i).ToArray();
        }

        public static string ModeEndless(PlayerType mode)
        {
            // LimitPlayer, for example, gives LimitPlayer_endless.
            return mode + "_endless";
        }
    }
}
