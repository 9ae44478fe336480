/*
 * Turns drag gestures on a UI canvas into a flick vector and draws a trail of dots along each
 * drag. Initialize must run first: it stores the callback and the ball position and creates three
 * reusable dot lists. Each drag takes the next list in turn. OnDrag places a dot at every pointer
 * position. OnEndDrag decides whether the drag was a flick, adds extra dots from the drag start
 * toward the release point, and hides that list 20 frames later. Once a flick fires, the drag
 * handlers do nothing until Reset or ResetFlickFlag clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Amazing;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// サッカーゲームのフリック画面.
    /// ドラッグの軌跡を表示し、フリックした方向を通知する.
    /// </summary>
    public class SoccerGameFlickView : ViewMonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// フリックかなと思う間隔(ここから処理を流す).
        /// </summary>
        private const float CHECK_TIME = 0.5f;

        /// <summary>
        /// 距離チェック(ここから処理を流す).
        /// </summary>
        private const float CHECK_DISTANCE = 100f;

        /// <summary>
        /// 軌跡の点の間隔の初期値.
        /// </summary>
        private const float DEFAULT_INTERVAL = 50f;

        /// <summary>
        /// Canvasを格納しているRectTransform.
        /// </summary>
        [SerializeField]
        private RectTransform _canvasRectTransform;

        /// <summary>
        /// UI用のカメラ.
        /// </summary>
        [SerializeField]
        private Camera _uiCamera;

        /// <summary>
        /// 軌跡の点になるGameObject.
        /// </summary>
        [SerializeField]
        private GameObject _trajectoryPointPrefab;

        /// <summary>
        /// 軌跡を作成する親.
        /// </summary>
        [SerializeField]
        private GameObject _trajectoryList;

        /// <summary>
        /// フリック時のコールバック処理.
        /// </summary>
        private Action<Vector3> _flickAction;

        /// <summary>
        /// 軌跡点制作の参照用インデックス.
        /// </summary>
        private int _trajectoryIndex;

        /// <summary>
        /// 軌跡の点の個数.
        /// </summary>
        private int _setPositionIndex;

        /// <summary>
        /// ポジションを設定するインターバル.
        /// </summary>
        private float _interval;

        /// <summary>
        /// 初期状態での物体の中心位置.
        /// </summary>
        private Vector3 _initBallPosition;

        /// <summary>
        /// 直前の中心からのポジション.
        /// </summary>
        private Vector3 _beforeThisPosition;

        /// <summary>
        /// 軌跡の点を格納するディクショナリー.
        /// </summary>
        private Dictionary<int, List<GameObject>> _trajectoryPointDictionary;

        /// <summary>
        /// タッチ開始時の始点座標.
        /// </summary>
        private Vector3 _touchStartPoint;

        /// <summary>
        /// タッチ終了時の座標.
        /// </summary>
        private Vector3 _touchEndPoint;

        /// <summary>
        /// タッチ開始時間計測用.
        /// </summary>
        private float _touchStartTime;

        /// <summary>
        /// フリックしたかフラグ.
        /// </summary>
        private bool _isFlick;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="flickAction">フリック時に調べるアクション.</param>
        /// <param name="ballPosition">ボールの座標.</param>
        public void Initialize(Action<Vector3> flickAction, Vector3 ballPosition)
        {
            _flickAction = flickAction;
            // Starting at 0 means the first drag draws into list 1, because OnBeginDrag advances
            // the index before using it.
            _trajectoryIndex = 0;
            _setPositionIndex = 0;

            // OnBeginDrag uses the number of keys as its modulus, so the keys added here decide
            // how many drags can keep their dots on screen at once.
            _trajectoryPointDictionary = new Dictionary<int, List<GameObject>>();
            _trajectoryPointDictionary[0] = new List<GameObject>();
            _trajectoryPointDictionary[1] = new List<GameObject>();
            _trajectoryPointDictionary[2] = new List<GameObject>();

            // ボールの座標を保持
            _initBallPosition = ballPosition;
            _beforeThisPosition = ballPosition;
            _interval = DEFAULT_INTERVAL;

            // Until a drag ends, both getters return the ball position.
            _touchStartPoint = ballPosition;
            _touchEndPoint = ballPosition;
            // Despite its name, this field sums the drag's duration in seconds rather than holding
            // a timestamp.
            _touchStartTime = 0f;
        }

        /// <summary>
        /// リセット.
        /// </summary>
        public void Reset()
        {
            // Restores the state Initialize set up and clears the flick flag, but keeps the dot
            // lists and the current list index, so dots on screen and pending cleanups are left
            // alone.
            _beforeThisPosition = _initBallPosition;
            _touchStartPoint = _initBallPosition;
            _touchEndPoint = _initBallPosition;
            _touchStartTime = 0f;
            _isFlick = false;
        }

        /// <summary>
        /// フリック可能かのフラグをリセットします.
        /// </summary>
        public void ResetFlickFlag()
        {
            _isFlick = false;
        }

        /// <summary>
        /// 軌跡の点の間隔を設定
        /// </summary>
        /// <param name="interval">Interval.</param>
        public void SetInterval(float interval)
        {
            // Only the dots that CreateTrajectory adds when a drag ends use this spacing; dots
            // placed in OnDrag follow the pointer directly.
            _interval = interval;
        }

        /// <summary>
        /// ドラッグを始めた始点の座標を返却.
        /// </summary>
        /// <returns>The touch start point.</returns>
        public Vector3 GetTouchStartPoint()
        {
            return _touchStartPoint;
        }

        /// <summary>
        /// ドラッグ終了した始点の座標を返却.
        /// </summary>
        /// <returns>The touch end point.</returns>
        public Vector3 GetTouchEndPoint()
        {
            // Updated only in OnEndDrag and only while no flick is pending, so after a flick it
            // keeps that release point until Reset.
            return _touchEndPoint;
        }

        /// <summary>
        ///  ドラッグ開始時.
        /// </summary>
        /// <param name="pointerEventData">Pointer event data.</param>
        public void OnBeginDrag(PointerEventData pointerEventData)
        {
            // While a flick is pending, the whole drag is ignored, including dot placement.
            if (_isFlick)
            {
                return;
            }

            var localPoint = GetScreenToLocalPoint(pointerEventData.position);
            _touchStartPoint = localPoint;
            _beforeThisPosition = localPoint;
            // The duration restarts at zero for each drag; OnDrag adds to it and CheckFlick
            // compares it with CHECK_TIME.
            _touchStartTime = 0;
            // Slots are refilled from index 0, so a reused list overwrites its earlier dots in
            // place.
            _setPositionIndex = 0;
            // Moving to the next list keeps an earlier drag's pending cleanup from hiding this
            // drag's dots, as long as fewer than three drags begin within its 20-frame wait; lists
            // are used in the order 1, 2, 0, 1.
            _trajectoryIndex = _trajectoryIndex + 1;
            _trajectoryIndex = _trajectoryIndex % _trajectoryPointDictionary.Count;
        }

        /// <summary>
        /// ドラッグ中.
        /// </summary>
        /// <param name="pointerEventData">Pointer event data.</param>
        public void OnDrag(PointerEventData pointerEventData)
        {
            if (_isFlick)
            {
                return;
            }

            // Frame time is added once per OnDrag call, so the total counts only frames in which
            // the handler ran.
            _touchStartTime += Time.deltaTime;
            var localPoint = GetScreenToLocalPoint(pointerEventData.position);
            CreateTrajectoryPoint(localPoint);
        }

        /// <summary>
        /// ドラッグ終了時.
        /// </summary>
        /// <param name="pointerEventData">Pointer event data.</param>
        public void OnEndDrag(PointerEventData pointerEventData)
        {
            if (_isFlick)
            {
                return;
            }

            var localPoint = GetScreenToLocalPoint(pointerEventData.position);
            // The end point is stored before the flick check, so GetTouchEndPoint reflects this
            // release even when it is not a flick.
            _touchEndPoint = localPoint;

            var distance = MathUtility.getDistance2D(_touchStartPoint, localPoint);
            CheckFlick(distance);

            // This runs after CheckFlick, so the flick direction comes only from dots placed
            // during OnDrag. The index is passed by value, so a later drag that advances
            // _trajectoryIndex cannot redirect this cleanup.
            CreateTrajectory(pointerEventData);
            StartCoroutine(CleaningTrajectoryPoint(_trajectoryIndex));
        }

        /// <summary>
        /// フリック判定
        /// </summary>
        /// <param name="distance">距離.</param>
        private void CheckFlick(float distance)
        {
            // 0.5秒を超えたらフリックではない
            if (_touchStartTime > CHECK_TIME)
            {
                return;
            }

            // 距離がチェックより小さかったら呼ばねぇ
            if (distance < CHECK_DISTANCE)
            {
                return;
            }

            // The aiming dot sits halfway along this drag's dots; _setPositionIndex / 2 is integer
            // division, so 7 dots give index 3, the fourth dot.
            var maxPosIndex = Mathf.CeilToInt(_setPositionIndex / 2);
            // An empty list means there is no dot to aim at, and no flick is reported.
            if (_trajectoryPointDictionary[_trajectoryIndex].Count <= 0)
            {
                return;
            }

            // 取れる最大値を取得する
            var setPosition = _trajectoryPointDictionary[_trajectoryIndex][maxPosIndex].transform.localPosition;

            // ここはこの向きに対して進む
            var flickRad = MathUtility.getFromToRad(_touchStartPoint, setPosition);
            // The angle from the drag start to the aiming dot is shifted by a fixed 1.6 before
            // conversion, the same shift CreateTrajectory uses.
            flickRad += 1.6f;
            
            // The flick vector always has length 30: x and y are the cosine and sine of the angle
            // times this value, and z is 0.
            var flickValue = 30f;
            var flickX = Mathf.Cos(flickRad) * flickValue;
            var flickY = Mathf.Sin(flickRad) * flickValue;

            Vector3 flickPower = new Vector3(flickX, flickY);
            // The flag is set before the callback runs, so drag events are ignored from here on
            // until Reset or ResetFlickFlag.
            _isFlick = true;
            _flickAction(flickPower);
        }

        /// <summary>
        /// 軌跡の線を伸ばす
        /// </summary>
        /// <param name="pointerEventData">Pointer event data.</param>
        private void CreateTrajectory(PointerEventData pointerEventData)
        {
            // 最大ラインポイント
            var localPoint = GetScreenToLocalPoint(pointerEventData.position);
            // _beforeThisPosition still holds the drag start here, because OnDrag never moves it,
            // so the gap measured runs from start to release.
            var distance = MathUtility.getDistance2D(_beforeThisPosition, localPoint);
            // moveCount is the number of CHECK_DISTANCE steps in the gap; a gap shorter than one
            // step adds no dots.
            var moveCount = distance / CHECK_DISTANCE;
            if (moveCount >= 1f)
            {
                // 方向に対して進める
                var setPointRad = MathUtility.getFromToRad(_beforeThisPosition, localPoint);
                setPointRad += 1.6f;
                var setPointX = Mathf.Cos(setPointRad) * _interval;
                var setPointY = Mathf.Sin(setPointRad) * _interval;

                var setPosition = new Vector3(setPointX, setPointY);
                // The loop runs for every i below the fractional count: a gap of 250 gives 2.5 and
                // so three dots, each _interval (50 by default) further along the shifted angle.
                for (var i = 0; i < moveCount; i++)
                {
                    _beforeThisPosition += setPosition;
                    CreateTrajectoryPoint(_beforeThisPosition);
                }
            }
        }

        /// <summary>
        /// 軌跡を作成します
        /// </summary>
        /// <param name="setPosition"></param>
        private void CreateTrajectoryPoint(Vector3 setPosition)
        {
            // 足りなかったら作る
            if (_trajectoryPointDictionary[_trajectoryIndex].Count <= _setPositionIndex)
            {
                // A dot is created only when the list has no slot at this index, so each list
                // grows to its longest drag and is reused after that.
                var image = Amazing.UIUtil.Instantiate<Image>(_trajectoryPointPrefab, _trajectoryList.transform, false);
                image.transform.localPosition = setPosition;
                image.transform.localScale = Vector3.one;
                // Alpha drops by 0.15 per slot index, so slot 4 loses 0.6; a slot is always reused
                // at its own index, so the fade set on creation still fits when it is reactivated.
                var setAlfa = _setPositionIndex / 10f * 1.5f;
                image.color = new Color(
                    image.color.r,
                    image.color.g,
                    image.color.b,
                    image.color.a - setAlfa);
                _trajectoryPointDictionary[_trajectoryIndex].Add(image.gameObject);
            }
            else
            {
                // Reused slots were hidden by the cleanup, so they are reactivated before being
                // moved.
                _trajectoryPointDictionary[_trajectoryIndex][_setPositionIndex].gameObject.SetActive(true);
                _trajectoryPointDictionary[_trajectoryIndex][_setPositionIndex].transform.localPosition
                    = setPosition;
            }

            // Counts the dots placed during this drag; CheckFlick uses it to pick the aiming dot.
            _setPositionIndex++;
        }

        /// <summary>
        /// 軌跡をきれいにする
        /// </summary>
        /// <param name="index">Index.</param>
        private IEnumerator CleaningTrajectoryPoint(int index)
        {
            // Waits 20 frames, then hides every dot in the given list, including slots left over
            // from longer earlier drags.
            var count = 20;
            while (count > 0)
            {
                count--;
                yield return null;
            }

            for (var i = 0; i < _trajectoryPointDictionary[index].Count; i++)
            {
                _trajectoryPointDictionary[index][i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// カメラを通したスクリーンセンター座標から位置を取得する
        /// </summary>
        /// <returns>The screen to local point.</returns>
        /// <param name="position">Position.</param>
        private Vector2 GetScreenToLocalPoint(Vector2 position)
        {
            // Converts the screen position into _canvasRectTransform's local space through
            // _uiCamera and writes the result back into the parameter; callers store it in Vector3
            // fields, where z is 0.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRectTransform, position, _uiCamera, out position);
            return position;
        }
    }
}
