/*
 * Runs the pass test mini-game screen. It sets up the ball, flick input, two targets and three
 * enemies, and sets IsReady once every target and enemy view reports its image loaded. IsEnd
 * starts true and gates the arrow animation in Update. ChangeGame(true) starts play, and
 * ChangeGame(false) stops it and resets ball and flick. EndGame shows the result while, at the
 * same time, the canvas fades out, ball and flick reset, the two backgrounds scroll by one height,
 * the canvas fades back in and IsEnd clears, so play resumes on its own.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using Amazing;
using Allavo.Scene;
using Allavo.Domain;
using Allavo.Domain.Core;
using Allavo.Domain.SoccerGame;
using Allavo.Domain.Story;
using Allavo.Domain.Team;
using Allavo.Data.Master;
using Allavo.Core;
using Allavo.View.Common;
using Allavo.View.Gadget;

namespace Allavo.View.SoccerGame {
    public class TestPassGameView : ViewMonoBehaviour {
        #region Field

        [SerializeField]
        private	GameObject    			    _clearObject;
        [SerializeField]
        private	GameObject    			    _failedObject;
        [SerializeField]
        private RectTransform               _backGround1;
        [SerializeField]
        private RectTransform               _backGround2;
        [SerializeField]
        private TestPassBallView			_ballView;
		[SerializeField]
		private TestPassFlickView			_flickView;
        [SerializeField]
        private TestPassTargetView          _target1View;
        [SerializeField]
        private TestPassTargetView          _target2View;
        [SerializeField]
        private TestPassEnemyView           _enemyView1;
        [SerializeField]
        private TestPassEnemyView           _enemyView2;
        [SerializeField]
        private TestPassEnemyView           _enemyView3;
        [SerializeField]
        private CanvasGroup					_canvasGroup;

        [SerializeField]
        private Image[]                     _arrowTargetList = new Image[2];

		private Vector3						_addScale;
		private Vector3						_initScale;

        private int                         _bgIndex;

        private bool			_isReady;
		public bool IsReady { get { return _isReady; } }

        private bool			_isEnd = true;
		public bool IsEnd { get { return _isEnd; } }

        #endregion

        #region Method

		public void Initialize(SoccerGameScene _gameScene) {
			_ballView.Initialize(this);
			_flickView.Initialize(this, _ballView.transform.localPosition);
            _target1View.Initialize(4);
            _target2View.Initialize(3);
            _enemyView1.Initialize(10001);
            _enemyView2.Initialize(10001);
            _enemyView3.Initialize(10001);

            // The arrows start at zero width and grow 0.02 in x per frame, so one cycle from 0 to
            // 1 takes 50 frames.
            _initScale = new Vector3(0f,1f,1f);
            _addScale = new Vector3(0.02f,0f,0f);

            _arrowTargetList[0].transform.localScale = _initScale;
            _arrowTargetList[1].transform.localScale = _initScale;

            StartCoroutine(Ready());
		}
		
		/// <summary>
		/// Waits on each view in turn. The order does not matter, because _isReady is set only
		/// after all five report loaded.
		/// </summary>
		private IEnumerator Ready() {
            while(!_target1View.IsReady()) {
                yield return null;
            }

            while(!_target2View.IsReady()) {
                yield return null;
            }

            while(!_enemyView1.IsReady()) {
                yield return null;
            }

            while(!_enemyView2.IsReady()) {
                yield return null;
            }

            while(!_enemyView3.IsReady()) {
                yield return null;
            }

            _isReady = true;
		}

        private void Update() {
            if(_isEnd) {
                return;
            }

            // The animation counts frames, not time, so the cycle length changes with the frame
            // rate.
            for(int i=0; i<_arrowTargetList.Length; i++) {
                _arrowTargetList[i].transform.localScale += _addScale;
                if(_arrowTargetList[i].transform.localScale.x >= 1f) {
                    _arrowTargetList[i].transform.localScale = _initScale;
                }
            }
        }

		public void CallSetBallMoveVector(Vector3 vector) {
			_ballView.SetAddMoveVector(vector);
		}

		/// <summary>
		/// Both coroutines run in parallel, so the 30-frame result display overlaps the fade-out
		/// and the scroll.
		/// </summary>
		public void EndGame(int result) {
			_isEnd = true;
			StartCoroutine(ShowResult(result));			
			StartCoroutine(GameScroll());
		}
		
		public void ChangeGame(bool isStart) {
			if(isStart) {
				_isEnd = false;
			} else {
				_isEnd = true;
				_ballView.Reset();
				_flickView.Reset();
			}
		}
		
		private IEnumerator GameScroll() {
            yield return TransAlpha(0f,-0.1f);

            // 元に戻す

            _ballView.Reset();
			_flickView.Reset();

            // ゲームスクロール
            yield return ScrollBackGround();

            yield return TransAlpha(1f, 0.1f);

            // スタート
		    _isEnd = false;
		}

        private IEnumerator TransAlpha(float targetAlpha, float addAlpha) {

            // The sign of addAlpha picks the direction. The loop steps once per frame until alpha
            // reaches or passes the target; from 1 with -0.1 this takes about ten frames.
            bool isAdd = (addAlpha > 0f) ? true : false;

            if(isAdd) { 
                while(_canvasGroup.alpha < targetAlpha) {
                        _canvasGroup.alpha += addAlpha;
                        yield return null;
                }
            } else {
                while(_canvasGroup.alpha > targetAlpha) {
                        _canvasGroup.alpha += addAlpha;
                        yield return null;
                }
            }
        }

        private IEnumerator ScrollBackGround() {
            // _bgIndex alternates between 0 and 1. On 0, both backgrounds scroll until the first
            // is one height below zero, and the first is then placed one height above. On 1, they
            // scroll until the first is back at zero, and the second is placed above. Both
            // placements use the first background's height, so the layout relies on both
            // backgrounds having that height.
            _bgIndex %= 2;
            
            float target = 0f;
            Vector3 moveVector = new Vector3(0f,43f,0f);

            if(_bgIndex == 0) {
                target = -_backGround1.sizeDelta.y;
            } else if(_bgIndex == 1) {
                target = 0f;
            }

            // Moves 43 units a frame and stops at the first step at or past the target. For
            // example, a height of 860 takes 20 frames.
            while(_backGround1.localPosition.y > target) {
                _backGround1.localPosition -= moveVector;
                _backGround2.localPosition -= moveVector;
                yield return null;
            }

            if(_bgIndex == 0) {
                _backGround1.localPosition = new Vector3(0f, _backGround1.sizeDelta.y);
            } else if(_bgIndex == 1) {
                _backGround2.localPosition = new Vector3(0f, _backGround1.sizeDelta.y);
            }

            _bgIndex++;
        }
        private IEnumerator ShowResult(int result) {
            int count = 30;
    
		    // Only 1 and 0 show an object. Any other result shows nothing but still waits 30
		    // frames before hiding both.
		    if(result == 1) {
		        _clearObject.SetActive(true);
		    } else if(result == 0) {
		        _failedObject.SetActive(true);
		    }
		    
            while(count > 0) {
                count--;
                yield return null;
            }

		    _clearObject.SetActive(false);
		    _failedObject.SetActive(false);
        }
        #endregion
    }
}
