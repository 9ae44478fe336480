/*
 * Wraps a nested enum of two sound-effect cue IDs, select and cancel.
 */
namespace Amazing.Audio
{
    // キュー ID
    public static class SoundIdConstants
    {
        public enum SoundIdSe
        {
            SELECT = 1,
            CANCEL = 2,
        }
    }
}
