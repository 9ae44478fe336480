/*
 * Animates the shot ball as a fake 3D arc on a 2D canvas. CalcTargetPoint turns the flick into a
 * target point, and SetTargetPoint derives per-frame steps from it: a curved ball path with
 * falling vertical velocity, a straight reference point (_illusionTransform) and a shadow path
 * toward the target line. Each frame MoveBall applies these steps and shrinks the ball and shadow
 * by how close their y is to the target, which stands in for depth. The shrunken scale gates
 * everything else: IsBallArrival, the out-of-area check, and the trigger handling that calls
 * ClearGame or FailedGame on the owning ShootGameView.
 */
using Amazing;
using Allavo.Domain.SoccerGame;
using Allavo.View.SoccerGame;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// シュートゲームのボールビュー
    /// </summary>
    public class ShootIconBallView : IconObjectView
    {
        # region メンバ

        # region SerializeField

        /// <summary>
        /// シュートのレクトトランスフォーム
        /// </summary>
        [SerializeField]
        private RectTransform _thisTransform = null;

        /// <summary>
        /// シュートの影のレクトトランスフォーム
        /// </summary>
        [SerializeField]
        private RectTransform _transformBallShadow = null;

        /// <summary>
        /// シュートのターゲットのレクトトランスフォーム
        /// </summary>
        [SerializeField]
        private RectTransform _transformTargetLine = null;

        /// <summary>
        /// リジットボディ
        /// </summary>
        [SerializeField]
        private Rigidbody2D _rigitbody = null;

        # endregion

        /// <summary>
        /// 初速度
        /// </summary>
        private const float INITIAL_VELOCITY = 1.5f;

        /// <summary>
        /// 重力の初速度
        /// </summary>
        private const float GRAVITY_VELOCITY = 1.065f;

        /// <summary>
        /// xの重力
        /// </summary>
        private const float GRAVITY_X = 1.0f;

        /// <summary>
        /// yの重力
        /// </summary>
        private const float GRAVITY_Y = 5.0f;

        /// <summary>
        /// 最小スケールサイズ
        /// </summary>
        private const float MIN_SCALE = 0.60f;

        /// <summary>
        /// 最大レンジ
        /// </summary>
        private const int MAX_RANGE = 160;

        /// <summary>
        /// 最大パワー
        /// </summary>
        private const int MAX_POWER = 105;

        /// <summary>
        /// 最小パワー
        /// </summary>
        private const int MIN_POWER = 75;

        /// <summary>
        /// エリアからのx
        /// </summary>
        private const int OUT_AREA_X = 460;

        /// <summary>
        /// エリアからのy
        /// </summary>
        private const int OUT_AREA_Y = 250;

        /// <summary>
        /// 動く角度
        /// </summary>
        private const float MOVE_RAD = 1.6f;

        /// <summary>
        /// シュートゲームビュー
        /// </summary>
        private ShootGameView _shootGameView = null;

        /// <summary>
        /// シュートキャラデータ
        /// </summary>
        private ShootCharaData _shootCharaData = null;

        /// <summary>
        /// シュートの影の追加する動き
        /// </summary>
        private Vector3 _addMoveShadowVector = Vector3.zero;

        /// <summary>
        /// 追加する動き
        /// </summary>
        private Vector3 _addMoveVector = Vector3.zero;

        /// <summary>
        /// 動けるかどうか
        /// </summary>
        private bool _isMove;

        /// <summary>
        ///  幻想して作られたベクトル
        /// </summary>
        private Vector3 _illusionVector = Vector3.zero;

        /// <summary>
        /// 初速度のベクトル
        /// </summary>
        private Vector3 _initialVelocity = Vector3.zero;

        /// <summary>
        /// 影のスケールサイズの差
        /// </summary>
        private float _shadowScaleSubtraction;

        /// <summary>
        /// 最大のスケール
        /// </summary>
        private float _maxScale;

        /// <summary>
        /// 最大の距離
        /// </summary>
        private float _maxDis;

        /// <summary>
        /// トラフォームを幻想したもの
        /// </summary>
        private Vector3 _illusionTransform = Vector3.zero;

        /// <summary>
        /// 目標地点
        /// </summary>
        private Vector3 _targetPoint = Vector3.zero;

        /// <summary>
        /// スピードの時間
        /// </summary>
        private float _speedTime;

        /// <summary>
        /// リセットする場所
        /// </summary>
        private Vector3 _resetPos = Vector3.zero;

        /// <summary>
        /// リセットするスケール
        /// </summary>
        private Vector3 _resetScale = Vector3.zero;

        # endregion

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="gameView">ゲームビュー</param>
        /// <param name="charaData">キャラデータ</param>
        public void Initialize(ShootGameView gameView, ShootCharaData charaData)
        {
            SetPlayerType(CharacterPlayerType.Player);
            this._shootGameView = gameView;
            this._shootCharaData = charaData;

            // Reset restores these starting values.
            this._resetPos = this._thisTransform.localPosition;
            this._resetScale = this._thisTransform.localScale;

            this._maxScale = this._thisTransform.localScale.y;

            // If the shadow starts at y scale 0.5, as Reset sets it, this is 0.5. The shadow's
            // height then equals its width minus 0.5, clamped at 0; for example, width 0.7 gives
            // height 0.2.
            this._shadowScaleSubtraction = 1.0f - this._transformBallShadow.localScale.y;
            // The ball's starting vertical gap to the target line is the full depth range that
            // GetScaleSize divides by.
            this._maxDis = Mathf.Abs(this._transformTargetLine.localPosition.y - this._thisTransform.localPosition.y);
            this._illusionTransform = this._thisTransform.localPosition;
            this._targetPoint = this._thisTransform.localPosition;
            // Number of frames a GetMoveVector step needs to cover the whole distance; it is fixed
            // at 10 and is also passed on to the keeper.
            this._speedTime = 10.0f;
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            // Restores the start pose and stops movement. The velocity and target fields are left
            // as they are, because the next SetTargetPoint recomputes all of them.
            this._thisTransform.localPosition = this._resetPos;
            this._thisTransform.rotation = Quaternion.Euler(0, 0, 0);
            this._thisTransform.localScale = this._resetScale;
            this._isMove = false;
            this._illusionTransform = this._resetPos;

            this._rigitbody.angularVelocity = 0.0f;

            this._transformBallShadow.localScale = new Vector3(1.0f,0.5f,1.0f);
            // The shadow is placed 7 units below the ball at half height.
            this._transformBallShadow.localPosition = new Vector3(this._resetPos.x, this._resetPos.y - 7, this._resetPos.z);
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            // _isMove stays false until SetTargetPoint launches the ball; the shared pause flag
            // also freezes the ball during the cut-in and after the result.
            if (!this._isMove)
            {
                return;
            }

            if (this._shootGameView.IsEndGame())
            {
                return;
            }

            MoveBall();
        }

        /// <summary>
        /// ボールがエリアから外れたかどうかを判断する
        /// </summary>
        /// <returns></returns>
        public bool IsOutOfAreaBall()
        {
            // Until the ball has shrunk to MIN_SCALE it counts as still in flight, so it cannot be
            // out of area yet.
            if (!IsBallArrival())
            {
                return false;
            }
             
            var pos = this._thisTransform.localPosition;

            // The area is a box of ±460 by ±250 local units around the parent's origin.
            if (pos.x > OUT_AREA_X || pos.x < -OUT_AREA_X)
            {
                return true;
            }

            if (pos.y > OUT_AREA_Y || pos.y < -OUT_AREA_Y)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 衝突判定が触れていたとき
        /// </summary>
        public void OnTriggerStay2D(Collider2D collider)
        {
            // This callback repeats while the colliders overlap, so a contact that starts before
            // the ball has shrunk enough is still acted on once it has.
            if (this._shootGameView.IsEndGame())
            {
                return;
            }

            if (!IsBallArrival())
            {
                return;
            }

            var obj = collider.gameObject.GetComponent<IconObjectView>();
            if (obj == null)
            {
                return;
            }

            // 敵に触れたとき
            if (obj.PlayerType == CharacterPlayerType.Enemy)
            {
                // Keeper contact fails the shot only once the ball is above the target line; at or
                // below it the overlap is ignored.
                if (this._transformTargetLine.localPosition.y >= this._thisTransform.localPosition.y)
                {
                    return;
                }

                this._shootGameView.FailedGame();
                this._rigitbody.angularVelocity = 0.0f;
            }
            else if (obj.PlayerType == CharacterPlayerType.Player)
            {
                // A goal needs the ball at scale 0.5 or less (MIN_SCALE - 0.1), smaller than the
                // 0.6 that already allows a keeper save or the out-of-area check.
                if (!IsBallArrival(0.1f))
                {
                    return;
                }

                //貫通するとき
                this._shootGameView.ClearGame();

                this._rigitbody.inertia = this._rigitbody.angularVelocity;
                this._rigitbody.angularVelocity = 0.0f;
            }
        }

        /// <summary>
        /// ボールの目標地点を計算する
        /// </summary>
        public Vector3 CalcTargetPoint(Vector3 addMoveVector)
        {
            // フリックの処理の移動距離から計算して求める
            Vector3 addPoint = addMoveVector * 20.0f;

            // For example, a flick of (3, 5) adds (60, 100) to the ball position, giving a second
            // point on the shot line.
            Vector3 tragetVector = this._thisTransform.localPosition + addPoint;

            Vector2 point1 = new Vector2(460.0f, this._transformTargetLine.localPosition.y + 80.0f);
            Vector2 point2 = new Vector2(-460.0f, this._transformTargetLine.localPosition.y + 80.0f);

            this._targetPoint = MathUtility.intersectLines(
               this._thisTransform.localPosition, point1,
               tragetVector, point2);

            // SetTargetPoint also launches the ball, so by the time the keeper receives this point
            // the ball is already set moving.
            SetTargetPoint(this._targetPoint);

            return this._targetPoint;
        }

        /// <summary>
        /// スピードの時間を取得する
        /// </summary>
        /// <returns></returns>
        public float GetSpeedTime()
        {
            return this._speedTime;
        }

        /// <summary>
        /// ボールを動かす
        /// </summary>
        private void MoveBall()
        {
            // Velocity changes before position, so the first frame already includes one gravity
            // step.
            this._initialVelocity += this._addMoveVector;
            this._thisTransform.localPosition += this._initialVelocity;
            this._transformBallShadow.localPosition += this._addMoveShadowVector;
            // The straight reference advances evenly, and scale is computed from it rather than
            // from the curved position, so the arc's height never changes the ball's size.
            this._illusionTransform += this._illusionVector;
            UpdateBallScale();
        }

        /// <summary>
        /// ボールのスケールを更新する
        /// </summary>
        private void UpdateBallScale()
        {
            // Scaling stops once the ball is at 0.5 or smaller, so the ball and shadow keep their
            // last size from then on.
            if (!IsBallArrival(0.1f))
            {
                float scaleValue = GetScaleSize(this._targetPoint, this._illusionTransform);
                this._thisTransform.localScale = new Vector3(scaleValue, scaleValue);

                float shadowScaleValue = GetScaleSize(this._transformTargetLine.localPosition, this._transformBallShadow.localPosition);

                float numSubScale = Mathf.Max(shadowScaleValue - this._shadowScaleSubtraction,0.0f);

                this._transformBallShadow.localScale = new Vector3(shadowScaleValue, numSubScale);
            }   
        }

        /// <summary>
        /// スケールサイズを取得する
        /// </summary>
        /// <returns></returns>
        private float GetScaleSize(Vector3 target, Vector3 thisPoint)
        {
            float targetPointY = target.y;
            float thisY = thisPoint.y;
            float dY = Mathf.Abs(targetPointY - thisY);
            // Maps the y gap linearly from _maxScale (gap equal to _maxDis) down to 0.40000004
            // (gap zero). With _maxScale 1: a full gap gives 1, half the gap gives 1 - 0.5 × 0.6 =
            // 0.7, and zero gives about 0.4. A gap larger than _maxDis gives a negative rate and a
            // scale above _maxScale.
            float numRate = 1.0f - (dY / this._maxDis);
            float lastScaele = this._maxScale - 0.40000004f;
            float scaleSize = numRate * lastScaele;
            float scaleValue = this._maxScale - scaleSize;

            return scaleValue;
        }

        /// <summary>
        /// 目標地点を設定する
        /// </summary>
        private void SetTargetPoint(Vector3 targetPoint)
        {
            this._targetPoint = targetPoint;

            // One frame of straight travel, covering 1/_speedTime of the distance.
            this._illusionVector = GetMoveVector(targetPoint,this._thisTransform.localPosition);

            // The ball starts at twice the straight vertical speed and loses the same amount each
            // frame. With _speedTime 10 and a straight step y of 4, it starts at 8 with gravity 4
            // / 5 = 0.8, and after 10 frames its vertical speed is 0, having risen 36 (7.2 + 6.4 +
            // … + 0) against 40 for the reference point.
            this._initialVelocity = new Vector3(this._illusionVector.x, this._illusionVector.y * 2.0f);

            float gravity = this._illusionVector.y / (this._speedTime / 2.0f);
            this._addMoveVector = new Vector3(0, -GRAVITY_X * gravity);

            // The shadow heads for the target's x on the target line, so it slides along the
            // ground while the ball arcs above it.
            var shadowLine = new Vector3(targetPoint.x, this._transformTargetLine.localPosition.y);
            this._addMoveShadowVector = GetMoveVector(shadowLine, this._thisTransform.localPosition);

            this._isMove = true;
            // Rigidbody2D angular velocity is in degrees per second, so with _speedTime 10 the
            // ball spins at 100 degrees per second.
            this._rigitbody.angularVelocity = this._speedTime * 10.0f;
        }

        /// <summary>
        /// 目標地点への移動量を取得する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="thisPoint"></param>
        private Vector3 GetMoveVector(Vector3 target, Vector3 thisPoint)
        {
            // Returns a step of length distance / _speedTime along getFromToAngle, converted from
            // degrees to radians and offset by MOVE_RAD; the keeper uses the same 1.6 offset, so
            // both follow one angle convention.
            float distance = MathUtility.getDistance2D(thisPoint, target);
            float angle = MathUtility.getFromToAngle(thisPoint, target);
            float radShoot = angle * Mathf.PI / 180.0f;
            radShoot += MOVE_RAD;

            // コサインによってaxを求め、サインによってayを求める
            float ax = Mathf.Cos(radShoot) * distance;
            float ay = Mathf.Sin(radShoot) * distance;

            float ShootX = ax / this._speedTime;
            float ShootY = ay / this._speedTime;

            return new Vector3(ShootX, ShootY);
        }

        /// <summary>
        /// ボールが存在しているかどうか
        /// </summary>
        /// <returns></returns>
        private bool IsBallArrival(float sub = 0.0f)
        {
            // A smaller scale reads as farther into the screen; sub tightens the threshold, so
            // IsBallArrival(0.1f) needs 0.5 or less.
            if (this._thisTransform.localScale.x <= (MIN_SCALE - sub))
            {
                return true;
            }

            return false;
        }
    }
}
