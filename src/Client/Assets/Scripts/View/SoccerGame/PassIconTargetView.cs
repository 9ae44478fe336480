/*
 * Places a pass receiver at its data's start position and shows its post-skill pass status. After
 * a flick, StartMove finds where the ball's line crosses the horizontal line at this target's
 * height. If that point is under 300 units away, StartMove sets a fixed-speed step toward it.
 * Update then steps toward the point each frame until it is within one step, pausing while the
 * game view reports the game ended. On collision the ball reads GetCharaId to credit this
 * receiver.
 */
using Amazing;
using Amazing.Unity;
using Allavo.Domain.SoccerGame;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// パスゲームのターゲット.
    /// </summary>
    public class PassIconTargetView : IconObjectView
    {
        private const int OUT_AREA_X = 520;
        private const float MOVE_SPEED = 6.0f;

        [SerializeField]
        private SdCharaObjectView _sdObjectView = null;

        [SerializeField]
        private Text _statusText = null;

        private PassGameView _passGameView = null;

        private Vector3 _targetPosition;

        private Vector3 _addVector;

        private bool _isMove;

        private PassCharacterData _passData = null;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize(PassGameView gameView, PassCharacterData passData)
        {
            this.SetPlayerType(CharacterPlayerType.Player);

            this._passGameView = gameView;
            this._passData = passData;
            // Loads the standing pose, with neither the action flag nor the goalkeeper flag set.
            this._sdObjectView.LoadSdCharaImage(this._passData.CharaId, false, false);
            this._isMove = false;
            this.transform.localPosition = passData.InitPosition;

            this._statusText.SetText("{0}", this._passData.PassStatusAfter);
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

            this.Move();
        }

        public int GetCharaId()
        {
            return this._passData.CharaId;
        }

        public bool IsLoad()
        {
            return this._sdObjectView.IsLoad;
        }

        public void StartMove(Vector3 ballVector, Vector3 ballPosition)
        {
            Vector3 ballStartPosition = ballPosition;
            // A second point, ten flick vectors along, fixes the ball's line.
            Vector3 ballEndPosition = ballPosition + (ballVector * 10);

            // The two points at x = ±520 on this target's y fix its horizontal line.
            // intersectLines receives the points in the order ball start, first screen point, ball
            // end, second screen point.
            Vector3 leftScreenPosition = new Vector3(OUT_AREA_X, this.transform.localPosition.y);
            Vector3 rightScreenPosition = new Vector3(-OUT_AREA_X, this.transform.localPosition.y);
            this._targetPosition = MathUtility.intersectLines(ballStartPosition, leftScreenPosition, ballEndPosition, rightScreenPosition);

            float distance = MathUtility.getDistance2D(this.transform.localPosition, this._targetPosition);
            // A crossing point 300 or more units away leaves the target still and _isMove false.
            if (distance >= 300f)
            {
                return;
            }

            float rad = MathUtility.getFromToRad(this.transform.localPosition, this._targetPosition);
            rad += 1.6f; //90度 なぜか90度足さないと北になる

            // ラジアンから移動距離に変換
            float addX = Mathf.Cos(rad) * MOVE_SPEED;
            float addY = Mathf.Sin(rad) * MOVE_SPEED;

            // A step of fixed length 6 per frame toward the crossing point.
            this._addVector = new Vector3(addX, addY);
            this._isMove = true;
        }

        private void Move()
        {
            // Holds position once checkRangeDistance2D reports the point within one step.
            if (MathUtility.checkRangeDistance2D(this.transform.localPosition, this._targetPosition, MOVE_SPEED))
            {
                return;
            }

            this.transform.localPosition += this._addVector;
        }
    }
}
