using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Allavo.Core;

namespace Allavo.View.Soccer
{
    /// <summary>
    /// サッカー結果の勝敗カットイン.
    /// </summary>
    public class ResultCutInView : ViewMonoBehaviour
    {
        [SerializeField]
        private GameObject _winObject;

        [SerializeField]
        private GameObject _loseObject;

        [SerializeField]
        private GameObject _drawObject;

        [SerializeField]
        private Text _userScoreText;

        [SerializeField]
        private Text _targetScoreText;

        /// <summary>
        /// 勝ち時・負け時のカットイン表示フレーム数。
        /// </summary>
        [SerializeField]
        private int _winDisplayFrame = 10;

        [SerializeField]
        private int _loseDisplayFrame = 10;

        private bool _isEnd;

        private bool _isWin;

        /// <summary>
        /// カットインアニメーションが終ったかどうか.
        /// </summary>
        public bool IsEnd
        {
            get { return _isEnd; }
        }

        public void Initialize(bool isWin, int userScore, int targetScore)
        {
            _isEnd = false;
            _isWin = isWin;
            gameObject.SetActive(true);

            _winObject.SetActive(isWin);
            // isWin false with equal scores shows the draw image; the lose image appears only when
            // the scores differ.
            _loseObject.SetActive(!isWin && userScore != targetScore);
            _drawObject.SetActive(!isWin && userScore == targetScore);

            _userScoreText.text = userScore.ToString();
            _targetScoreText.text = targetScore.ToString();
        }

        /// <summary>
        /// 表示が終わるまで待ってカットインを閉じる
        /// </summary>
        public IEnumerator UpdateDisplay(Action callback)
        {
            // A draw uses the lose sound and the lose frame count.
            Singleton<AudioManager>.Instance.PlaySE(_isWin ? DefineSE.SOCCER_WIN : DefineSE.SOCCER_LOSE);

            int displayFrame = _isWin ? _winDisplayFrame : _loseDisplayFrame;
            // Waits one frame per count; zero or less closes on the same frame.
            while (displayFrame > 0)
            {
                displayFrame--;
                yield return null;
            }

            // IsEnd is true before callback runs. The callback must not be null, and this
            // GameObject stays active.
            _isEnd = true;
            _winObject.SetActive(false);
            _loseObject.SetActive(false);
            _drawObject.SetActive(false);

            callback();
        }
    }
}
