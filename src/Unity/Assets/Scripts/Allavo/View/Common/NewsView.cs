/*
 * On Start it instantiates a WebView prefab, parents it and gives it the configured URL. The news
 * button plays a sound and opens that web view. OpenWebViewWindow and IsActive both rely on Start
 * having created _webView.
 */
using Amazing.Audio;
using Allavo.View.Gadget;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// ニュース表示クラス
	/// </summary>
	public class NewsView : MonoBehaviour
	{
        [SerializeField] private GameObject _parentObject = null;

        [SerializeField] private string _url;
		[SerializeField] private GameObject _webViewPrefab;

		private WebView _webView;

		// Use this for initialization
		void Start()
		{
			GameObject gameObject = GameObject.Instantiate(_webViewPrefab, Vector3.zero, Quaternion.identity);
			if(_parentObject == null)
			{
				_parentObject = this.gameObject;
				// With no parent assigned, this object becomes the reference and the web view is
				// placed beside it under its parent, not inside it.
				gameObject.transform.SetParent(_parentObject.transform.parent, false);
			}
			else
			{
				gameObject.transform.SetParent(_parentObject.transform, false);
			}
			_webView = gameObject.GetComponent<WebView>();
			_webView.Initialize();
			_webView.SetJumpUrl(_url);
		}

		/// <summary>
		/// Open Web View Window
		/// </summary>
		public void OpenWebViewWindow()
		{
			_webView.OpenWebView();
		}

        /// <summary>
        /// ニュースボタンのクリックイベント
        /// </summary>
        public void OnClickNewsButton()
        {
            AudioManager.Instance.PlaySE(AudioID.SE.OK);
            this.OpenWebViewWindow();
        }

        public bool IsActive()
        {
            // Reports the web view's own active flag, not whether it is visible in the hierarchy.
            return _webView.gameObject.activeSelf;
        }
    }
}
