/*
 * Shows the match-result cut-in. Initialize hides every result object and score unit, then shows
 * the object for the given result and records whether that result counts as a win. UpdateDisplay
 * runs as a coroutine: it plays a win or non-win sound, waits the configured number of frames,
 * marks the cut-in as ended, hides any result object still active, and calls the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Gadget;
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Amazing.Audio;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// サッカーゲーム結果.
    /// </summary>
    public class SoccerGameResultCutInView : ViewMonoBehaviour
    {
        #region 公開メンバ

        /// <summary>
        /// カットインアニメーションが終ったかどうか.
        /// </summary>
        public bool IsEnd
        {
            get
            {
                return _isEnd;
            }
        }
        #endregion

        #region 内部メンバ
        /// <summary>
        /// 勝利演出のオブジェクト。
        /// </summary>
        [SerializeField]
        private GameObject _winObject;

        /// <summary>
        /// 大勝利演出のオブジェクト。
        /// </summary>
        [SerializeField]
        private GameObject _bigVictoryObject;

        /// <summary>
        /// 完全勝利演出のオブジェクト。
        /// </summary>
        [SerializeField]
        private GameObject _fullVictoryObject;

        /// <summary>
        /// 惜敗演出のオブジェクト。
        /// </summary>
        [SerializeField]
        private GameObject _loseObject;

        /// <summary>
        /// 引き分け演出のオブジェクト。
        /// </summary>
        [SerializeField]
        private GameObject _drawObject;

        [SerializeField]
        private GameObject _winScoreUnit;
        [SerializeField]
        private GameObject _bigVictoryScoreUnit;
        [SerializeField]
        private GameObject _fullVictoryScoreUnit;
        [SerializeField]
        private GameObject _loseScoreUnit;
        [SerializeField]
        private GameObject _drawScoreUnit;

        #endregion

        #region 内部変数
        /// <summary>
        /// カットインアニメーションが終ったかどうか.
        /// </summary>
        private bool _isEnd;

        /// <summary>
        /// 勝ちかどうか.
        /// </summary>
        private bool _isWin;

        /// <summary>
        /// 勝ち時のカットイン表示フレーム数。
        /// </summary>
        [SerializeField]
        private int _winDisplayFrame = 10;

        /// <summary>
        /// 負け時のカットイン表示フレーム数。
        /// </summary>
        [SerializeField]
        private int _loseDisplayFrame = 10;
        #endregion

        #region 公開関数
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="gameResult"></param>
        public void Initialize(int gameResult)
        {
            // Cleared so IsEnd reports false until the next UpdateDisplay finishes.
            _isEnd = false;

            _winScoreUnit.SetActive(false);
            _bigVictoryScoreUnit.SetActive(false);
            _fullVictoryScoreUnit.SetActive(false);
            _loseScoreUnit.SetActive(false);
            _drawScoreUnit.SetActive(false);

            gameObject.SetActive(true);

            _fullVictoryObject.SetActive(false);
            _bigVictoryObject.SetActive(false);
            _winObject.SetActive(false);
            _loseObject.SetActive(false);
            _drawObject.SetActive(false);

            switch (gameResult)
            {
                // NONE and unknown values show no result object and leave _isWin unchanged, so a
                // reused instance keeps the previous result's win flag.
                case (int)TeamBattle.BattleResultDetail.NONE:

                    break;

                case (int)TeamBattle.BattleResultDetail.LOSE:
                    // Loss and draw both count as non-wins for the sound and wait length in
                    // UpdateDisplay.
                    _isWin = false;
                    _loseObject.SetActive(true);
                    break;

                case (int)TeamBattle.BattleResultDetail.WIN:
                    // Win, big victory and full victory all count as wins.
                    _isWin = true;
                    _winObject.SetActive(true);
                    break;

                case (int)TeamBattle.BattleResultDetail.DRAW:
                    _isWin = false;
                    _drawObject.SetActive(true);
                    break;

                case (int)TeamBattle.BattleResultDetail.BIG_VICTORY:
                    _isWin = true;
                    _bigVictoryObject.SetActive(true);
                    break;

                case (int)TeamBattle.BattleResultDetail.FULL_VICTORY:
                    _isWin = true;
                    _fullVictoryObject.SetActive(true);
                    break;

                default:

                    break;
            }
        }

        /// <summary>
        /// 表示更新
        /// </summary>
        public IEnumerator UpdateDisplay(Action callback)
        {
            // Wins wait _winDisplayFrame frames and non-wins _loseDisplayFrame frames; each loop
            // pass yields one frame, so the default 10 holds the cut-in for 10 frames.
            if (_isWin)
            {
                Singleton<AudioManager>.Instance.PlaySE(50);

                for (int frame = 0; frame < _winDisplayFrame; frame++)
                {
                    yield return null;
                }
            }
            else
            {
                Singleton<AudioManager>.Instance.PlaySE(51);

                for (int frame = 0; frame < _loseDisplayFrame; frame++)
                {
                    yield return null;
                }
            }

            // IsEnd becomes true before the objects are hidden and the callback runs, all in the
            // same frame.
            _isEnd = true;

            // Each check hides an object only if it is still active.
            if (_fullVictoryObject.activeSelf)
            {
                _fullVictoryObject.SetActive(false);
            }

            if (_bigVictoryObject.activeSelf)
            {
                _bigVictoryObject.SetActive(false);
            }

            if (_winObject.activeSelf)
            {
                _winObject.SetActive(false);
            }

            if (_loseObject.activeSelf)
            {
                _loseObject.SetActive(false);
            }

            if (_drawObject.activeSelf)
            {
                _drawObject.SetActive(false);
            }

            callback();
        }
        #endregion
    }
}
