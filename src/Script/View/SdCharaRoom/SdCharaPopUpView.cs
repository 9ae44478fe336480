/*
 * Shows one SD chara on its own and reacts to touches on it. LateUpdate advances the sprite
 * animation and tracks any touch that began on this object. A release with under 0.1 of horizontal
 * travel, or without any drag, plays a random entry of _changeAnimationNoArray. A wider drag
 * starts a spin that flips localScale.x between 1 and -1. Animation 80 is the resting loop, and
 * PlayEndCallBack restarts it whenever another animation ends. ResetRotate stops any spin and
 * clears the touch state each time the view is shown, hidden or toggled.
 */
using UnityEngine;
using System;
using System.Collections;
using Allavo.View.Room.Object;
using Allavo;
using Amazing;
using Amazing.Unity;

namespace Allavo.View.SdCharaRoom
{
	/// <summary>
	/// SDキャラを単体表示するやつ
	/// </summary>
	public class SdCharaPopUpView : MonoBehaviour
	{
		private const int ROTATE_NUM_MIN = 3;
		private const float ROTATE_SPEED = 0.68f;




		private TouchManager _touchManager;
		
		public Script_SpriteStudio_Root sdCharaRoot;

	

		/// <summary>
		/// Candidates for ChangeAnimation, picked uniformly at random.
		/// </summary>
		private int[] _changeAnimationNoArray = new int[]{78,92,81,76};

		private bool _isCharaTouch = false;
		private bool _isCharaTouchMove = false;

		private Vector2 _touchPos = Vector2.zero;
	

		/// <summary>
		/// Flips still to do in the current spin; never set below ROTATE_NUM_MIN when a spin
		/// starts.
		/// </summary>
		private int _rotateNum = ROTATE_NUM_MIN;

		private float _speed = ROTATE_SPEED;
	

		private IEnumerator _rotationSdCharaStartCoroutine;

		private void Awake()
		{			
			
			this._touchManager = SingletonMonoBehaviour<TouchManager>.Instance;
			
			
			
		}

		private void LateUpdate()
		{
			
			if(sdCharaRoot != null)
			{
				sdCharaRoot.animationLateUpdate();
			}
			
			if(this._touchManager != null)
			{
			
				// Only a touch that begins on this object arms the handler. Later phases are read
				// from the touch manager until release.
				if(this._touchManager.IsTouchObject(this.gameObject,TouchInfo.Began))
				{
					_isCharaTouch = true;
				}

				if(_isCharaTouch)
				{
					TouchInfo info = this._touchManager.GetTouchInfo();

				
					if(info == TouchInfo.Began)
					{
				
						// ----------------------------------------------------------------------
						// タップ開始
						// ----------------------------------------------------------------------

						this._touchPos = this._touchManager.GetTouchPosition();
						
						// Screen positions are converted to world space with the main camera so
						// they can be compared with the release point.
						this._touchPos = (Vector2)Camera.main.ScreenToWorldPoint(this._touchPos);
							

					}else  if(info ==  TouchInfo.Stationary|| info == TouchInfo.Moved){
					
							// ----------------------------------------------------------------------
							// ドラッグ
							// ----------------------------------------------------------------------
							
							_isCharaTouchMove = true;
							
							this._touchPos = this._touchManager.GetTouchPosition();
							
							this._touchPos = (Vector2)Camera.main.ScreenToWorldPoint(this._touchPos);	
						
					}else if(info == TouchInfo.Ended){
						// ----------------------------------------------------------------------
						// タップ終了
						// ----------------------------------------------------------------------
						
						Vector2 releasePos = this._touchManager.GetTouchPosition();
						
						releasePos = (Vector2)Camera.main.ScreenToWorldPoint(releasePos);
						
						// Only horizontal travel counts toward the tap-or-spin decision.
						float dist = Mathf.Abs(this._touchPos.x - releasePos.x);
						
						if(dist < 0.1f || _isCharaTouchMove == false)
						{
							this.ChangeAnimation();
						}else if(_isCharaTouchMove == true){
							
							// Spin strength grows with the drag width: a dist of 1.4 gives power
							// 2.0, and so 6 flips.
							this.RotationSdChara(0.6f + dist);
							
						}
						//SDキャラが大きく左右にドラッグした場合は回転する
						// ----------------------------------------------------------------------
						// 終わり
						// ----------------------------------------------------------------------

						//タッチ終了
						this._isCharaTouch = false;
						this._isCharaTouchMove = false;
					}					
				}
			}
		
		}		
		
		public void SetTexture(Texture sdTexture, bool isActive)
		{
			// The end callback is set before playing, so every finished animation returns to
			// animation 80.
			sdCharaRoot.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(this.PlayEndCallBack);
			sdCharaRoot.TextureChangeTableMaterial(0,(Texture2D)sdTexture);
			int animNo = 80;
			
			int repeatTimes = SdCharaAnimationInfo.PlayTimes[animNo];
			sdCharaRoot.AnimationPlay(animNo, repeatTimes, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty,Int32.MinValue, string.Empty /*NextName*/, Int32.MaxValue);
			
			ResetRotate();
			
			// When isActive is false, the active state is left as it is.
			if(isActive)
			{
				this.gameObject.SetActive(true);
			}
		}
		
		public void HidePopUp()
		{
			ResetRotate();
			this.gameObject.SetActive(false);
		}
		
		public void Switching()
		{
			ResetRotate();
			this.gameObject.SetActive(!this.gameObject.activeSelf);
		}
		
		public void ChangeAnimation()
		{
			// Ignored while a spin is running.
			if(this._rotationSdCharaStartCoroutine != null)return ;
			
			int index = UnityEngine.Random.Range(0,this._changeAnimationNoArray.Length);
			sdCharaRoot.AnimationPlay(_changeAnimationNoArray[index], 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty,Int32.MinValue, string.Empty /*NextName*/, Int32.MaxValue);
		}
		
		private void ResetRotate()
		{
			if(this._rotationSdCharaStartCoroutine != null)
			{
				StopCoroutine(this._rotationSdCharaStartCoroutine);
			}
			this._rotationSdCharaStartCoroutine = null;
			this.transform.localScale = Vector3.one;
			
			this._isCharaTouch = false;
			this._isCharaTouchMove = false;
			this._touchPos = Vector2.zero;
			this._rotateNum = ROTATE_NUM_MIN;
			this._speed = ROTATE_SPEED;
		}
		
		public void RotationSdChara(float power)
		{
			// The cast truncates: power 0.8 gives 2.4, then 2, which is clamped up to 3.
			this._rotateNum = (int)(ROTATE_NUM_MIN * power);
		
			if(this._rotateNum < ROTATE_NUM_MIN)
			{
				this._rotateNum = ROTATE_NUM_MIN;
			}
			this._speed = ROTATE_SPEED;
			
			//回転の処理	
			if(this._rotationSdCharaStartCoroutine == null)
			{
				this._rotationSdCharaStartCoroutine = RotationSdCharaStart();
				StartCoroutine(this._rotationSdCharaStartCoroutine);
			}
		}
		
		private IEnumerator RotationSdCharaStart()
		{
			this.sdCharaRoot.AnimationPlay(81, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty,Int32.MinValue, string.Empty /*NextName*/, Int32.MaxValue);
			// The animation is paused so one pose is held while the scale flips.
			this.sdCharaRoot.AnimationPause(true);
			
			Vector3 scale = this.transform.localScale;
			
			bool isReversal = false;

			do{
			
				// scale.x moves by _speed each frame: starting from 1 with 0.68, it reaches 0.32,
				// then -0.36, then -1.04.
				scale.x += isReversal ? this._speed : -this._speed;
				
				if(isReversal == false)
				{
					if(scale.x <= -1.0f)
					{
						isReversal = true;
						
						// The overshoot is reflected, so -1.04 becomes -0.96, and the direction
						// reverses.
						scale.x = -1.0f + (-1.0f - scale.x);
					}
					
				}else{
					if(scale.x >= 1.0f)
					{
						isReversal = false;
						
						this._rotateNum--;
						
						// The last flip snaps to exactly 1.
						if(_rotateNum == 0)
						{
							scale.x = 1.0f;
						}else{
							scale.x = 1.0f + (1.0f - scale.x);
						}
					}
				}
				
				this.transform.localScale = scale;
				
				// During the final flips the speed decays by 5% per frame.
				if(this._rotateNum <= ROTATE_NUM_MIN)
				{
					this._speed *= 0.95f;
				}
			
				yield return null;

			}while(this._rotateNum > 0);
			
			// Cleared before the final animation so that ChangeAnimation and new spins are allowed
			// again.
			this._rotationSdCharaStartCoroutine = null;
			
			scale.x = 1.0f;
			this.transform.localScale = scale;
			
			this.sdCharaRoot.AnimationPlay(92, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty,Int32.MinValue, string.Empty /*NextName*/, Int32.MaxValue);
		}
		
		private bool PlayEndCallBack(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
		{
			int animNo = 80;
			int repeatTimes = SdCharaAnimationInfo.PlayTimes[animNo];
			sdCharaRoot.AnimationPlay(animNo, repeatTimes, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty,Int32.MinValue, string.Empty /*NextName*/, Int32.MaxValue);
			
			return true;
		}
	}
}
