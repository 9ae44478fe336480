/*
 * Shows the player's new level as a cut-in. Initialize fills the level text and arms the frame
 * countdown, leaving the object hidden. UpdateUserLvCutIn shows the given level and holds it for
 * _displayFrame frames while IsUpdating is true. It then rearms the countdown and hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Allavo.Core;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// サッカーゲーム結果.
    /// </summary>
    public class SoccerGameResultUserLvCutInView : ViewMonoBehaviour
    {
        #region 公開メンバ

        public bool IsUpdating
        {
            get
            {
                return _isUpdating;
            }
        }
        #endregion

        #region 内部メンバ

        /// <summary>
        /// ユーザーLvのテキスト。
        /// </summary>
        [SerializeField]
        private Text _userLvText;

        /// <summary>
        /// 表示継続時間。
        /// </summary>
        [SerializeField]
        private int _displayFrame = 90;

        /// <summary>
        /// 残りの表示フレーム数.
        /// </summary>
        private int _displayTime;

        /// <summary>
        /// 表示更新中かどうか.
        /// </summary>
        private bool _isUpdating;
        #endregion

        #region 公開関数

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(int userLv)
        {
            gameObject.SetActive(true);

            _userLvText.SetText("{0}", userLv);
            _displayTime = _displayFrame;

            gameObject.SetActive(false);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public IEnumerator UpdateUserLvCutIn(int afterLv)
        {
            _isUpdating = true;

            gameObject.SetActive(true);

            _userLvText.SetText("{0}", afterLv);

            // With the default 90, the loop yields 90 times; Reset then restores the count so the
            // cut-in can run again.
            while (_displayTime >= 1)
            {
                _displayTime--;

                yield return null;
            }

            Reset();

            gameObject.SetActive(false);
        }

        /// <summary>
        /// リセット.
        /// </summary>
        private void Reset()
        {
            _displayTime = _displayFrame;
            _isUpdating = false;
        }
        #endregion
    }
}
