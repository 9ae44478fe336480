/*
 * Cue ID constants grouped by nested class; the value 2 appears under three different names.
 */
namespace Amazing.Audio
{
    // キュー ID
    public static class AudioDefine
    {
        public static class CuePoint
        {
            public const int BGM_Clubroom_Memberlist = 2;
            public const int SE_Menu_MenuSelectCancel = 2;
        }
        public static class SE
        {
            public const int BTM001 = 1;
            public const int BTM002 = 2;
        }
    }
}
