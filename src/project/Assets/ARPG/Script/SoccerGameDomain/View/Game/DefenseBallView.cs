/*
 * Animates the ball in the defence mini-game as it flies from the shooter toward a target point,
 * with a shadow that moves separately. After Initialize and Reset, StartMove works out per-frame
 * steps and Update moves and scales the ball and shadow until the game view reports the end of the
 * game. Once the ball's scale reaches 1.3 it counts as arrived, and the game view is asked to show
 * an arrow each frame. An overlap with a flick collider after arrival then knocks the ball off
 * screen along the flick vector. If the scale reaches 2.5 first, the defence fails.
 */
using UnityEngine;
using System.Collections;

using SoccerGameDomain = Allavo.Domain.SoccerGame;
using Amazing;


namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// ディフェンスのボールのビュークラス.
    /// </summary>
    public class DefenseBallView : ViewMonoBehaviour
    {
        #region Constant 
        /// <summary>
        /// 場外とするエリア.
        /// </summary>
        private const int OUT_AREA_X = 500, OUT_AREA_Y = 300;

        /// <summary>
        /// ボールが飛ぶ力.
        /// </summary>
        private const float INITIAL_VELOCITY = 1.5f;

        /// <summary>
        /// ボールが最大になる時のスケール.
        /// </summary>
        private const float MAX_SCALE = 1.5f;
        #endregion Constant 

        #region Serialize Variable
        /// <summary>
        /// ボールの座標.
        /// </summary>
        [SerializeField]
        private RectTransform _thisTransform = null;

        /// <summary>
        /// 影の座標.
        /// </summary>
        [SerializeField]
        private RectTransform _transformShadow = null;

        /// <summary>
        /// リジットボディ座標.
        /// </summary>
        [SerializeField]
        private Rigidbody2D _rigitbody = null;
        #endregion Serialize Variable

        #region Variable.

        /// <summary>
        /// 自分が登録された試合処理クラス.
        /// </summary>
        private DefenseGameView _defenseGameView = null;
        
        /// <summary>
        /// ディフェンスデータの初期化
        /// </summary>
        private SoccerGameDomain.DefenseData _defenseData=null;

        /// <summary>
        /// ボールが動く量(加速度数値)(反映後の値).
        /// </summary>
        private Vector3 _addMoveVector;

        /// <summary>
        /// 影が移動する量(加速度数値)(反映後の値).
        /// </summary>
        private Vector3 _addMoveShadow;

        /// <summary>
        /// 拡大の変動値（ボールサイズ）.
        /// </summary>
        private Vector3 _scaleUpRate;

        /// <summary>
        /// 拡大の変動値（影のサイズ）.
        /// </summary>
        private Vector3 _scaleUpShadowRate;

        /// <summary>
        /// 初速スピード量.
        /// </summary>
        private Vector3 _initialVelocity;

        /// <summary>
        /// ボールと影の差のScaleの割合.
        /// </summary>
        private float _shadowScaleSubtraction;
        /// <summary>
        /// ボールの初期のスケール.
        /// </summary>
        private float _minScale;

        /// <summary>
        /// ボール初期化から最大位置までの距離.
        /// </summary>
        private float _maxDis;

        /// <summary>
        /// 到達までの時間.
        /// </summary>
        private float _speedTime;

        /// <summary>
        /// フリック移動の目標点.
        /// </summary>
        private Vector3 _flickVector;

        /// <summary>
        /// 目標点.
        /// </summary>
        private Vector3 _targetPoint;
        #endregion Variable.

        #region Property.
        //--- 移動処理をセットするか.---//
        private bool _isMove;
        #endregion Property.

        #region Public Method.

        /// <summary>
        /// 初期化処理.
        /// </summary>
        /// <param name="defenseData"> ディフェンスデータ　</param>
        public void Initialize(DefenseGameView gameView, SoccerGameDomain.DefenseData defenseData)
        {
			
            // The game view is queried for the end of the game and receives success, failure and
            // arrow calls, so it must be set before Update runs.
            _defenseGameView = gameView;
            _defenseData = defenseData;

            //== ディフェンスデータからシュートの威力を取得しボールの到達時間に影響が出ないように調節 ==/
            float ShootStatus = _defenseData.EnemyShootStatus / 1000f;
            if (ShootStatus >= 1)
            {
                ShootStatus = 1;
            }
            //== 到達にかかる時間 ==/
            float speedTime = 30f;
            // Flight time in frames, which StartMove and GetMoveVector divide by. With 30, a
            // distance of 300 units becomes 10 units per frame.
            _speedTime = speedTime;
            // Taken from whatever scale the ball has when Initialize runs. StartMove derives the
            // growth rate from this value up to MAX_SCALE.
            _minScale = _thisTransform.localScale.y;
            _shadowScaleSubtraction = 1f - _transformShadow.localScale.y;
            _maxDis =  Mathf.Abs(270 - _thisTransform.localPosition.y);

            _flickVector = Vector3.zero;
        }

        /// <summary>
        /// ボールと影の初期化.
        /// </summary>
        public void Reset()
        {
            // UI座標設定
            _thisTransform.gameObject.SetActive(true);

            // The ball goes back to the local origin at scale 0.5, and the shadow sits 8 units
            // below it, flattened to 0.1 in height.
            _thisTransform.localPosition = Vector3.zero;
            _thisTransform.localScale = new Vector3(0.5f, 0.5f, 1);

            _transformShadow.gameObject.SetActive(true);
            _transformShadow.localPosition = new Vector3(0, -8);
            _transformShadow.localScale = new Vector3(0.5f, 0.1f, 1);

            // 移動速度初期化
            _isMove = false;
        }

        /// <summary>
        /// 更新処理.
        /// </summary>
        private void Update()
        {
            // 落ちる段階に入った
            if (!_isMove)
            {
                // Nothing moves until StartMove sets _isMove, and Reset clears it again.
                return;
            }

            // ゲーム終了後だった場合動かさない
            if (_defenseGameView.IsEndGame())
            {
                return;
            }

            // 移動処理
            MoveBall();

            // ボールが大きくなったら画面外へ行ってしまったら失敗
            IsFailedDefense();

            // 着弾時ならアロー表示
            if (IsBallArrival())
            {
                // The arrow is requested on every frame from arrival onward, not just once.
                _defenseGameView.ShowArrow(_targetPoint);
            }
        }

        /// <summary>
        /// 当たり判定(コライダー2Dはオブジェクトのラベルによって分けられるので)
        /// </summary>
        /// <param name="collider">引っかかったオブジェクトの持っている2Dコライダー</param>
        public void OnTriggerStay2D(Collider2D collider)
        {
            // ゲーム終了後は処理しない
            if (_defenseGameView.IsEndGame())
            {
                return;
            }

            // Overlaps are ignored until the ball reaches scale 1.3.
            if (!IsBallArrival())
            {
                return;
            }

            //== 当たったのがフリック当たり判定（着弾位置がカーソルと一定の範囲内だった場合）ならボール移動処理を始める ==/
            if (collider.name.StartsWith("DefenseTrajectoryPoint") && collider.gameObject.activeSelf ||
               collider.name.StartsWith("ImageFlickCollider") && collider.gameObject.activeSelf)
            {
                // Colliders are matched by name prefix and must be active. OnTriggerStay2D is
                // called on every physics step while an overlap lasts.
                _defenseGameView.StartCutInWaza();
                StartCoroutine(MoveFlickImpact());
            }
        }

        /// <summary>
        /// フリックでボールを弾く処理.
        /// </summary>
        /// <returns> コルーチン </returns>
        public IEnumerator MoveFlickImpact()
        {
            // ディフェンスゲームフェーズ終了待ち
            while (_defenseGameView.IsEndGame())
            {
                // Waits while the game view reports the game as ended. If the game is still
                // running, the coroutine goes on at once.
                yield return null;
            }

            // シュートを止める処理
            _defenseGameView.ClearGame();

            // 影をoff
            _transformShadow.gameObject.SetActive(false);

            //== 移動量を２倍に ==/
            _flickVector = _flickVector * 2;
            // The doubled flick vector is added to both ball and shadow each frame until the ball
            // leaves the area of ±500 by ±300.
            while (!IsOutOfAreaBall())
            {
                _thisTransform.localPosition += _flickVector;
                _transformShadow.localPosition += _flickVector;
                yield return null;
            }

            // 回転処理を止める
            _rigitbody.angularVelocity = 0;
        }

        /// <summary>
        /// 移動開始処理.
        /// </summary>
        /// <param name="target">ターゲット</param>
        public void StartMove(Vector3 target)
        {
            // ターゲット座標記録
            _targetPoint = target;

            // 影とボールの動く方向と量をそれぞれ落下地点まで飛ぶように設定
            Vector3 addMove = GetMoveVector(_thisTransform.localPosition, _targetPoint);
            // By default the shadow uses the same per-frame step toward the target as the ball.
            _addMoveShadow = addMove;

            // ターゲットが-100より上なら影は-100の高さを目標にする
            if (target.y > -100f)
            {
                // For targets above y -100, the shadow aims at the same x but at y -100. A target
                // of (200, 100), for example, sends the shadow toward (200, -100).
                Vector3 tempTarget = new Vector3(_targetPoint.x, -100f);
                _addMoveShadow = GetMoveVector(_thisTransform.localPosition, tempTarget);
            }

            // ターゲットの高さによって、弾道移動の計算方法を切り替える
            if (target.y <= 0)
            {
                // y ベース
                _initialVelocity = new Vector3(addMove.x, addMove.y + 20);
                // Targets at y 0 or below: the ball gets 20 extra upward units per frame and loses
                // 10/(speedTime/2) each frame. With speedTime 30 that is about 0.667 per frame, so
                // the extra lift is used up after 30 frames.
                float baseToShadowUnitY = 10 / (_speedTime / 2f); 
                _addMoveVector = new Vector3(0, -1 * baseToShadowUnitY);
            }
            else
            {
                // 移動量ベース
                _initialVelocity = new Vector3(addMove.x, addMove.y * 2);
                // Targets above y 0: the vertical step falls from twice addMove.y to zero over
                // speedTime frames. With 30 frames the vertical steps add up to 29 times
                // addMove.y, close to the 30 of a straight path.
                float baseToShadowUnitY = addMove.y / (_speedTime / 2f);
                _addMoveVector = new Vector3(0, -1 * baseToShadowUnitY);
            }

            // ボールのスケール変化を計算
            float ushadowScaleUnit = (MAX_SCALE - _minScale) / _speedTime;
            // Ball scale grows linearly from _minScale toward MAX_SCALE over speedTime frames and
            // keeps growing after that. From 0.5 over 30 frames the step is 1/30, so arrival at
            // 1.3 comes after 24 frames and failure at 2.5 after 60.
            _scaleUpRate = new Vector3(ushadowScaleUnit, ushadowScaleUnit);

            // 影のスケール変化計算
            _scaleUpShadowRate = new Vector3(ushadowScaleUnit, ushadowScaleUnit / 2f);
		
			// 移動処理
            _isMove = true;

            // 回転処理開始.
            _rigitbody.angularVelocity = _speedTime * 10f;
        }

        /// <summary>
        /// フリックベクトル数値をセットします.
        /// </summary>
        /// <param name="vector">スワイプベクトル</param>
        public void SetFlickVector(Vector3 vector)
        {
            // Stored for MoveFlickImpact, which doubles it before use.
            _flickVector = vector;
        }
        #endregion Public Method.

        #region Private Method.

        /// <summary>
        /// ボールの座標の移動処理.
        /// </summary>
        private void MoveBall()
        {
            // 加速度を毎フレーム計算する.
            _initialVelocity += _addMoveVector;

            // ボールが動いた量.
            _thisTransform.localPosition += _initialVelocity;

            // 影移動量
            _transformShadow.localPosition += _addMoveShadow;

            // スケールアップ処理
            UpdateBallScale();
        }

        /// <summary>
        /// ボールの更新処理.
        /// </summary>
        private void UpdateBallScale()
        {
            //--- ボール座標が消えていたら行わない ---//
            if (!_thisTransform.gameObject.activeSelf)
            {
                // Once IsFailedDefense has hidden the ball, growth stops, but MoveBall still moves
                // its position.
                return; 
            }

            _thisTransform.localScale += _scaleUpRate;
            _transformShadow.localScale += _scaleUpShadowRate;
        }

        /// <summary>
        /// ディフェンス失敗処理.
        /// </summary>
        private void IsFailedDefense()
        {
            //== ボールが点線から出て行った時 ==/
            if(_thisTransform.localScale.x >= 2.5f)
            {
                // At scale 2.5 the ball is hidden and the game view is told about the failure.
                _thisTransform.gameObject.SetActive(false);
                _transformShadow.gameObject.SetActive(true);
                _defenseGameView.FailedGame();
            }
        }

        /// <summary>
        /// ボールが着弾したか確認します.
        /// </summary>
        /// <returns>着弾済みならtrue</returns>
        private bool IsBallArrival()
        {
            //== ボールが点線位置に来た時 ==/
            if (_thisTransform.localScale.x >= 1.3f)
            {
                // 1.3 is the scale that counts as the ball reaching the defence line, and both the
                // arrow and the flick check depend on it.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 角度からラジアンを取得する.
        /// </summary>
        /// <param name="angle">角度</param>
        /// <returns>ラジアン</returns>
        private float GetRadFromAngle(float angle)
        {
            // ラジアンへ変換
            float rad = angle * Mathf.PI / 180;

            // ボールの進む方向かラジアンが対応してなかったので1.6fプラスしてる
            rad += 1.6f;

            return rad;
        }

        /// <summary>
        /// 場外に行ったかどうか.
        /// </summary>
        /// <returns>場外に行っていたらtrue</returns>
        private bool IsOutOfAreaBall()
        {
            Vector3 ballPos = _thisTransform.localPosition;
            // Out of area means beyond ±500 in x or ±300 in y in local coordinates. A position
            // exactly on the boundary counts as inside.
            if (ballPos.x > OUT_AREA_X || ballPos.x < -OUT_AREA_X)
            {
                return true;
            }

            if (ballPos.y > OUT_AREA_Y || ballPos.y < -OUT_AREA_Y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 移動ベクトルを取得.
        /// </summary>
        /// <param name="basePoint">基準点</param>
        /// <param name="targetPoint">ターゲットの座標</param>
        /// <returns>移動ベクトル</returns>
        private Vector3 GetMoveVector(Vector3 basePoint, Vector3 targetPoint)
        {
            // 距離を取得するために計算する
            float dis = MathUtility.getDistance2D(basePoint, targetPoint);
            // Distance and angle come from MathUtility, and the angle goes through
            // GetRadFromAngle. The polar vector is then divided by _speedTime to give a per-frame
            // step.
            float angle = MathUtility.getFromToAngle(basePoint, targetPoint);
            float rad = GetRadFromAngle(angle);

            // 座標を求める
            float valX = Mathf.Cos(rad) * dis;
            float valY = Mathf.Sin(rad) * dis;

            // 当たる秒数を取得し、秒数の係数を取得
            float intervalX = valX / _speedTime;
            float intervalY = valY / _speedTime;

            return new Vector3(intervalX, intervalY);
        }
        #endregion Private Method.
    }
}
