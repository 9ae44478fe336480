/*
 * Sound-effect cue IDs for decide, cancel and scroll, kept as constants.
 */
namespace Amazing.Audio
{
    // 効果音のキュー ID
    public static class SoundDefine
    {
        public const int SE_DECIDE = 1;
        public const int SE_CANCEL = 2;
        public const int SE_SCROLL = 3;
    }
}
