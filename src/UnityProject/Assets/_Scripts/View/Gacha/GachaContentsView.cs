/*
 * Shows the contents panel for a gacha chosen by id. Initialize creates a web view from a prefab
 * next to this panel. ShowGachaContents branches on the gacha kind. A box gacha fills the content
 * list, title and totals. A rate or select gacha opens its help page in the web view when it has a
 * path, then closes the Contents scene straight away.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Allavo.Data.Master;
using Allavo.Core;
using Allavo.Scene;
using Allavo.Domain.Chara;
using Allavo.Domain.Gacha;
using Allavo.Domain.Item;
using Allavo.Infrastructure.WebAPI.Gacha;
using Allavo.View.Gadget;

namespace Allavo.View.Gacha
{
    /// <summary>
    /// ガチャ中身ビューコンポーネント
    /// </summary>
    public class GachaContentsView : ViewMonoBehaviour
    {
        /// <summary>
        /// ガチャ名テキスト
        /// </summary>
        [SerializeField]
        private Text _gachaNameText;

        /// <summary>
        /// ガチャ獲得数/最大数テキスト
        /// </summary>
        [SerializeField]
        private Text _gachaValueText;

        /// <summary>
        /// 宝箱中身オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _boxGachaContentsObject;

        /// <summary>
        /// 確率表示オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _rateGachaContentsObject;

        /// <summary>
        /// ガチャコンテンツリストのキャッシュ
        /// </summary>
        [SerializeField]
        private GachaContentListView _gachaContentListView;

        /// <summary>
        /// webViewプレハブ
        /// </summary>
        [SerializeField]
        private GameObject _webViewPrefab;

        /// <summary>
        /// ガチャシーンコンポーネントのキャッシュ
        /// </summary>
        private GachaScene _scene;

        /// <summary>
        /// webviewのキャッシュ
        /// </summary>
        private WebView _webView;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(GachaScene root)
        {
            _scene = root;

            // webView
            var webViewObj = GameObject.Instantiate<GameObject>(_webViewPrefab, Vector3.zero, Quaternion.identity);
            // The web view is placed under this panel's parent, keeping its local transform, so it
            // is a sibling of the panel.
            webViewObj.transform.SetParent(gameObject.transform.parent, false);
            _webView = webViewObj.GetComponent<WebView>();
            _webView.Initialize();

        }

        /// <summary>
        /// ガチャの中身の表示を開始
        /// </summary>
        public void ShowGachaContents(int gachaId)
        {
            var gacha = _scene.GetGacha(gachaId);

            // These toggles are set before the branch. A gacha that is none of the three kinds
            // ends with both objects hidden and nothing else done.
            _boxGachaContentsObject.SetActive(gacha.IsBoxGacha());
            _rateGachaContentsObject.SetActive(gacha.IsRateGacha() || gacha.IsSelectGacha());

            if (gacha.IsBoxGacha() == true)
            {
                _gachaContentListView.Initialize(_scene, gacha);
                _gachaNameText.text = string.Format("{0}の中身", gacha.Name);
                // Shows the gacha's total current count over its total maximum count; totals of 3
                // and 10 give "3/10".
                _gachaValueText.text = string.Format("{0}/{1}", gacha.GetTotalNum(), gacha.GetTotalMaxNum());
            }
            else if (gacha.IsRateGacha() == true)
            {
                var url = gacha.HelpPath;
                // With an empty help path no page opens, but the Contents scene is still closed
                // below.
                if (!string.IsNullOrEmpty(url))
                {
                    _webView.SetJumpUrl(url);
                    _webView.OpenWebView();
                }
                // The scene closes right after the web view opens, so the contents panel itself
                // never stays up for a rate gacha.
                _scene.CloseScene(GachaScene.Scene.Contents);
            }
            else if (gacha.IsSelectGacha() == true)
            {
                var url = gacha.HelpPath;
                if (!string.IsNullOrEmpty(url))
                {
                    _webView.SetJumpUrl(url);
                    _webView.OpenWebView();
                }
                _scene.CloseScene(GachaScene.Scene.Contents);
            }
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public void OnClickCloseButton()
        {
            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Constants.SE_BT_02);

            // Closing goes through the scene instead of deactivating this object directly.
            _scene.CloseScene(GachaScene.Scene.Contents);

        }
    }
}
