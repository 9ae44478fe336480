/*
 * Title screen menu offering news, account migration, support and bug report mail, a feedback page
 * and cache clearing. The web view and the migration view are created from prefabs on first use
 * and kept for later calls, while the two popup windows are reconfigured on every click. Cache
 * clearing logs the request to the server, wipes local data and caches, downloads the data again
 * and reloads the Title scene. It runs as a coroutine on the TitleScene so that closing this menu
 * does not stop it. Initialize must be called first, because the migration and cache handlers use
 * the scene it stores.
 */
using System.Collections;
using Amazing;
using Amazing.Unity;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.View.Common;
using Allavo.View.Gadget;
using Allavo.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Title
{
    public class TitleMenuView : MonoBehaviour
    {
        /// <summary> 連携引継ぎ実行ビュープレハブ </summary>
        [SerializeField]
        private GameObject _migrationExecuteViewPrefab;

        /// <summary> WebView </summary>
        [SerializeField]
        private GameObject _webViewPrefab;

        /// <summary> サポート確認ウィンドウ </summary>
        [SerializeField]
        private PopUpWindow _confirmSupportPopUpWindow;

        /// <summary>
        /// Confirmation popup for cache clearing; it is set up again on each click of the cache
        /// clear button.
        /// </summary>
        [SerializeField]
        private PopUpWindow _cacheClearConfiromWindow;

        /// <summary>
        /// 連携引き継ぎの実行確認場面
        /// </summary>
        private MigrationExecuteView _migrationExecuteView;

        private WebView _webView;

        private TitleScene _scene;

        /// <summary>
        /// WebView
        /// </summary>
        public WebView WebView
        {
            get
            {
                // Created lazily on first access as a child of this menu and initialized once.
                if(_webView==null)
                {
                    _webView = _webViewPrefab.Instantiate<WebView>(transform, false);
                    _webView.Initialize();
                }
                return _webView;
            }
        }

        /// <summary>
        /// Set to true once cache clearing has started; nothing here resets it.
        /// </summary>
        public bool IsCacheClear
        {
            get;
            private set;
        }
 
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(TitleScene scene)
        {
            _scene = scene;
            gameObject.SetActive(false);
            _confirmSupportPopUpWindow.Initialize();

        }

        /// <summary>
        /// 閉じるボタンを押したとき
        /// </summary>
        public void OnClickCloseButton()
        {
            AudioManager.Instance.PlaySE(SoundDefine.SE_CANCEL);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// お知らせボタンを押したとき
        /// </summary>
        public void OnClickNewsButton()
        {
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);
            var url = "news/news_top";
            WebView.SetJumpUrl(url);
            WebView.OpenWebView();
        }

        /// <summary>
        /// 引き継ぎボタンを押したとき
        /// </summary>
        public void OnClickMigrationButton()
        {
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);
            // Created only on the first click; later clicks show the same instance, which keeps
            // the scene's migration callback.
            if (_migrationExecuteView == null)
            {
                _migrationExecuteView = _migrationExecuteViewPrefab.Instantiate<MigrationExecuteView>(transform, false);
                _migrationExecuteView.Initialize(_scene.ExecuteMigrationCallback);
            }
            _migrationExecuteView.Show();
        }

        /// <summary>
        /// サポートメールボタンを押したとき
        /// </summary>
        public void OnClickSupportMailButton()
        {
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);
            // The same popup serves both mail buttons, so every text and callback is set again
            // here to replace whatever the other button left.
            _confirmSupportPopUpWindow.SetButtonOne(false);
            _confirmSupportPopUpWindow.SetFalseButtonText("閉じる", 20);
            _confirmSupportPopUpWindow.SetFalseOnClickCallback(() => { _confirmSupportPopUpWindow.UpdatePopUp(false); });
            _confirmSupportPopUpWindow.SetTrueButtonText("お問い合わせ", 20);
            _confirmSupportPopUpWindow.SetTrueOnClickCallback(() =>
            {
                _confirmSupportPopUpWindow.UpdatePopUp(false);
                Mailer.OpenInquiryReport();
            });
            _confirmSupportPopUpWindow.SetWindowText("・ゲームの攻略情報に関してはお答えいたしておりません。\n・日本語以外でのサポートは行っておりません。\n・サポートからの返信メール文面の他の場所への転載、記載はご遠慮頂きますようお願いいたします。", 20);
            _confirmSupportPopUpWindow.UpdatePopUp(true);
        }

        /// <summary>
        /// 不具合報告メールボタンを押したとき
        /// </summary>
        public void OnClickBugSupportMailButton()
        {
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);
            _confirmSupportPopUpWindow.SetButtonOne(false);
            _confirmSupportPopUpWindow.SetFalseButtonText("閉じる", 20);
            _confirmSupportPopUpWindow.SetFalseOnClickCallback(() => { _confirmSupportPopUpWindow.UpdatePopUp(false); });
            _confirmSupportPopUpWindow.SetTrueButtonText("不具合報告", 20);
            _confirmSupportPopUpWindow.SetTrueOnClickCallback(() =>
            {
                _confirmSupportPopUpWindow.UpdatePopUp(false);
                Mailer.OpenTroubleReport();
            });
            _confirmSupportPopUpWindow.SetWindowText("・日本語以外でのサポートは行っておりません。\n・サポートからの返信メール文面の他の場所への転載、記載はご遠慮頂きますようお願いいたします。", 20);
            _confirmSupportPopUpWindow.UpdatePopUp(true);
        }

        /// <summary>
        /// 不具合報告フォームです
        /// </summary>
        public void OnClickFeedbackPageButton()
        {
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);
            // Builds the server's feedback page address with the platform type as an integer query
            // value, then opens it outside the app.
            var url = ApplicationConfig.GetApplicationServerHtmlURL() + "contact/feedback?platformId=" + System.Convert.ToString((int)ApplicationConfig.GetPlatformType());
            Application.OpenURL(url);
        }

        public void OnClickCacheClearButton()
        {
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);
            _cacheClearConfiromWindow.Initialize();
            _cacheClearConfiromWindow.SetButtonOne(false);
            _cacheClearConfiromWindow.SetWindowText("キャッシュをクリアしますか？", 20);

            _cacheClearConfiromWindow.SetTrueButtonText("クリアする", 20);
            // Started on the scene rather than this view because the coroutine deactivates this
            // object, and Unity stops coroutines running on inactive objects.
            _cacheClearConfiromWindow.SetTrueOnClickCallback(() => { _scene.StartCoroutine(CacheClearCoroutine()); });
            _cacheClearConfiromWindow.SetFalseButtonText("やめる", 20);
            _cacheClearConfiromWindow.SetFalseOnClickCallback(() => { _cacheClearConfiromWindow.UpdatePopUp(false); });
            _cacheClearConfiromWindow.UpdatePopUp(true);
        }

        private IEnumerator CacheClearCoroutine()
        {
            var bootLoader = BootLoader.Instance;

            var api = new UserCacheClearLogAPI();
            UserCacheClearLogAPIRequest requestParam = new UserCacheClearLogAPIRequest();
            // The response is ignored; the coroutine only waits for the request to complete before
            // clearing begins.
            api.Request(requestParam, response =>
            {
            });
            while (!api.IsCompleted) { yield return null; }

            // Shows the download screen, closes the popup and the menu, and sets the flag before
            // waiting a frame and tearing down the boot loader.
            _scene.StartDownload();
            _cacheClearConfiromWindow.UpdatePopUp(false);
            OnClickCloseButton();
            IsCacheClear = true;
            yield return 0;
            bootLoader.Cleanup();

            var localFileNamger = LocalFileManager.Instance;
            // Deletes the LocalData folder, then empties Unity's asset bundle cache, the master
            // data and unused assets, and forces a garbage collection before anything is fetched
            // again.
            localFileNamger.deleteDirectory("LocalData");

            Caching.CleanCache();
            MasterDataManager.Instance.Cleanup();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            // Data is fetched again in order, first the domain API and then the pre-download, and
            // each is waited on through the scene's coroutines.
            yield return _scene.StartCoroutine(bootLoader.DomainGetAPICoroutine(true));
            _scene.StartDownload();
            yield return _scene.StartCoroutine(bootLoader.PreDownloadCoroutine());

            var cri = SingletonMonoBehaviour<CriAudioAssetManager>.CreateInstance();
            // Audio is set up again against the freshly downloaded folder, and all SE cue sheets
            // are reloaded before the Title scene is loaded again.
            cri.CreateAudioManager (Singleton<LocalFileManager>.Instance.Path + "/" + ApplicationConfig.DownloadFilePath);

            var SESheetNames = cri.GetCueSheetNameListAllSE();
            yield return cri.LoadSEFromSheetNames(SESheetNames);

            SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Title", false);
        }
    }
}
