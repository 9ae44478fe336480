/*
 * Nested sound-effect enum: OK is 1, CANCEL is 2.
 */
namespace Amazing.Audio
{
    // キュー ID
    public static class AudioInfo
    {
        public enum SE
        {
            OK = 1,
            CANCEL = 2,
        }
    }
}
