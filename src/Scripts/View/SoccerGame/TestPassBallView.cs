/*
 * Implements a pass-test ball that, once SetAddMoveVector starts it, moves by a fixed step each
 * frame. Update ends the game with 0 when the ball leaves the ±520 by ±300 local area. A collision
 * ends it with 0 on an enemy icon and 1 on a player icon. Both paths stop acting once
 * TestPassGameView reports IsEnd. Reset returns the ball to the position recorded in Initialize
 * and stops it.
 */
using Amazing;
using Allavo.Domain.SoccerGame;
using UnityEngine;

namespace Allavo.View.SoccerGame
{
    public class TestPassBallView : IconObjectView
    {
        /// <summary>
        /// 左右の壁
        /// </summary>
        private const int OUT_AREA_X = 520;

        /// <summary>
        /// 上下の壁
        /// </summary>
        private const int OUT_AREA_Y = 300;

        /// <summary>
        ///     ゲーム画面ビュー
        /// </summary>
        private TestPassGameView _gameView;

        /// <summary>
        /// 動く方向
        /// </summary>
        private Vector3 _addMoveVector;

        private Vector3 _initBallPosition;

        /// <summary>
        /// 動いているか
        /// </summary>
        private bool _isMove;

        public void Initialize(TestPassGameView gameView)
        {
            this.SetPlayerType(CharacterPlayerType.Player);
            this._gameView = gameView;
            // Recorded once here; Reset always returns to this point.
            this._initBallPosition = this.transform.localPosition;
            this._addMoveVector = Vector3.zero;
        }

        /// <summary>
        /// ボールの位置を戻す
        /// </summary>
        public void Reset()
        {
            this.transform.localPosition = this._initBallPosition;
            this._addMoveVector = Vector3.zero;
            this._isMove = false;
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            // The step is applied per frame without time scaling. A vector of (5, 0) moves 5 units
            // each frame, so speed follows the frame rate.
            if (!this._isMove)
            {
                return;
            }
            if (this._gameView.IsEnd)
            {
                return;
            }
            // 移動
            transform.localPosition += this._addMoveVector;
            Vector3 thisPosition = this.transform.localPosition;        

            // 画面外にいったら
            if (thisPosition.x > OUT_AREA_X || thisPosition.x < -OUT_AREA_X)
            {
                // ゲームオーバー
                this._gameView.EndGame(0);
            }

            // 画面外にいったら
            if (thisPosition.y > OUT_AREA_Y || thisPosition.y < -OUT_AREA_Y)
            {
                // ゲームオーバー
                this._gameView.EndGame(0);
            }
        }

        /// <summary>
        /// 加算移動量を設定する
        /// </summary>
        /// <param name="addMoveVector">加算移動量</param>
        public void SetAddMoveVector(Vector3 addMoveVector)
        {
            this._addMoveVector = addMoveVector;
            this._isMove = true;
        }

        /// <summary>
        /// 接触したときの処理
        /// </summary>
        /// <param name="collision">接触したコライダー</param>
        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (this._gameView.IsEnd)
            {
                return;
            }
            var iconObjectView = collision.gameObject.GetComponent<IconObjectView>();
            // An enemy-typed icon yields result 0 and a player-typed icon yields 1; any other type
            // does nothing.
            if (iconObjectView.PlayerType == CharacterPlayerType.Enemy)
            {
                this._gameView.EndGame(0);
                return;
            }
            else if (iconObjectView.PlayerType == CharacterPlayerType.Player)
            {
                this._gameView.EndGame(1);
                return;
            }
        }
    }
}
