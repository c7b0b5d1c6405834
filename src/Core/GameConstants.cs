/*
 * Static tuning values for the game: timings in seconds, the life count, slow-down factors, bandit
 * scoring tables, ranges for damage particles and an enum of joke identifiers. No logic runs here;
 * other gameplay code reads these members. The const members are fixed at compile time, but the
 * static fields (EXPL_DENCITY, the two bandit arrays, the particle vectors and
 * UI_WINDOW_HIDE_DELAY) can be assigned, and any assignment is seen by every reader.
 */
using UnityEngine;

namespace Core
{
    internal static class GameConstants
    {
        public static UnityEngine.Vector2 EXPL_DENCITY = new Vector2(64f, 64f);

        /// <summary>
        /// Values follow declaration order: the 24 location jokes take 0 to 23, so
        /// LOCATION_JOKE_COUNT is 24. The mg_level entries take 25 to 28 and ALL_JOKE_COUNT is 29.
        /// Adding a member before either count changes that count and every later value.
        /// </summary>
        public enum JokeName
        {
            loc1_waterpipe,
            loc1_windmill,
            loc1_alk_bandit,
            loc1_bird,
            loc1_building3_door,
            loc1_fluger,
            loc1_bell,

            loc2_lover,
            loc2_night,
            loc2_cart,
            loc2_barrels,
            loc2_robber,

            loc3_candles,
            loc3_elk,
            loc3_gramm,
            loc3_crocodile,
            loc3_owl,
            loc3_bear,

            loc4_cactus2_joke,
            loc4_wanted,
            loc4_griffin,
            loc4_baloon,
            loc4_bizons,
            loc4_night,

            LOCATION_JOKE_COUNT,

            mg_level17,
            mg_level18,
            mg_level19,
            mg_level20,

            ALL_JOKE_COUNT,

            /// <summary>
            /// UNDEFINED is set explicitly to -1, so it lies outside the counted range and leaves
            /// the other numbers unchanged.
            /// </summary>
            UNDEFINED = -1,
        };

        public const float G_PLAYER_INV_TIME = 1f;
        public const float STARTUP_PAUSE = 3f;
        public const int G_PLAYER_LIVES = 5;

        public const float G_DEATH_SLOW_K = 10f;
        public const float G_DEATH_SLOW_TIME = 0.2f;
        public const float G_DEATH_TOTAL_TIME = 3f;

        public const float G_HERO_SLOW_K = 10f;
        public const float G_HERO_SLOW_TIME = 0.2f;
        public const float G_HERO_MODE_TIME = 3f;

        public const float G_GAME_PAUSE_PERCENT = 70f;
        public const float G_GAME_COUNTINUE_PERCENT = 5f;
        public const float G_GAME_PAUSE_AMOUNT = 5f;

        public const float BANDIT_CHEER_TIME = 1.5f;

        /// <summary>
        /// Parallel to BANDIT_SCORE_MULT by index and of equal length (three entries), so the pairs
        /// are 1 to 2, 1.5 to 1.5 and -1 to 1. Both arrays must change together.
        /// </summary>
        public static float[] BANDIT_SCORE_TIME = new float[]
        {
            1f, 1.5f, -1f
        };

        public static float[] BANDIT_SCORE_MULT = new float[]
        {
            2f, 1.5f, 1f
        };

        public const float BANDIT_JUMP_SPEED = 4000f;
        public const float BANDIT_FADE_TIME = 0.1f;

        public static Vector2 DMG_PART_SPEED_RND = new Vector2(200f, 800f);
        public static Vector2 DMG_PART_ROTATE_RND = new Vector2(100f, 1200f);
        /// <summary>
        /// Only the y component is non-zero, so this vector pulls straight down.
        /// </summary>
        public static Vector3 DMG_PART_GRAVITY = new Vector3(0f, -500f, 0f);

        public const float DMG_PART_FLY_TIME = 0.1f;
        public const float DMG_PART_FLY_BLEND_TIME = 0.25f;

        public static float UI_WINDOW_HIDE_DELAY = 0.5f;
    }
}
