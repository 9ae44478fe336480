/*
 * Integer cue IDs for background music, kept as compile-time constants.
 */
namespace Amazing.Audio
{
    // BGM のキュー ID
    public static class BGM
    {
        public const int MAIN_THEME = 1;
        public const int CLUBROOM = 2;
        public const int ALLAVO_MAP_TOP = 3;
        public const int BGM_GACHA = 4;
    }
}
