/*
 * Moves the pass ball by a fixed offset each frame once launched, and decides how the round ends.
 * Leaving a box of ±520 by ±300 in local space, or touching an enemy, calls FailedGame. Touching a
 * player-typed icon calls ClearGame with that target's id. Movement and collision handling both
 * stop while the owning PassGameView reports the game ended. Initialize records the starting
 * position once, and Reset returns the ball there on later rounds.
 */
using Amazing.Unity;
using Allavo.Domain.SoccerGame;
using UnityEngine;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// パスゲームのボール.
    /// </summary>
    public class PassIconBallView : IconObjectView
    {
        // 飛んでったらどうなる?枠
        private const int OUT_AREA_X = 520;
        /// <summary>
        /// The limits are exclusive: x = 520 is inside, 520.5 is out.
        /// </summary>
        private const int OUT_AREA_Y = 300;

        [SerializeField]
        private RectTransform _thisTransform = null;

        [SerializeField]
        private Rigidbody2D _rigitbody = null;

        private PassGameView _passGameView = null;

        private Vector3 _addMoveVector;

        private bool _isMove = false;

        /// <summary>
        /// Ensures the reset position is captured only on the first Initialize, before the ball has
        /// moved.
        /// </summary>
        private bool _isInit;

        private Vector3 _resetPos;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize(PassGameView gameView)
        {
            this.SetPlayerType(CharacterPlayerType.Player);

            if (!this._isInit)
            {
                this._resetPos = this._thisTransform.localPosition;
            }
            else
            {
                this.Reset();
            }

            this._passGameView = gameView;
            this._isMove = false;
            this._isInit = true;
        }

        public void Reset()
        {
            this._thisTransform.localPosition = this._resetPos;
            this._isMove = false;
            // Also stops the spin that SetAddMoveVector starts.
            this._rigitbody.angularVelocity = 0;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        private void Update()
        {
            if (!this._isMove)
            {
                return;
            }

            if (this._passGameView.IsEndGame())
            {
                return;
            }

            // Moves through the transform, not the rigidbody. The rigidbody supplies only the
            // spin. The step is per frame, so the distance covered depends on frame rate.
            this._thisTransform.localPosition += this._addMoveVector;

            if (this.IsOutOfAreaBall())
            {
                this._passGameView.FailedGame();
                this._rigitbody.angularVelocity = 0;
            }
        }

        /// <summary>
        /// Stores the per-frame offset, spins the ball, marks it moving and starts the cut-in. The
        /// cut-in's callbacks set and later clear the end flag that gates this Update.
        /// </summary>
        public void SetAddMoveVector(Vector3 addMoveVector)
        {
            this._addMoveVector = addMoveVector;
            this._rigitbody.angularVelocity = 100;
            this._isMove = true;
            this._passGameView.StartCutInWaza();
        }

        public bool IsOutOfAreaBall()
        {
            Vector3 position = this._thisTransform.localPosition;
            if (position.x > OUT_AREA_X || position.x < -OUT_AREA_X)
            {
                return true;
            }

            if (position.y > OUT_AREA_Y || position.y < -OUT_AREA_Y)
            {
                return true;
            }

            return false;
        }

        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (this._passGameView.IsEndGame())
            {
                return;
            }

            IconObjectView iconObjectView = collision.gameObject.GetComponent<IconObjectView>();
            // PlayerType picks the outcome. A Player hit is cast to PassIconTargetView, so every
            // player-typed icon the ball can touch must be a target view.
            if (iconObjectView.PlayerType == CharacterPlayerType.Enemy)
            {
                this._passGameView.FailedGame();
                this._rigitbody.angularVelocity = 0;
            }
            else if (iconObjectView.PlayerType == CharacterPlayerType.Player)
            {
                PassIconTargetView passIconTargetView = (PassIconTargetView)iconObjectView;
                this._passGameView.ClearGame(passIconTargetView.GetCharaId());
                this._rigitbody.angularVelocity = 0;
            }
        }
    }
}
