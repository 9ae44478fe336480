/*
 * Handles the player's hand icon in the defense phase, an icon the user drags across the canvas to
 * block. Initialize connects the base drag callbacks to the player handlers and remembers the
 * starting position. Each drag event moves the icon to the pointer, converted into canvas-local
 * coordinates. Ending a drag outside the allowed area puts the icon back at its start.
 * ApplyDefenseStatus widens the icon over ten frames according to a status value, then rebuilds
 * the eight-point collider to match the new size.
 */
using UnityEngine;
using Amazing;
using Amazing.Audio;
using Allavo.Domain.SoccerGame;
using UnityEngine.EventSystems;
using System.Collections;

namespace Allavo.View.SoccerGame
{
	public class DefenseIconHandView : IconObjectView 
	{
        // 画面の端から左右に表記して良いx軸の長さ.
        const int OUT_AREA_X = 520;
        // 画面の端から左右に表記して良いy軸の長さ.
        const int OUT_AREA_Y = 300;

        /// <summary>
        /// Size and position of this icon; its sizeDelta drives both the widening and the collider
        /// shape.
        /// </summary>
        [SerializeField] private RectTransform _thisTransform = null;
        /// <summary>
        /// The canvas rectangle and camera are used to turn screen points into local positions.
        /// </summary>
        [SerializeField] private RectTransform _canvasRectTransform = null;
        [SerializeField] private Camera _uiCamera = null;
        [SerializeField] private PolygonCollider2D _collider = null;
        [SerializeField] private RectTransform _addPowerImageTransform = null;

        DefenseGameView _defenseGameView = null;
        /// <summary>
        /// Recorded in Initialize; an out-of-area drop returns the icon here.
        /// </summary>
        Vector3 _originalThisPosition = Vector3.zero;

        /// <summary>
        /// Caps the width factor at 2, and 1000 status points add one full width.
        /// </summary>
        int MAX_SCALE_UP = 2;     // 最大何倍までサイズアップするか.
        float MAX_HELP_STATUS = 1000f;

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="gameView">Game view.</param>
        public void Initialize(DefenseGameView gameView)
        {
            // The drag callbacks come from the base class and are set here, so the handlers only
            // run after Initialize.
            SetPlayerType(CharacterPlayerType.Player);
            _onBeginDrag = new SetOnBeginDrag(OnPlayerBeginDrag);
            _onDrag = new SetOnDrag(OnPlayerDrag);
            _onEndDrag = new SetOnEndDrag(OnPlayerEndDrag);
            _defenseGameView = gameView;

            _originalThisPosition = _thisTransform.localPosition;

            // Fits the collider to the scene size before any widening.
            UpdateCollider();
        }

        /// <summary>
        /// ディフェンスステータス反映.
        /// </summary>
        /// <returns>The defense status.</returns>
        /// <param name="defenseStatus">Defense status.</param>
        public IEnumerator ApplyDefenseStatus(int defenseStatus)
        {
            // 何倍かを求める.
            float statusRate = 1f + (defenseStatus / MAX_HELP_STATUS);
            // The factor is 1 plus status / 1000, with float division, capped at 2. For example,
            // status 500 on a 200 wide icon gives factor 1.5, a target width of 300, and 10 added
            // per frame over 10 frames; status 1500 is capped to factor 2. A negative status
            // shrinks the icon.
            if (statusRate >= MAX_SCALE_UP)
            {
                statusRate = MAX_SCALE_UP;
            }

            // 求められた倍率から増やしたい長さを求める.
            float updateWidth = _thisTransform.sizeDelta.x * statusRate;
            float subWidth = updateWidth - _thisTransform.sizeDelta.x;

            // 補正にかける時間.
            int duration = 10;
            float oneFrameAddWidth = subWidth / duration;
            for (int count = 0; count < duration; count++)
            {
                _thisTransform.sizeDelta += new Vector2(oneFrameAddWidth, 0f);
                yield return null;
            }

            // Snaps to the exact target width so that per-frame rounding doesn't build up, then
            // refits the collider.
            Vector2 updateSize = new Vector2(updateWidth, _thisTransform.sizeDelta.y);
            _thisTransform.sizeDelta = updateSize;
            UpdateCollider();
        }

        /// <summary>
        /// on the player begin drag.
        /// </summary>
        /// <param name="pointerEventData">Pointer event data.</param>
        public void OnPlayerBeginDrag(PointerEventData pointerEventData)
        {
            // Once the game has ended, drags are ignored, so the icon stays frozen.
            if (_defenseGameView.IsEndGame())
            {
                return;
            }
            UpdateTransform(pointerEventData);
            Singleton<AudioManager>.Instance.PlaySE(62);
        }

        /// <summary>
        /// on the player drag.
        /// </summary>
        /// <param name="pointerEventData">Pointer event data.</param>
        public void OnPlayerDrag(PointerEventData pointerEventData)
        {
            if (_defenseGameView.IsEndGame())
            {
                return;
            }
            UpdateTransform(pointerEventData);
        }

        /// <summary>
        /// on the player end drag.
        /// </summary>
        /// <param name="pointerEventData">Pointer event data.</param>
        public void OnPlayerEndDrag(PointerEventData pointerEventData)
        {
            if (_defenseGameView.IsEndGame())
            {
                return;
            }

            // Each axis is checked against ±520 and ±300 on its own. For example, a drop at x =
            // 600 or y = -350 resets the icon to its start position.
            Vector3 updatePosition = _thisTransform.localPosition;
            if (updatePosition.x > OUT_AREA_X || updatePosition.x < -OUT_AREA_X)
            {
                _thisTransform.localPosition = _originalThisPosition;
            }

            if (updatePosition.y > OUT_AREA_Y || updatePosition.y < -OUT_AREA_Y)
            {
                _thisTransform.localPosition = _originalThisPosition;
            }
        }

        /// <summary>
        /// Updates the transform.
        /// </summary>
        /// <param name="pointerEventData">Pointer event data.</param>
        private void UpdateTransform(PointerEventData pointerEventData)
        {
            // The icon's centre jumps to the pointer instead of keeping the grab offset.
            Vector2 localPoint = GetScreenToLocalPoint(pointerEventData.position);
            this._thisTransform.localPosition = localPoint;
        }

        /// <summary>
        /// Gets the screen to local point.
        /// </summary>
        /// <returns>The screen to local point.</returns>
        /// <param name="position">Position.</param>
        private Vector2 GetScreenToLocalPoint(Vector2 position)
        {
            // The parameter is reused as the out value; the method's success flag is not checked.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRectTransform, position, _uiCamera, out position);
            return position;
        }

        /// <summary>
        /// サイズに合わせてサイズ変更.
        /// </summary>
        private void UpdateCollider()
        {
            // Builds an octagon around the centre, with each corner cut in by 20 units. For width
            // 200 and height 100 the points run (0,50), (80,30), (100,0), (80,-30), (0,-50),
            // (-80,-30), (-100,0), (-80,30).
            int centerX = 0;            
            float divPositionY = _thisTransform.sizeDelta.y / 2f - 20f;
            float divOutsizePositionY = _thisTransform.sizeDelta.y / 2f;
            int outsideCenterX = 0;

            float divSizeX = _thisTransform.sizeDelta.x / 2f - 20f;
            float divOutsizeX = _thisTransform.sizeDelta.x / 2f;

            // Indexes 0 to 7 are written, so the collider must already have at least eight points.
            // The array is assigned back below, which is what applies the change to the collider.
            Vector2[] points = _collider.points;
            points[0] = new Vector2(outsideCenterX, divOutsizePositionY);
            points[1] = new Vector2(divSizeX, divPositionY);
            points[2] = new Vector2(divOutsizeX, centerX);
            points[3] = new Vector2(divSizeX, -divPositionY);
            points[4] = new Vector2(outsideCenterX, -divOutsizePositionY);
            points[5] = new Vector2(-divSizeX, -divPositionY);
            points[6] = new Vector2(-divOutsizeX, centerX);
            points[7] = new Vector2(-divSizeX, divPositionY);
            _collider.points = points;
        }
    }
}
