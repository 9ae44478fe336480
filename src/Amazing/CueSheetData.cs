/*
 * Nested enum TYPE whose member values are cue IDs numbered one to three.
 */
namespace Amazing
{
    // キュー ID
    public static class CueSheetData
    {
        public enum TYPE
        {
            BGM_SCENE_SOCCERLOAD = 1,
            BGM_SCENE_SOCCERLOAD_RIVAL = 2,
            CSE_UI_2INFO = 3,
        }
    }
}
