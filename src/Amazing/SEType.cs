/*
 * Enum of tap sound-effect cues; member values are the cue IDs.
 */
namespace Amazing
{
    // 効果音のキュー ID
    public enum SEType
    {
        Tap = 1,
        TapCancel = 2,
        TapOpen = 3,
    }
}
