/*
 * Shows the terms of use in a web view and records how the player left it: by agreeing, by
 * disagreeing or by closing the view. Initialize must run once before OpenWebViewWindow, which
 * clears both flags. Callers then poll IsClickUserPolicyButton and read IsAgreeUserPolicy once it
 * turns true.
 */
using Allavo.Domain.Core;
using Allavo.View.Common;
using Allavo.View.Gadget;
using Allavo.Core;
using Amazing.Unity;
using Amazing.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Title
{
    /// <summary>
    /// ユーザー規約に関するタイトル画面の見た目の実装クラス
    /// </summary>
    public class TitleUserPolicyView : MonoBehaviour
    {
        /// <summary> WebViewプレハブ </summary>
        [SerializeField]
        private GameObject _webViewPrefab;

        /// <summary> WebView </summary>
        private WebView _webView;

        private bool _isClickUserPolicyButton;
        private bool _isAgreeUserPolicy;

        /// <summary>
        /// Webビューを初期化する
        /// </summary>
        public void Initialize()
        {
            var webView = GameObject.Instantiate(_webViewPrefab, Vector3.zero, Quaternion.identity);
            webView.transform.SetParent(transform, false);
            // Placed as first sibling so it is drawn behind the other children of this view.
            webView.transform.SetAsFirstSibling();

            _webView = webView.GetComponent<WebView>();
            _webView.Initialize();
            // The web view's own close button is hidden; the callback below still counts closing
            // as a decision without agreement.
            _webView.SetCloseButtonHide();

            var url = "info/userpolicy";
            _webView.SetJumpUrl(url);
            _webView.SetCloseButtonCallback(OnClickWebViewCloseButton);
        }

        /// <summary>
        /// ユーザ規約を表示
        /// </summary>
        public void OpenWebViewWindow()
        {
            _webView.OpenWebView();

            // ユーザー規約への同意フラグを初期化する
            _isClickUserPolicyButton = false;
            // Cleared after opening so an earlier answer is never read for this showing.
            _isAgreeUserPolicy = false;
        }

        public void OnClickUserPolicyAgreeButton()
        {
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);

            _webView.Close(false);

            // Only this path sets agreement; disagreeing and closing both record a decision with
            // agreement false.
            _isClickUserPolicyButton = true;
            _isAgreeUserPolicy = true;
        }

        public void OnClickUserPolidyDisagreeButton()
        {
            AudioManager.Instance.PlaySE(SoundDefine.SE_CANCEL);
 
            _webView.Close(false);
            
            _isClickUserPolicyButton = true;
            _isAgreeUserPolicy = false;

        }
        public void OnClickWebViewCloseButton()
        {
            _isClickUserPolicyButton = true;
            _isAgreeUserPolicy = false;
        }

        /// <summary>
        /// ユーザー規約への同意ボタンが押されているか
        /// </summary>
        public bool IsClickUserPolicyButton()
        {
            return _isClickUserPolicyButton;
        }

        /// <summary>
        /// ユーザー規約に同意しているか
        /// </summary>
        public bool IsAgreeUserPolicy()
        {
            return _isAgreeUserPolicy;
        }
    }
}
