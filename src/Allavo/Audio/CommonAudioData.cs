/*
 * Cue IDs shared across screens; Cancel is cue 2.
 */
namespace Allavo.Audio
{
    // 共通のキュー ID
    public static class CommonAudioData
    {
        public static class CommonAudio
        {
            public const int Cancel = 2;
        }
    }
}
