/*
 * Sound-effect cue IDs as integer constants plus a nested ID class; several names share a value,
 * e.g. SE_001, SE_SYS_DECIDE, CLICK_BUTTON and GUI1 are all 1.
 */
namespace Amazing.Audio
{
    // 効果音のキュー ID
    public static class SE
    {
        public const int SE_001 = 1;
        public const int SE_002 = 2;
        public const int SE_040 = 40;
        public const int SE_SYS_DECIDE = 1;
        public const int SE_SYS_CANCEL = 2;
        public const int CLICK_BUTTON = 1;
        public const int BACK_BUTTON = 2;
        public const int GUI1 = 1;
        public const int ITEM_GET = 3;
        public const int LOGIN_BONUS_COUNT = 4;
        public const int SE_GACHA_RESULT = 5;
        public static class ID
        {
            public const int SOCCER_GAME_FLICK = 6;
        }
    }
}
