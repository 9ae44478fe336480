/*
 * Nested enum of UI sound-effect cue IDs: tap 1, open 2.
 */
namespace Amazing.Audio
{
    // キュー ID
    public static class AudioGlobalData
    {
        public enum UI_SE
        {
            COMMON_TAP = 1,
            COMMON_OPEN = 2,
        }
    }
}
