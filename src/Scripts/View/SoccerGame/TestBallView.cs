/*
 * Implements a draggable test ball that judges flicks and draws a dotted trail. Initialize hooks
 * the three drag handlers into the inherited callbacks and sets up three reusable pools of trail
 * points, one per colour. Each drag start switches to the next pool in rotation and hides that
 * pool's old points. Later drag events place points in 50-unit steps from the last point. On
 * release, the flick succeeds when the summed frame deltas of the drag events stay within
 * _checkTime and the straight distance from the start reaches _checkDistance. A success notifies
 * TestGameView.
 */
using Amazing;
using Allavo.Domain.SoccerGame;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    public class TestBallView : IconObjectView
    {
        /// <summary>
        ///     Canvasの矩形
        /// </summary>
        [SerializeField]
        private RectTransform _canvasRectTransform;

        /// <summary>
        ///     カメラを指定する
        /// </summary>
        [SerializeField]
        private Camera _uiCamera;

        /// <summary>
        ///     軌道の点
        /// </summary>
        [SerializeField]
        private GameObject _trajectoryPointPrefab;

        /// <summary>
        ///     軌道を保持する親オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _trajectoryList;

        /// <summary>
        ///     ゲーム画面ビュー
        /// </summary>
        private TestGameView _gameView;

        /// <summary>
        ///     軌道の点の辞書
        /// </summary>
        private Dictionary<int, List<GameObject>> _trajectoryPointDictionary;

        /// <summary>
        ///     今使用している軌道の番号
        /// </summary>
        private int _trajectoryIndex;

        /// <summary>
        ///     どこまで軌道なのかを決める
        /// </summary>
        private int _setPositionIndex;

        /// <summary>
        ///     タッチスタートのポイント
        /// </summary>
        private Vector3 _touchStartPoint;

        /// <summary>
        ///     どれだけ押してきたか
        /// </summary>
        private float _touchStartTime;

        /// <summary>
        ///     何秒以内にスライドドラッグするか
        /// </summary>
        [SerializeField]
        private float _checkTime = 0.5f;

        /// <summary>
        ///     どれだけ距離が離れていたら成功できるか
        /// </summary>
        [SerializeField]
        private float _checkDistance = 150.0f;

        /// <summary>
        ///     一つ前の座標の保持
        /// </summary>
        private Vector3 _beforeThisPosition;

        public void Initialize(TestGameView gameView)
        {
            this.SetPlayerType(CharacterPlayerType.Player);

            _onBeginDrag = this.OnBallBeginDrag;
            _onDrag = this.OnBallDrag;
            _onEndDrag = this.OnBallEndDrag;

            this._gameView = gameView;

            this._trajectoryIndex = 0;
            this._setPositionIndex = 0;
            this._trajectoryPointDictionary = new Dictionary<int, List<GameObject>>();
            // Exactly three pools, keyed 0–2, matching the modulo in OnBallBeginDrag and the red,
            // blue and yellow cases in CreateTrajectoryPoint.
            this._trajectoryPointDictionary[0] = new List<GameObject>();
            this._trajectoryPointDictionary[1] = new List<GameObject>();
            this._trajectoryPointDictionary[2] = new List<GameObject>();

            // The trail anchor and touch start both begin at the ball's local position. Each drag
            // start replaces the touch start with a canvas-space point.
            this._beforeThisPosition = this.transform.localPosition;

            this._touchStartPoint = this.transform.localPosition;
            this._touchStartTime = 0;
        }

        /// <summary>
        /// ドラッグを開始したら
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnBallBeginDrag(PointerEventData pointerEventData)
        {
            // スクリーン座標からローカルキャンバス座標を取得
            Vector2 screenPoint = this.GetScreenToLocalPoint(pointerEventData.position);

            // Stored in canvas-local space so the release point can be measured against it.
            this._touchStartPoint = screenPoint;
            // Each new trail starts from the ball's position, not from the finger.
            this._beforeThisPosition = this.transform.localPosition;

            this._touchStartTime = 0;

            // 点の位置はリセットしたいので0にしておく
            this._setPositionIndex = 0;

            // 次の軌道に切り替えて非表示にする
            this._trajectoryIndex++;
            // Rotates 0→1→2→0, so the first drag after Initialize uses pool 1. Only the pool being
            // reused is hidden; the other two trails stay visible.
            this._trajectoryIndex = this._trajectoryIndex % 3;
            for (int i = 0; i < this._trajectoryPointDictionary[this._trajectoryIndex].Count; i++)
            {
                // Points are only hidden here. CreateTrajectoryPoint reuses them by index.
                this._trajectoryPointDictionary[this._trajectoryIndex][i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ドラッグしているときに
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnBallDrag(PointerEventData pointerEventData)
        {
            // ドラッグしてきた時間を格納
            this._touchStartTime += Time.deltaTime;

            // スクリーン座標からローカルキャンバス座標を取得
            Vector2 screenPoint = this.GetScreenToLocalPoint(pointerEventData.position);

            // ドラッグしている移動量に合わせて軌道表示
            this.CreateTrajectory(pointerEventData);
        }

        /// <summary>
        /// ドラッグ終了したときに
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnBallEndDrag(PointerEventData pointerEventData)
        {
            // スクリーン座標からローカルキャンバス座標を取得
            Vector2 screenPoint = this.GetScreenToLocalPoint(pointerEventData.position);

            // フレーム時間を取得
            float deltaTime = Time.deltaTime;

            // 一定のドラッグ距離を保持しているか
            float dis = MathUtility.getDistance2D(this._touchStartPoint, screenPoint);

            // フリックが成功か判定
            if (this._touchStartTime <= this._checkTime && dis >= this._checkDistance)
            {
                // 成功
                this._gameView.CallSuccessFlick();
            }

            // ドラッグしている移動量に合わせて軌道表示
            this.CreateTrajectory(pointerEventData);
        }

        /// <summary>
        /// 軌道を作る
        /// </summary>
        /// <param name="pointerEventData"></param>
        private void CreateTrajectory(PointerEventData pointerEventData)
        {
            // ドラッグしているボール位置取得
            Vector2 screenPoint = this.GetScreenToLocalPoint(pointerEventData.position);

            // 移動距離取得
            float distance = MathUtility.getDistance2D(this._beforeThisPosition, screenPoint);

            // 100ごとに軌道を1つ作る (100未満は1未満になる)
            float trajectoryCount = distance / 100.0f;

            // 距離に満たないボールだったら処理しない
            if (trajectoryCount >= 1)
            {

                // 前回のポインタ位置と今の位置から角度を出す
                float rad = MathUtility.getFromToRad(this._beforeThisPosition, screenPoint);

                // 指先はカーソルより90度ずれているので軌道がボールの周りを通るようにする
                rad += 1.6f;

                // カーソルから50上がった位置に軌道を表示する
                float addX = Mathf.Cos(rad) * 50.0f;
                // The offset has length 50, rotated 1.6 radians (slightly over a quarter turn)
                // from the anchor-to-pointer angle. For rad 0 it is about (-1.5, 50).
                float addY = Mathf.Sin(rad) * 50.0f;
                Vector3 addPosition = new Vector3(addX, addY);

                // この距離分軌道作る
                for (int i = 0; i < trajectoryCount; i++)
                {
                    // 今のボールの移動距離を見て、軌道の位置を求める
                    this._beforeThisPosition = this._beforeThisPosition + addPosition;

                    // Each step moves the anchor by the same offset, so the points form a line,
                    // and the anchor carries into the next drag event. The loop runs ceil(count)
                    // times: a distance of 250 gives 2.5, so i = 0, 1, 2 makes three points. Under
                    // 100, the guard above makes none.
                    this.CreateTrajectoryPoint(this._beforeThisPosition);
                }
            }
        }

        /// <summary>
        /// 軌道を生成する
        /// </summary>
        /// <param name="setPosition">軌道を作る位置</param>
        private void CreateTrajectoryPoint(Vector3 setPosition)
        {
            // 使用できる軌道が足りない場合は新しく作って登録
            if (this._trajectoryPointDictionary[this._trajectoryIndex].Count <= this._setPositionIndex)
            {
                // エフェクト設定
                Image trajectoryPoint = UIUtil.Instantiate<Image>(this._trajectoryPointPrefab, this._trajectoryList.transform, false);

                // 位置設定
                trajectoryPoint.transform.localPosition = setPosition;

                // サイズ設定
                trajectoryPoint.transform.localScale = Vector3.one;

                // 色設定
                switch (this._trajectoryIndex)
                {
                    case 0:
                        trajectoryPoint.color = Color.red;
                        break;
                    case 1:
                        trajectoryPoint.color = Color.blue;
                        break;
                    case 2:
                        trajectoryPoint.color = Color.yellow;
                        break;

                }
                // Alpha is lowered by 0.2 per point index: index 0 keeps full alpha, index 2 loses
                // 0.4, and from index 5 the alpha is 0 or less. Reused points keep this value,
                // which matches because a slot always reuses the same index.
                float alpha = (float)this._setPositionIndex / 10 * 2;
                trajectoryPoint.color = new Color(trajectoryPoint.color.r, trajectoryPoint.color.g, trajectoryPoint.color.b, trajectoryPoint.color.a - alpha);

                // 使用中の軌道として登録
                this._trajectoryPointDictionary[this._trajectoryIndex].Add(trajectoryPoint.gameObject);
            }
            // 現在使っていない軌道を再利用して位置を更新
            else
            {
                // 使用中の軌道として登録
                this._trajectoryPointDictionary[this._trajectoryIndex][this._setPositionIndex].gameObject.SetActive(true);
                // A reused point only needs showing and moving; its colour and alpha remain from
                // creation.
                this._trajectoryPointDictionary[this._trajectoryIndex][this._setPositionIndex].transform.localPosition = setPosition;
            }

            // インデックスを次のものに変更
            this._setPositionIndex++;
        }

        /// <summary>
        /// スクリーン座標からローカルキャンバス座標を取得
        /// </summary>
        /// <param name="position">変換する座標</param>
        /// <returns>変換したスクリーン座標</returns>
        private Vector2 GetScreenToLocalPoint(Vector2 position)
        {
            // Converts from screen space to _canvasRectTransform's local space through _uiCamera,
            // writing the result back into the parameter.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                this._canvasRectTransform, position,
                this._uiCamera, out position
                );
            return position;
        }
    }
}
