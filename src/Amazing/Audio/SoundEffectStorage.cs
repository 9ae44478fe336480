/*
 * Wraps a nested enum of sound-effect cues; each value is a cue ID.
 */
namespace Amazing.Audio
{
    // 効果音のキュー ID
    public static class SoundEffectStorage
    {
        public enum SoundEffect
        {
            Menu_Decide = 1,
        }
    }
}
