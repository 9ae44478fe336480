/*
 * Opens a help page in a web view: Start instantiates the web view prefab beside this object,
 * initializes it and sets the inspector URL, and the help button then only opens that prepared
 * view.
 */
using Amazing;
using Allavo.View.Gadget;
using UnityEngine;

namespace Allavo.View.Common
{
    public class HelpView : MonoBehaviour
    {
        [SerializeField]
        private string _url;

        [SerializeField]
        private GameObject _webViewPrefab;
        private WebView _webView;

        private void Start()
        {
            var gameObject = MonoBehaviour.Instantiate(_webViewPrefab, Vector3.zero, Quaternion.identity);
            gameObject.transform.SetParent(transform.parent, false);
            _webView = gameObject.GetComponent<WebView>();
            _webView.Initialize();
            _webView.SetJumpUrl(_url);
        }

        public void OnClickHelpButton()
        {
            _webView.OpenWebView();
        }
    }
}
