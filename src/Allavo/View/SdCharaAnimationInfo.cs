/*
 * Builds, once, a table of how many times each animation number plays. Every number defaults to
 * one play.
 */
namespace Allavo.View
{
    /// <summary>
    /// SDキャラのアニメーション情報
    /// </summary>
    public static class SdCharaAnimationInfo
    {
        /// <summary>アニメーション数（キャラ固有モーションと共通モーション）</summary>
        private const int ANIMATION_NUM = 96;
        /// <summary>深呼吸（待機）のモーション番号</summary>
        private const int DEEP_BREATH = 35;

        /// <summary>アニメーション番号ごとの再生回数（0 は止めるまでループ）</summary>
        public static readonly int[] PlayTimes = CreatePlayTimes();

        private static int[] CreatePlayTimes()
        {
            // The index is the animation number, from 0 to ANIMATION_NUM - 1.
            var playTimes = new int[ANIMATION_NUM];
            for (int i = 0; i < ANIMATION_NUM; i++)
            {
                playTimes[i] = 1;
            }
            // 待機系は数回繰り返す
            playTimes[DEEP_BREATH] = 3;
            // Number 80 also repeats three times, like the deep breath.
            playTimes[80] = 3;
            // 歩き・走り・接近・会話はAIが止めるまでループ
            playTimes[76] = 0;
            playTimes[77] = 0;
            playTimes[79] = 0;
            playTimes[84] = 0;
            return playTimes;
        }
    }
}
