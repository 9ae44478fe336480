/*
 * Sound-effect cue IDs, numbered 1 through 4 in declaration order.
 */
namespace Amazing.Audio
{
    // 効果音のキュー ID
    public enum AUDIO_SE
    {
        DECIDE = 1,
        CANCEL = 2,
        PRESENT_SELECT = 3,
        PRESENT_SLIDER = 4,
    }
}
