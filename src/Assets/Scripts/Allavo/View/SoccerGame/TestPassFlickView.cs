/*
 * Turns a drag on the pass test screen into a ball kick and draws a fading trail behind the
 * finger. While dragging, points are laid 50 units apart once the finger is at least 100 units
 * from the last point. Points are pooled in three lists, and each drag switches to the next list.
 * On release, a drag with summed frame time of at most 0.5 and a straight length of at least 100
 * units counts as a flick. It sends a fixed-length vector to TestPassGameView and blocks further
 * drags until Reset. Each trail is hidden 20 frames after release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Domain.SoccerGame;
using Allavo.Domain.Story;
using Allavo.Domain.Team;
using Allavo.Data.Master;
using Allavo.Core;
using Allavo.View.Common;
using Allavo.Scene;

namespace Allavo.View.SoccerGame{
    public class TestPassFlickView : ViewMonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler{	
        #region Field
        private const float _checkTime = 0.5f; //フリックの速度判定(s/100px未満でアクションが起動（だったはず）)
        private const float _checkDistance = 100f;

        [SerializeField]
        private RectTransform	_canvasRectTransform;
        [SerializeField]
        private Camera	 		_uiCamera;
        [SerializeField]
        private GameObject 		_trajectoryPointPrefab;
        [SerializeField]
        private GameObject 		_trajectoryList;

        private TestPassGameView 	    				_gameView;
        private int     								_trajectoryIndex;
        private int     								_setPositionIndex;
        private Vector3 								_initBallPosition;
        private Vector3 								_beforeThisPosition;
        /// <summary>
        /// Three pools of trail points, keyed 0 to 2. Rotating between them lets a new drag draw
        /// while the previous drag's cleanup coroutine is still waiting, because that coroutine
        /// hides a whole pool.
        /// </summary>
        private Dictionary<int, List<GameObject>> 		_trajectoryPointDictionary;
        private Vector3 								_touchStartPoint;
        private float 									_touchStartTime;
        /// <summary>
        /// Set by a successful flick; every drag handler returns early until Reset clears it.
        /// </summary>
        private bool									_isFlick;

        public TestPassFlickView() {
        }
        #endregion
        #region Method

        public void Initialize(TestPassGameView gameView, Vector3 ballPosition) {
            _gameView = gameView;
            _trajectoryIndex = 0;
            _setPositionIndex = 0;
            _trajectoryPointDictionary = new Dictionary<int, List<GameObject>>();
            _trajectoryPointDictionary[0] = new List<GameObject>();
            _trajectoryPointDictionary[1] = new List<GameObject>();
            _trajectoryPointDictionary[2] = new List<GameObject>();
            _initBallPosition = ballPosition;
            _beforeThisPosition = ballPosition;
            _touchStartPoint = ballPosition;
            _touchStartTime = 0.0f;
        }

        public void Reset() {		
            _beforeThisPosition = _initBallPosition;
            _touchStartPoint = _initBallPosition;
            _touchStartTime = 0.0f;
            _isFlick = false;
        }

        public void OnBeginDrag(PointerEventData pointerEventData) {
            if(_isFlick) {
                return;
            }

            Vector2 pointerDownPosition	= GetScreenToLocalPoint(pointerEventData.position);	

            _touchStartPoint				= pointerDownPosition;
            _beforeThisPosition				= pointerDownPosition;
            _touchStartTime    				= 0.0f;

            _setPositionIndex = 0;
            // Moves to the next pool in the order 0, 1, 2, 0. Point numbering restarts, so this
            // drag reuses that pool from its first object.
            _trajectoryIndex++;
            _trajectoryIndex %= 3;
        }
					
        public void OnDrag(PointerEventData pointerEventData) {
            if(_isFlick) {
                return;
            }

            // Adds up the frame deltas of the frames that deliver drag events, so the flick time
            // counts only those frames.
            _touchStartTime += Time.deltaTime;

            Vector2 pointerDownPosition	= GetScreenToLocalPoint(pointerEventData.position);

            CreateTrajectory(pointerEventData);
        }
        
        public void OnEndDrag(PointerEventData pointerEventData) {
            if(_isFlick) {
                return;
            }
            
            Vector2 pointerDownPosition		= GetScreenToLocalPoint(pointerEventData.position);
            float	touchTime				= Time.deltaTime;
            float	totalLength				= MathUtility.getDistance2D(_touchStartPoint, pointerDownPosition);

            if(_touchStartTime <= _checkTime &&
                totalLength >= _checkDistance) {
                // Takes the trail point halfway along this drag as the direction target. The
                // division is integer, so 5 points give index 2.
                int index = Mathf.CeilToInt(_setPositionIndex/2);
                Vector3 positionNext = _trajectoryPointDictionary[_trajectoryIndex][index].transform.localPosition;
                float rad = MathUtility.getFromToRad(_touchStartPoint, positionNext);
                rad += 1.6f;
                // The kick vector always has length 30, whatever the drag speed or length.
                float x = Mathf.Cos(rad) * 30;
                float y = Mathf.Sin(rad) * 30;
                Vector3 vector = new Vector3(x,y);
                _isFlick = true;
				_gameView.CallSetBallMoveVector(vector);
            }
            CreateTrajectory(pointerEventData);
            StartCoroutine(CleaningTrajectoryPoint(_trajectoryIndex));
        }
        private void CreateTrajectory(PointerEventData pointerEventData) {
            Vector2 setPosition = GetScreenToLocalPoint(pointerEventData.position);
            float distance = MathUtility.getDistance2D(_beforeThisPosition,setPosition);
            
            // For example, a 250-unit gap gives 2.5. The loop below then runs for i = 0, 1, 2,
            // placing three points 50 units apart and moving the last-point marker 150 units.
            float divisionCount = distance/_checkDistance;
            
            if(divisionCount >= 1) {
                float rad = MathUtility.getFromToRad(_beforeThisPosition,setPosition);	
                rad += 1.6f;
                float x = Mathf.Cos(rad) * 50;
                float y = Mathf.Sin(rad) * 50;
                Vector3 vector = new Vector3(x,y);
                for(int i=0; i<divisionCount; i++) {
                    _beforeThisPosition = _beforeThisPosition + vector;
                    CreateTrajectoryPoint(_beforeThisPosition);
                }
            }
        }

        private void CreateTrajectoryPoint(Vector3 setPosition) {
            // A pool grows only when this drag has more points than any earlier use of that pool.
            // Otherwise an existing object is shown again and moved.
            if(_trajectoryPointDictionary[_trajectoryIndex].Count <= _setPositionIndex) {
                Image trajectoryPointObject = UIUtil.Instantiate<Image>(_trajectoryPointPrefab, _trajectoryList.transform, false);
                trajectoryPointObject.transform.localPosition = setPosition;
                trajectoryPointObject.transform.localScale = Vector3.one;
                // The fade grows by 0.2 per point number. For example, index 3 loses 0.6 alpha,
                // and from index 5 on the loss is 1.0 or more. Reused objects keep the fade set
                // when they were created, which is the same because the index is the same.
                float alpha = (_setPositionIndex/10.0f)*2f;
                trajectoryPointObject.color = new Color(trajectoryPointObject.color.r,trajectoryPointObject.color.g,trajectoryPointObject.color.b,trajectoryPointObject.color.a - alpha);
                _trajectoryPointDictionary[_trajectoryIndex].Add(trajectoryPointObject.gameObject);
            } else {
                _trajectoryPointDictionary[_trajectoryIndex][_setPositionIndex].gameObject.SetActive(true);
                _trajectoryPointDictionary[_trajectoryIndex][_setPositionIndex].transform.localPosition = setPosition;
            }
            _setPositionIndex++;
        }

        /// <summary>
        /// Waits 20 frames, then hides every object in the given pool, including any that a later
        /// drag has shown again in the meantime.
        /// </summary>
        private IEnumerator CleaningTrajectoryPoint(int index) {
            int count = 20;
            while(count > 0) {
                count--;
                yield return null;
            }

            for(int i=0; i<_trajectoryPointDictionary[index].Count; i++) {
                _trajectoryPointDictionary[index][i].gameObject.SetActive(false);
            }
        }
		
		/// <summary>
		/// Converts a screen point into the local space of the canvas RectTransform, using the UI
		/// camera, so every distance in this class is in canvas units.
		/// </summary>
		private Vector2 GetScreenToLocalPoint(Vector2 position) {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRectTransform, position, _uiCamera, out position);
			return position;
		}
        #endregion

    }
}
