using System.Collections;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Allavo.View.Gadget
{
	/// <summary>
	/// 汎用ポップアップウィンドウ (本文と、閉じるボタン1つ または はい/いいえボタン2つ)
	/// </summary>
	public class PopUpWindow : ViewMonoBehaviour
	{
		public bool IsLoaded { get { return _isLoaded; } }

		[SerializeField]
		private RectTransform _windowRect;

		[SerializeField]
		private Text _windowText;

		[SerializeField]
		private Button _closeButton;
		[SerializeField]
		private Text _closeText;

		[SerializeField]
		private Button _trueButton;
		[SerializeField]
		private Text _trueText;

		[SerializeField]
		private Button _falseButton;
		[SerializeField]
		private Text _falseText;

		private const int _defaultFontSize = 20;
		private const int _updateFrame = 5;

		private bool _isLoaded = false;

		/// <summary>
		/// Leaves the window at zero scale and the root hidden, so the first UpdatePopUp(true)
		/// grows it from nothing. IsLoaded turns true here.
		/// </summary>
		public void Initialize()
		{
			_windowRect.localScale = Vector3.zero;
			_windowRect.gameObject.SetActive(true);
			_isLoaded = true;
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 開閉する (拡大縮小してから閉じたら非表示)
		/// </summary>
		public void UpdatePopUp(bool isOpen)
		{
			if (isOpen)
			{
				AudioManager.Instance.PlaySE(DefineSE.DIALOG);
				gameObject.SetActive(true);
			}
			else if (!gameObject.activeInHierarchy)
			{
				// A coroutine cannot be started on an inactive object, so closing a popup that is
				// already hidden ends here.
				gameObject.SetActive(false);
				return;
			}
			// When opening, the sound and SetActive(true) come first because the coroutine needs
			// an active object.
			StartCoroutine(UpdateCoroutinePopUp(isOpen));
		}

		private IEnumerator UpdateCoroutinePopUp(bool isOpen)
		{
			Vector3 from = isOpen ? Vector3.zero : Vector3.one;
			Vector3 to = isOpen ? Vector3.one : Vector3.zero;
			// Steps i = 1..5 give t = 0.2, 0.4, 0.6, 0.8, 1.0. The first frame already moves and
			// the last lands exactly on the target.
			for (int i = 1; i <= _updateFrame; i++)
			{
				_windowRect.localScale = Vector3.Lerp(from, to, (float)i / _updateFrame);
				yield return null;
			}
			if (!isOpen)
			{
				// The object is hidden only after the shrink finishes. An open leaves it active.
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// ボタンを閉じるボタン1つにするか、はい/いいえの2つにするか
		/// </summary>
		public void SetButtonOne(bool isOne)
		{
			// Shows either the close button alone or yes/no together. This call never shows both
			// sets.
			_closeButton.gameObject.SetActive(isOne);
			_trueButton.gameObject.SetActive(!isOne);
			_falseButton.gameObject.SetActive(!isOne);
		}

		public void SetWindowText(string text, int fontSize = _defaultFontSize)
		{
			SetText(_windowText, text, fontSize);
		}

		public void SetCloseButtonText(string text, int fontSize = _defaultFontSize)
		{
			SetText(_closeText, text, fontSize);
		}

		public void SetTrueButtonText(string text, int fontSize = _defaultFontSize)
		{
			SetText(_trueText, text, fontSize);
		}

		public void SetFalseButtonText(string text, int fontSize = _defaultFontSize)
		{
			SetText(_falseText, text, fontSize);
		}

		public void SetCloseOnClickCallback(UnityAction callback)
		{
			SetCallback(_closeButton, PlayCancelSE, callback);
		}

		public void SetTrueOnClickCallback(UnityAction callback)
		{
			SetCallback(_trueButton, PlayConfirmSE, callback);
		}

		public void SetFalseOnClickCallback(UnityAction callback)
		{
			SetCallback(_falseButton, PlayCancelSE, callback);
		}

		public void SetCloseButtonActive(bool active)
		{
			_closeButton.gameObject.SetActive(active);
		}

		public void SetTrueButtonActive(bool active)
		{
			_trueButton.gameObject.SetActive(active);
		}

		public void SetTrueButtonInteractable(bool interactable)
		{
			_trueButton.interactable = interactable;
		}

		public void SetFalseButtonActive(bool active)
		{
			_falseButton.gameObject.SetActive(active);
		}

		public void SetPopUpWindowActive(bool isActive)
		{
			_windowRect.gameObject.SetActive(isActive);
		}

		private void SetText(Text component, string text, int fontSize)
		{
			component.text = text;
			component.fontSize = fontSize;
		}

		private void SetCallback(Button button, UnityAction se, UnityAction callback)
		{
			// Clearing first makes each call replace the previous handler instead of stacking. The
			// sound listener runs before the callback.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(se);
			button.onClick.AddListener(callback);
		}

		private void PlayCancelSE()
		{
			AudioManager.Instance.PlaySE(DefineSE.CANCEL);
		}

		private void PlayConfirmSE()
		{
			AudioManager.Instance.PlaySE(DefineSE.CONFIRM);
		}
	}
}
