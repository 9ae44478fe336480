/*
 * Plays a manga cut-in animation and reports when it ends. Both startSoccerMangaWaza overloads
 * show the manga object and start polling in Update. When the manga animator's layer-0 normalized
 * time reaches 1, Update calls the end callback and hides the manga. If a soccer animator was
 * passed and paused at speed 0, its speed is set back to 1. Setup assigns the camera to every cut
 * canvas and stores the costume id for _wazaInfo.Setup.
 */
using UnityEngine;
using System;


namespace Allavo.Scene
{
	public class SoccerWazaScene : MonoBehaviour
	{
		[SerializeField]
		private GameObject _manga;
		[SerializeField]
		private Animator _mangaAnimator;
		[SerializeField]
		private Canvas[] _cutArray;


		private float _normalizedTime;
		[SerializeField]
		private bool isPlayStart;

		[SerializeField]
		private View.Soccer.SoccerMangaWazaInfo _wazaInfo;

		private Animator _soccerAnimator;
		private Action _wazaEndCall;
		private Int32 _costumeId;


		public void Init()
		{
			_normalizedTime = 0;
			this.isPlayStart = false;
			_manga.SetActive(false);
		}

		public void Setup(Camera mainCamera, Int32 costumeId)
		{
			for (int i = 0, imax = _cutArray.Length; i < imax; i++) {
				_cutArray[i].worldCamera = mainCamera;
			}

			_costumeId = costumeId;
		}


		public void startSoccerMangaWaza(Animator soccerAnimator, Action wazaStartCall, Action wazaEndCall)
		{
			if (_wazaInfo != null) {
				_wazaInfo.Setup(_costumeId);
			}
			wazaStartCall();
			this._wazaEndCall = wazaEndCall;
			this._soccerAnimator = soccerAnimator;
			this._soccerAnimator.speed = 0;
			_normalizedTime = 0;
			this.isPlayStart = true;
			this._manga.SetActive(true);
		}


		public void startSoccerMangaWaza(Action wazaStartCall, Action wazaEndCall, float playSpeed = 1F)
		{
			if (_wazaInfo != null) {
				_wazaInfo.Setup(_costumeId);
			}
			wazaStartCall();
			this._wazaEndCall = wazaEndCall;
			this._soccerAnimator = null;
			this._mangaAnimator.speed = playSpeed;
			_normalizedTime = 0;
			this.isPlayStart = true;
			this._manga.SetActive(true);
		}


		private void Update()
		{
			// Once _normalizedTime reaches 1, this condition stays false, so end handling runs
			// only once per start.
			if(_normalizedTime < 1.0f && this.isPlayStart){
				
				AnimatorStateInfo stateInfo = this._mangaAnimator.GetCurrentAnimatorStateInfo(0);
				_normalizedTime = stateInfo.normalizedTime;

				if (_normalizedTime >= 1.0f)
				{
					// マンガの演出終わり
					this._wazaEndCall();
					this._manga.SetActive(false);
					if (this._soccerAnimator != null) {
						this._soccerAnimator.speed = 1;
					}
				}
			}
		}
	}
}
