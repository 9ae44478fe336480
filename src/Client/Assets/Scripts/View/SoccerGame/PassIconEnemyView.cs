/*
 * Places an enemy marker that patrols back and forth horizontally around its data's start position
 * and ends the pass when the ball hits it. Initialize picks a random half-width and a speed scaled
 * from the enemy's pass status. It also loads the sprite, whose IsLoad the game view polls before
 * it becomes ready. Update moves the enemy only after Initialize has run and while the game view
 * is not ended.
 */
using Amazing;
using Amazing.Unity;
using Allavo.Domain.Core;
using Allavo.Domain.SoccerGame;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// パスゲームの敵.
    /// </summary>
    public class PassIconEnemyView : IconObjectView
    {
        private const float MOVE_SPEED = 3f;
        private const float MIN_RAD = 32;

        [SerializeField]
        private RectTransform _thisTransform = null;

        [SerializeField]
        private CircleCollider2D _collider = null;

        [SerializeField]
        private RectTransform _imageCircle;

        [SerializeField]
        private SdCharaObjectView _sdObjectView = null;

        [SerializeField]
        private Text _statusText = null;

        private PassGameView _passGameView = null;

        private PassEnemyData _passEnemyData = null;

        private Vector3 _moveTargetRight;

        private Vector3 _moveTargetLeft;

        private Vector3 _addVector;

        private float _moveSpeed;

        private Vector2 _targetPosition;

        private bool _isTarget1;

        private float _firstRad;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize(PassGameView gameView, PassEnemyData enemyData)
        {
            this.SetPlayerType(CharacterPlayerType.Enemy);

            this._passEnemyData = enemyData;
            this._passGameView = gameView;

            this._thisTransform.localPosition = enemyData.InitPosition;

            // Integer Random.Range excludes its upper bound, so the half-width is 60 to 99. For
            // example, 80 from x = 0 gives turning points at 80 and -80.
            int moveMaxSize = Random.Range(60, 100);
            this._moveTargetRight = new Vector3(this._thisTransform.localPosition.x + moveMaxSize, this._thisTransform.localPosition.y, this._thisTransform.localPosition.z);
            this._moveTargetLeft = new Vector3(this._thisTransform.localPosition.x - moveMaxSize, this._thisTransform.localPosition.y, this._thisTransform.localPosition.z);

            // Speed per frame is linear in status: 999 gives 10 and 500 gives about 5.0.
            float moveSpeedStatus = (float)this._passEnemyData.PassStatus / 999f;
            this._moveSpeed = moveSpeedStatus * 10;

            this._sdObjectView.LoadSdCharaImage(enemyData.EnemyCharaId);
            this._statusText.SetText("{0}", this._passEnemyData.PassStatus);

            this.SetTarget(true);
        }

        public bool IsLoad()
        {
            return this._sdObjectView.IsLoad;
        }

        private void Update()
        {
            if (this._passGameView == null)
            {
                return;
            }

            if (this._passGameView.IsEndGame())
            {
                return;
            }

            this.MoveEnemy();
        }

        private void SetTarget(bool isTarget1)
        {
            if (isTarget1)
            {
                this._targetPosition = this._moveTargetRight;
            }
            else
            {
                this._targetPosition = this._moveTargetLeft;
            }

            this._isTarget1 = isTarget1;
        }

        private void MoveEnemy()
        {
            // Switches to the other end once checkRangeDistance2D reports the current one within
            // three steps. For example, at speed 5 the switch happens within 15 units.
            if (MathUtility.checkRangeDistance2D(this._thisTransform.localPosition, this._targetPosition, this._moveSpeed * 3))
            {
                this.SetTarget(!this._isTarget1);
            }

            Vector2 myPosition = this._thisTransform.localPosition;
            float rad = MathUtility.getFromToRad(myPosition, this._targetPosition);

            rad += 1.6f; //90度 なぜか90度足さないと北になる

            // ラジアンから移動距離に変換
            float addX = Mathf.Cos(rad) * this._moveSpeed;
            float addY = Mathf.Sin(rad) * this._moveSpeed;

            this._addVector = new Vector2(addX, addY);

            // The step is built as a Vector2, so z gains nothing.
            this._thisTransform.localPosition += this._addVector;
        }
    }
}
