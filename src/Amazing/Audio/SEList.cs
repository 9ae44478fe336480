/*
 * Sound-effect cue IDs as constants; each name's value is the cue number.
 */
namespace Amazing.Audio
{
    // 効果音のキュー ID
    public static class SEList
    {
        public const int SE_OK = 1;
        public const int SE_CANCEL = 2;
        public const int SE_BUTTON_1 = 3;
        public const int SE_BLOCK_1_17 = 17;
    }
}
