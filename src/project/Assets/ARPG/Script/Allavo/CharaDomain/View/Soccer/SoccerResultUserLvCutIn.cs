/*
 * Shows the player's new level as a cut-in on the soccer result screen, for a set number of
 * frames. Initialize writes the starting level, primes the frame counter and leaves the object
 * inactive. UpdateUserLvCutIn runs as a coroutine: it shows the object with the new level, counts
 * the frames down, then resets and hides it. IsUpdating stays true for the whole run, and callers
 * poll it to hold back other display updates.
 */
using Amazing;
using Amazing.Unity;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Allavo.View.Soccer
{
    /// <summary>
    /// サッカー結果画面：ユーザーレベルカットインVIEWクラス.
    /// </summary>
    public class SoccerResultUserLvCutIn : ViewMonoBehaviour
    {
#region Serialize Fields
        /// <summary>
        /// ユーザーレベルText.
        /// </summary>
        [SerializeField]
        private Text _userLvText = null;
#endregion Serialize Fields

#region Varidble

        /// <summary>
        /// 更新表示時間カウンタ(内部処理用).
        /// </summary>
        private int _displayTime = 0;

        /// <summary>
        /// 更新中フラグ.
        /// </summary>
        private bool _isUpdating = false;

        /// <summary>
        /// ユーザーLvカットイン表示時間(さっとでます).
        /// </summary>
        [SerializeField]
        private int _displayFrame = 90;
#endregion Variable

#region Property
        /// <summary>
        /// 更新中フラグプロパティ.
        /// </summary>
        public bool IsUpdating
        {
            get { return _isUpdating; }
        }
#endregion Property

#region Public Method

        /// <summary>
        /// 初期化処理.
        /// </summary>
        /// <param name="userLv">ユーザーレベル</param>
        public void Initialize(int userLv)
        {
            gameObject.SetActive(true);
            _userLvText.SetText("{0}", userLv);
            // Primes the countdown so that the first UpdateUserLvCutIn run waits the full
            // _displayFrame frames.
            _displayTime = _displayFrame;

            // ここでStart() を実行しない
            // LeaderCutInView のBGM 処理が上書きされるため
            // あとで効果音が鳴らなくなるバグが発生する
            gameObject.SetActive(false);
        }

        /// <summary>
        /// ユーザーLvカットインを更新する.
        /// </summary>
        /// <returns>コルーチン</returns>
        public IEnumerator UpdateUserLvCutIn(int afterLv)
        {
            // The flag is set before the object is shown, so anything polling IsUpdating sees the
            // cut-in as busy from the first frame.
            _isUpdating = true;
            gameObject.SetActive(true);

            _userLvText.SetText("{0}", afterLv);

            // The coroutine yields once per frame while the counter is at least 1, so the default
            // of 90 keeps the cut-in up for 90 frames. A _displayFrame of 0 or less hides it at
            // once.
            while (_displayTime >= 1)
            {
                _displayTime--;
                yield return null;
            }

            // Reset re-arms the counter and clears IsUpdating before hiding, so a later level-up
            // gets a full display period.
            Reset();
            gameObject.SetActive(false);
        }
#endregion Public Method

#region Private Method
        /// <summary>
        /// リセット処理.
        /// </summary>
        private void Reset()
        {
            _displayTime = _displayFrame;
            _isUpdating = false;
        }
#endregion Private Method
    }
}
