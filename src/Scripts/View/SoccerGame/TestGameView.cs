/*
 * Hosts the flick test. Initialize hands itself to the ball so the ball can report a success,
 * hides the success effect, and sets a 20-frame countdown. Each success shows the effect and runs
 * a coroutine that lowers _count once per frame, then hides the effect and restores the count to
 * 20.
 */
using Amazing;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.SoccerGame;
using UnityEngine;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    ///     フリックのテストゲームの表示を行うView
    /// </summary>
    public class TestGameView : ViewMonoBehaviour
    {
        /// <summary>
        ///     ボールのビュー
        /// </summary>
        [SerializeField]
        private TestBallView _testBallView;

        /// <summary>
        ///     成功の演出
        /// </summary>
        [SerializeField]
        private GameObject _succcessFlick;

        private int _count;

        /// <summary>
        ///     初期化
        /// </summary>
        public void Initialize()
        {
            this._testBallView.Initialize(this);
            this._succcessFlick.SetActive(false);
            this._count = 20;
        }

        public void CallSuccessFlick()
        {
            _succcessFlick.SetActive(true);
            StartCoroutine(this.WaiteSuccess());
        }

        public System.Collections.IEnumerator WaiteSuccess()
        {
            while (_count > 0)
            {
                _count--;
                yield return null;
            }
            _count = 20;
            _succcessFlick.SetActive(false);
        }
    }
}
