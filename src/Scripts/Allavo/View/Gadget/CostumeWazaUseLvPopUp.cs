/*
 * Pop-up window that grows open or shrinks shut over a few frames. Initialize resets the scale to
 * zero and leaves the object inactive, and the setters fill the image, texts and close handler.
 * UpdatePopUp sets the target scale and starts a coroutine that calls UpdateLocalScale each frame
 * while _isUpdate is true. On closing, the object is deactivated unless isOverlayHide is false.
 */
using System.Collections;
using Amazing;
using Amazing.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Gadget
{
	public class CostumeWazaUseLvPopUp : ViewMonoBehaviour
	{
		public bool IsLoaded { get { return _isLoaded; } }
		public bool IsUpdate { get { return _isUpdate; } }

		[SerializeField]
		private RectTransform _windowRect;

		[SerializeField]
		private Text _titleMessageText;

		[SerializeField]
		private Text _skillNameText;
		[SerializeField]
		private Text _skillInfoText;

		[SerializeField]
		private Image _charaImage;

		[SerializeField]
		private Button _closeButton;
		[SerializeField]
		private Text _closeText;

		/// <summary>
		/// Font size used by SetCloseButtonText when the caller passes none.
		/// </summary>
		private const int _defaultFontSize = 20;

		private Vector3 _windowScaleSpeed = new Vector3(0.2f, 0.2f, 0.2f);
		private Vector3 _maxScale = Vector3.one;
		private Vector3 _minScale = Vector3.zero;
		private Vector3 _targetScale;
		private bool _isUpdate = false;
		private bool _isLoaded = false;
		/// <summary>
		/// Animation steps left; SetActive sets it to 5, and it reaches 0 on the final snap.
		/// </summary>
		private int _updateTime;


		public void Initialize()
		{
			// The object ends inactive whatever its state was before; UpdatePopUp reactivates it
			// when opening.
			gameObject.SetActive(true);
			_windowRect.localScale = _minScale;
			_isUpdate = false;
			
			_closeButton.gameObject.SetActive(true);

			if ( ! _isLoaded)
			{
				_isLoaded = true;
			}
			gameObject.SetActive(false);
		}

		public void UpdatePopUp(bool isActive, bool isOverlayHide = true)
		{
			SetActive(isActive);
			// SetActive has to run first, because it sets _isUpdate, which keeps the coroutine's
			// loop running.
			StartCoroutine(UpdateCoroutinePopUp(isOverlayHide));
		}

		public void SetCloseOnClickCallback(UnityEngine.Events.UnityAction callback)
		{
			// Clearing first leaves exactly two listeners, the cancel sound and then the latest
			// callback.
			_closeButton.onClick.RemoveAllListeners();
			_closeButton.onClick.AddListener(PlayCanselSE);
			_closeButton.onClick.AddListener(callback);
		}

		public void SetCharaImage(Sprite image)
		{
			_charaImage.sprite = image;
		}

		public void SetTitleText(string costumeName)
		{
			this.SetText(this._titleMessageText, string.Format("「{0}」の技が開放！", costumeName));
		}

		public void SetWindowText(string SkillName, string Skillinfo)
		{
			this.SetText(this._skillNameText, SkillName);
			this.SetText(this._skillInfoText, Skillinfo);
		}

		public void SetCloseButtonText(string text, int fontSize = _defaultFontSize)
		{
			this.SetText(this._closeText, text, fontSize);
		}

		public void SetPopUpWindowActive(bool isActive)
		{ 
			this._windowRect.gameObject.SetActive(isActive);
		}

		private IEnumerator UpdateCoroutinePopUp(bool isOverlayHide = true)
		{
			AudioManager.Instance.PlaySE(7);
			while (_isUpdate)
			{
				UpdateLocalScale(isOverlayHide);
				yield return null;
			}
		}

		private void SetActive(bool isActive)
		{
			_isUpdate = true;
			_updateTime = 5;
			// The first step is 1/5 × 1.6 = 0.32 per axis; shrinking by 0.77 each frame gives
			// 0.32, 0.246, 0.190, 0.146 and 0.112, which add up to about 1.015, a slight overshoot
			// that the final snap corrects.
			_windowScaleSpeed = ( _maxScale / _updateTime ) * 1.6f;
			if (isActive)
			{
				gameObject.SetActive(true);
				_targetScale = _maxScale;
				_windowRect.localScale = _minScale;
			}
			else
			{
				_targetScale = _minScale;
				_windowRect.localScale = _maxScale;
			}
		}

		private void SetText(Text component, string text, int fontSize)
		{
			component.text = text;
			component.fontSize = fontSize;
		}

		private void SetText(Text component, string text)
		{
			component.text = text;
		}


		/// <summary>
		/// Five calls step the scale and a sixth snaps it to the target and clears _isUpdate, which
		/// ends the coroutine.
		/// </summary>
		private void UpdateLocalScale(bool isOverlayHide = true)
		{
			if (_updateTime > 0)
			{
				_updateTime--;

				// The direction comes from the target: grow toward _maxScale, otherwise shrink by
				// the same amounts.
				var _speed = _targetScale == _maxScale ? _windowScaleSpeed : -1f * _windowScaleSpeed;
				_windowRect.localScale += _speed;
				_windowScaleSpeed *= 0.77f;
			}
			else if (_updateTime == 0)
			{
				_windowRect.localScale = this._targetScale;
				// Only a close with isOverlayHide deactivates the object; otherwise it stays
				// active at zero scale.
				if (_targetScale == _minScale && isOverlayHide) 
				{
					gameObject.SetActive(false);
				}
				_isUpdate = false;
			}
		}

		private void PlayCanselSE()
		{
			AudioManager.Instance.PlaySE(2);
		}

		private void PlayConfirmSE()
		{ 
			AudioManager.Instance.PlaySE(1);
		}

		public void SetCloseButtonActive(bool active)
		{
			this._closeButton.gameObject.SetActive(active);
		}
	}
}
