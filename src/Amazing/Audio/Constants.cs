/*
 * Two integer sound-effect cue IDs, declared as compile-time constants.
 */
namespace Amazing.Audio
{
    // 効果音のキュー ID
    public static class Constants
    {
        public const int SE_BT_01 = 1;
        public const int SE_BT_02 = 2;
    }
}
