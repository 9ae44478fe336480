/*
 * Enum of sound-effect cues whose member values are the cue IDs.
 */
namespace Amazing.Audio
{
    // 効果音のキュー ID
    public enum SOUND_SE
    {
        Kettei_05 = 1,
        Shot_wav02 = 2,
        Kako_Mahjong04 = 3,
        DIDIDIdidi_metal1 = 4,
    }
}
