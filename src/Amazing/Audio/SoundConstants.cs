/*
 * Mixes one background-music cue ID and two sound-effect cue IDs as integer constants.
 */
namespace Amazing.Audio
{
    // キュー ID
    public static class SoundConstants
    {
        public const int BGM_ClubmemberSelectScene = 2;
        public const int SE_System_SelectButtonType1 = 1;
        public const int SE_System_CancelButton = 2;
    }
}
