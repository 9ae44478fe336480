/*
 * Nested sound-effect cue ID constants: OK is 1, Cancel is 2.
 */
namespace Amazing.Audio
{
    // キュー ID
    public static class AudioID
    {
        public static class SE
        {
            public const int OK = 1;
            public const int Cancel = 2;
        }
    }
}
