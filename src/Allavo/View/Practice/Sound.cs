/*
 * Nests the practice screen's background-music cue numbers as Sound.AssetBundles.BGM_ID.
 */
namespace Allavo.View.Practice
{
    // 練習画面の BGM のキュー ID
    public static class Sound
    {
        public static class AssetBundles
        {
            public enum BGM_ID
            {
                BGM_1_2_CLUBROOM = 2,
                BGM_1_9_PRACTICE = 9,
            }
        }
    }
}
