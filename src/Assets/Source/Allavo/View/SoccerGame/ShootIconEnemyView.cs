/*
 * Drives the goalkeeper in the shoot phase as a small state machine advanced on every unpaused
 * frame. Before the shot it stays IDLE and turns back and forth on a timer; the period, like its
 * walk and jump speeds, comes from the enemy defense status, and each turn tells ShootGameView to
 * move the aiming arrow to the opposite side. SetTargetPoint, given the ball's target and step
 * time, turns the keeper toward the target if needed. It then chooses WALK when the target lies
 * within the distance a walk covers in that time; otherwise WaiteJumpAnimation switches to JUMP
 * once the jump animation is half played. The child colliders are tagged Enemy, so the ball's
 * trigger check treats them as a save.
 */
using Amazing;
using Allavo.Domain.SoccerGame;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// シュートゲームのキーパービュー
    /// </summary>
    public class ShootIconEnemyView : IconObjectView
    {
        # region メンバ

        /// <summary>
        /// エネミーの向き
        /// </summary>
        private enum ENEMY_DIR
        {
            RIGHT = 0,
            LEFT = 1
        }

        /// <summary>
        /// エネミーの状態
        /// </summary>
        private enum ENEMY_STATE
        {
            /// <summary>
            /// IDLE is the enum default and therefore the starting state; nothing in this class
            /// switches back to it.
            /// </summary>
            IDLE,
            JUMP,
            WALK,
        }

        /// <summary>
        /// 加える角度
        /// </summary>
        private const float RAD = 1.6f;

        /// <summary>
        /// 方向切り替えのカウントの初期化
        /// </summary>
        private const int CHANGE_DIR_COUNT_INIT = 60;

        /// <summary>
        /// 移動する矩形トランスフォーム
        /// </summary>
        [SerializeField]
        private RectTransform _thisTransform = null;

        /// <summary>
        /// Both child colliders are marked Enemy in Initialize, so touching either counts as keeper
        /// contact for the ball.
        /// </summary>
        [SerializeField]
        private IconObjectView _waiteColliderView = null;

        [SerializeField]
        private IconObjectView _actionColliderView = null;

        [SerializeField]
        private SdCharaObjectView _sdCharaObjectView = null;

        /// <summary>
        /// Shown on a turnaround in SetTargetPoint and hidden once the pause frames run out.
        /// </summary>
        [SerializeField]
        private GameObject _exQuestionImage = null;

        [SerializeField]
        private Animator _enemyAnim = null;

        /// <summary>
        /// シュートゲームビュー
        /// </summary>
        private ShootGameView _shootGameView = null;

        /// <summary>
        /// シュートデータ
        /// </summary>
        private ShootData _shootData = null;

        /// <summary>
        /// 右方向回転
        /// </summary>
        private Quaternion _rightDirection = Quaternion.Euler(0, 180, 0);
        /// <summary>
        /// 左方向回転
        /// </summary>
        private Quaternion _leftDirection = Quaternion.Euler(0, 0, 0);

        /// <summary>
        /// エネミーの方向
        /// </summary>
        private ENEMY_DIR _dirState;

        /// <summary>
        /// 方向切り替えのカウント
        /// </summary>
        private int _chengeDirCount;

        /// <summary>
        /// 移動しない方向カウント
        /// </summary>
        private int _notDirMoveCount;

        /// <summary>
        /// 方向カウント
        /// </summary>
        private int _directionCount;

        /// <summary>
        /// シュートされているかどうか
        /// </summary>
        private bool _isShoot;


        /// <summary>
        /// エネミーステート
        /// </summary>
        private ENEMY_STATE _enemyState;

        /// <summary>
        /// 目標地点
        /// </summary>
        private Vector3 _targetPoint = Vector3.zero;

        /// <summary>
        /// 加える値
        /// </summary>
        private Vector3 _addvector = Vector3.zero;

        /// <summary>
        /// 移動時の速度
        /// </summary>
        private float _jumpSpeed = 0.0f;

        /// <summary>
        /// 移動速度
        /// </summary>
        private float _walkSpeed = 0.0f;

        # endregion

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="gameView">ゲームビュー</param>
        /// <param name="shootData">シュートデータ</param>
        public void Initialize(ShootGameView gameView,ShootData shootData)
        {
            SetPlayerType(CharacterPlayerType.Enemy);
            this._shootData = shootData;
            this._shootGameView = gameView;

            this._exQuestionImage.SetActive(false);

            // Defense is divided by 999, so 999 gives a rate of 1. The turn period is (int)((1 -
            // rate) × 50) + 30 frames: defense 999 turns every 30 frames, 0 every 80, and 600
            // every (int)(0.3994 × 50) + 30 = 49.
            float radMax = shootData.EnemyDefenseStatus / 999.0f;
            this._directionCount = (int)((1.0f - radMax) * 50.0f) + 30;
            this._chengeDirCount = this._directionCount;
            // Facing left at start matches ShootGameView placing the arrow on the right.
            this._thisTransform.rotation = this._leftDirection;
            this._dirState = ENEMY_DIR.LEFT;

            float speedDir = radMax;
            
            // The speed rate is floored at 0.3. Defense 600 gives a jump step of about 12.01 and a
            // walk step of about 6.01 per frame; defense 100 is raised to 0.3, giving 6 and 3.
            if (speedDir <= 0.3f)
            {
                speedDir = 0.3f;
            }

            this._jumpSpeed = speedDir * 20.0f;
            this._walkSpeed = speedDir * 10.0f;
            this._notDirMoveCount = 0;

            // The sprite finishes loading later; isLoadSd reports when it has, and
            // ShootGameView.Ready waits on it.
            this._sdCharaObjectView.LoadSdCharaImage(shootData.EnemyGoalKeeperId, false, true);
            this._sdCharaObjectView.SetActionBodySprite(true);
            
            this._waiteColliderView.SetPlayerType(CharacterPlayerType.Enemy);
            this._actionColliderView.SetPlayerType(CharacterPlayerType.Enemy);
        }

        /// <summary>
        /// ローディングしたかどうか
        /// </summary>
        /// <returns></returns>
        public bool isLoadSd()
        {
            return _sdCharaObjectView.IsLoad;
        }

        /// <summary>
        /// アップデート
        /// </summary>
        private void Update()
        {
            // Update can run before Initialize has supplied the game view, so such frames are
            // skipped.
            if (this._shootGameView == null)
            {
                return;
            }

            if (this._shootGameView.IsEndGame())
            {
                return;
            }

            MoveStateEnemy();
        }

        /// <summary>
        /// 移動する
        /// </summary>
        private void MoveStateEnemy()
        {
            switch(this._enemyState)
            {
                case ENEMY_STATE.IDLE:
                    MoveIdleEnemy();
                    break;
                case ENEMY_STATE.JUMP:
                    MoveJumpEnemy();
                    break;
                case ENEMY_STATE.WALK:
                    MoveWalkEnemy();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Idle状態だったとき
        /// </summary>
        private void MoveIdleEnemy()
        {
            // Once a shot is planned, idle turning stops; this matters during the jump wind-up,
            // while the state is still IDLE.
            if (!this._isShoot)
            {
                DirectionChangeEnemy();
            }
        }

        /// <summary>
        /// Jump状態だったとき
        /// </summary>
        private void MoveJumpEnemy()
        {
            // The jump step is applied on every unpaused frame, with no end condition in this
            // class.
            this._thisTransform.localPosition += this._addvector;
        }

        /// <summary>
        /// Walk状態だったとき
        /// </summary>
        private void MoveWalkEnemy()
        {
            // A turnaround in SetTargetPoint sets five frames of hesitation before the walk
            // starts.
            if (this._notDirMoveCount > 0)
            {
                this._notDirMoveCount--;
                return;
            }

            if (this._exQuestionImage.activeSelf)
            {
                this._exQuestionImage.SetActive(false);
            }

            // When checkRangeDistance2D returns true for the target within _walkSpeed, the keeper
            // stays put this frame; otherwise it takes one fixed walk step.
            bool checkDistance = MathUtility.checkRangeDistance2D(this._thisTransform.localPosition, this._targetPoint, this._walkSpeed);

            if (checkDistance)
            {
                return;
            }

            this._thisTransform.localPosition += this._addvector;

        }

        /// <summary>
        /// 目標地点へ設定する
        /// </summary>
        /// <param name="point"></param>
        public void SetTargetPoint(Vector3 point,float speedTime)
        {
            this._targetPoint = point;

            float distance = MathUtility.getDistance2D(this._thisTransform.localPosition, this._targetPoint);
            float angle = MathUtility.getFromToAngle(this._thisTransform.localPosition, this._targetPoint);
            // Same convention as the ball's GetMoveVector: degrees converted to radians, plus RAD.
            float radShoot = angle * Mathf.PI / 180.0f;
            radShoot += RAD;

            // The signed angle gives the target's side. A negative value while facing left, or a
            // positive one while facing right, turns the keeper round, sets a five-frame pause and
            // shows _exQuestionImage.
            float checkAngle = MathUtility.getFromToAngle180(this._thisTransform.localPosition, point);

            if (checkAngle < 0 && this._dirState == ENEMY_DIR.LEFT)
            {
                this._notDirMoveCount = 5;
                this._dirState = ENEMY_DIR.RIGHT;
                this._thisTransform.rotation = this._rightDirection;
                this._exQuestionImage.SetActive(true);
            }

            if (checkAngle > 0 && this._dirState == ENEMY_DIR.RIGHT)
            {
                this._notDirMoveCount = 5;
                this._dirState = ENEMY_DIR.LEFT;
                this._thisTransform.rotation = this._leftDirection;
                this._exQuestionImage.SetActive(true);
            }

            // Unit cos and sin scaled by speed, so each vector's length equals its speed.
            float jumpX = Mathf.Cos(radShoot) * this._jumpSpeed;
            float jumpY = Mathf.Sin(radShoot) * this._jumpSpeed;
            Vector2 jumpVector = new Vector2(jumpX, jumpY);

            float walkX = Mathf.Cos(radShoot) * this._walkSpeed;
            float walkY = Mathf.Sin(radShoot) * this._walkSpeed;
            Vector2 walkVector = new Vector2(walkX, walkY);

            // For example, walk speed 6 and speedTime 10 give a reach of 60 units; a target within
            // that, by isInDistance2D, is walked to, and anything farther is jumped at with the
            // 12-unit step.
            var checkMove = walkVector * speedTime;

            var checkDistance = checkMove.magnitude;

            var distanceState = MathUtility.isInDistance2D(this._thisTransform.localPosition, this._targetPoint, checkDistance);

            // Stops the idle turning from here on.
            this._isShoot = true;

            if (distanceState)
            {
                this._addvector = walkVector;
                this._enemyState = ENEMY_STATE.WALK;
            }
            else
            {
                this._addvector = jumpVector;
                // The keeper stays IDLE, without turning, until the coroutine switches it to JUMP.
                StartCoroutine(WaiteJumpAnimation());
            }
        }

        /// <summary>
        /// ジャンプアニメーションを待つ
        /// </summary>
        private IEnumerator WaiteJumpAnimation()
        {
            // Waits out any pause first, such as the cut-in, so the hesitation frames below are
            // counted during play.
            while (_shootGameView.IsEndGame())
            {
                yield return null;
            }

            // The turnaround pause is spent here because MoveWalkEnemy, which would otherwise
            // count it down, never runs on this path.
            while (this._notDirMoveCount > 0)
            {
                this._notDirMoveCount--;
                yield return null;
            }

            if (this._exQuestionImage.activeSelf)
            {
                this._exQuestionImage.SetActive(false);
            }

            this._enemyAnim.SetBool("JumpStart", true);

            // Movement begins only after layer 0 has entered the jump start state and reached half
            // of it (normalizedTime 0.5).
            while (!this._enemyAnim.GetCurrentAnimatorStateInfo(0).IsName("SoccerGame_Keeper_jump_start"))
            {
                yield return null;
            }

            while (this._enemyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f)
            {
                yield return null;
            }

            this._enemyState = ENEMY_STATE.JUMP;
        }

        /// <summary>
        /// 方向転換させる
        /// </summary>
        private void DirectionChangeEnemy()
        {
            // Counts down once per unpaused idle frame; at zero it reloads _directionCount and
            // flips, passing the new facing to ChangeDirectionArrow, which puts the arrow on the
            // opposite side.
            this._chengeDirCount--;
            if (this._chengeDirCount <= 0)
            {
                this._chengeDirCount = this._directionCount;
                if (this._dirState == ENEMY_DIR.RIGHT)
                {
                    this._thisTransform.rotation = this._leftDirection;
                    this._dirState = ENEMY_DIR.LEFT;
                    this._shootGameView.ChangeDirectionArrow(false);
                }
                else
                {
                    this._thisTransform.rotation = this._rightDirection;
                    this._dirState = ENEMY_DIR.RIGHT;
                    this._shootGameView.ChangeDirectionArrow(true);
                }
            }
        }
    }
}
