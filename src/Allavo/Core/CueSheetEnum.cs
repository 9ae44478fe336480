/*
 * Cue IDs held as enum values: the menu BGM is cue sheet type 2, and the button label SE is 1.
 */
namespace Allavo.Core
{
    // キュー ID
    public static class CueSheetEnum
    {
        public enum CueSheetType
        {
            BGM_MENU = 2,
        }
        public enum SEFileNameType
        {
            buttonLabel01 = 1,
        }
    }
}
