/*
 * Numbers the sound-effect cues used by the practice screen.
 */
namespace Allavo.View.Practice
{
    // 練習画面の効果音のキュー ID
    public enum SE_ID
    {
        SE_1_1_DECIDE = 1,
        SE_1_2_CANCEL = 2,
        SE_1_10_PARADE = 10,
    }
}
