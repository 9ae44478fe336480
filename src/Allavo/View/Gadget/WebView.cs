using Amazing;
using Amazing.Audio;
using Allavo.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Allavo.View.Gadget
{
	/// <summary>
	/// アプリ内ブラウザ (HTMLサーバーのページを表示する)
	/// </summary>
	public class WebView : ViewMonoBehaviour
	{
		[SerializeField]
		private Button _closeButton;

		private WebViewObject _webViewObject;

		private string _url;

		private UnityAction _closeCallback;

		public void Initialize()
		{
			_webViewObject = gameObject.AddComponent<WebViewObject>();
			_closeButton.onClick.RemoveAllListeners();
			// Cleared first so repeated Initialize calls do not stack close handlers.
			_closeButton.onClick.AddListener(() => Close(true));
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 表示するページ (HTMLサーバーからの相対パス)
		/// </summary>
		public void SetJumpUrl(string path)
		{
			// Only stores the address. Nothing loads until OpenWebView.
			_url = ApplicationConfig.GetApplicationServerHtmlURL() + path;
		}

		public void OpenWebView()
		{
			gameObject.SetActive(true);
			_webViewObject.LoadURL(_url);
		}

		/// <summary>
		/// 閉じる (isCallback: 閉じるボタンのコールバックを呼ぶ)
		/// </summary>
		public void Close(bool isCallback)
		{
			// Close(false) just hides, with no sound and no close callback.
			gameObject.SetActive(false);
			if (isCallback)
			{
				AudioManager.Instance.PlaySE(DefineSE.CANCEL);
				if (_closeCallback != null)
				{
					_closeCallback();
				}
			}
		}

		public void SetCloseButtonHide()
		{
			_closeButton.gameObject.SetActive(false);
		}

		public void SetCloseButtonCallback(UnityAction callback)
		{
			_closeCallback = callback;
		}
	}
}
