/*
 * Nested enum of sound-effect cue IDs, valued 1 and 2.
 */
namespace Amazing.Audio
{
    // キュー ID
    public static class AudioEnums
    {
        public enum SEType
        {
            SE_MENU_LIST_SELECT = 1,
            SE_MENU_POPUP = 2,
        }
    }
}
