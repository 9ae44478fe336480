/*
 * Runs the exchange screen. Start shows the loading overlay and builds the global menu. It then
 * waits, in order, for the inherited initialization, the background sprite and the exchange-load
 * API call, which refreshes the GlobalData singleton. From that data it builds one tab button per
 * tab id, selects the first tab and starts the club room BGM if needed. Tab clicks go through
 * SetCategorySort, which stores the chosen tab in _selectExchangeTabId. The public convert and
 * execute coroutines each send a request, apply the response to GlobalData and the views, rebuild
 * the item list, and yield every frame until the API reports completion.
 */
using Amazing.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Exchange;
using Allavo.View.Common;
using Allavo.View.Exchange;
using Allavo.View.Gadget;
using Allavo.Infrastructure.WebAPI.Exchange;
using Allavo.View.EventMap;
using Amazing;
using Amazing.Audio;

namespace Allavo.Scene
{
    /// <summary>
    /// 交換所シーン
    /// </summary>
    public class ExchangeScene : SceneBase
    {
        // ------------------------------------ UIパーツ

        [SerializeField]
        private Transform _globalMenuButtonParent;
        [SerializeField]
        private Transform _globalMenuParent;
        [SerializeField]
        private Image _bgImage;
        [SerializeField]
        private ExchangeItemListView _itemListView;
        [SerializeField]
        private ExchangeItemDetailView _exchangeItemDetailView;
        [SerializeField]
        private FooterInfoBar _footerInfoBar;
        [SerializeField]
        private ExchangeAutoConvertWindow _exchangeAutoConvertWindow;
        [SerializeField]
        private ExchangeManualConvertWindow _exchangeManualConvertWindow;
        [SerializeField]
        private ExchangeManualConvertResultWindow _exchangeManualConvertResultWindow;
        [SerializeField]
        private ExchangeExecuteResultWindow _exchangeExecuteResultWindow;
        [SerializeField]
        private EventMapPointView _eventMapPointView;
        [SerializeField]
        private ExchangePointView _exchangePointView;
        [SerializeField]
        private GameObject _tabGroup;
        [SerializeField]
        private GameObject _exchangeTabButtonPrefab;

        /// <summary>
        /// Created once in Start from a Resources prefab; the null check keeps a second Start pass
        /// from building another menu.
        /// </summary>
        private GlobalMenuView _globalMenuView;

        /// <summary>
        /// Set only by SetCategorySort; RequestExchangeConvertAPI reads it to rebuild the list for
        /// the tab currently shown.
        /// </summary>
        private int _selectExchangeTabId;

        // ------------------------------------ DATA     
        [SerializeField]
        private BgBaseId _bgId = BgBaseId.Classroom;

        /// <summary>
        /// Filled by CreateTabOne in tab list order; SetCategorySort walks every entry to switch
        /// its on or off state.
        /// </summary>
        private List<ExchangeTabButton> _exchangeTabButtons = new List<ExchangeTabButton>();


        /// <summary>
        /// Start
        /// </summary>
        private IEnumerator Start()
        {
            // The overlay appears at once and is hidden only when Start reaches its last line, so
            // it stays up until every awaited load and request finishes.
            SingletonMonoBehaviour<Loading>.Instance.Show(0f);
            // グローバルメニュー作成
            if (_globalMenuView == null)
            {
                GameObject unit = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
                _globalMenuView = UIUtil.Instantiate<GlobalMenuView>(unit, _globalMenuParent, false);
                _globalMenuView.Initialize();
                // The menu button is moved out of the menu body into its own parent transform, so
                // the two can sit in different parts of the layout.
                _globalMenuView.MenuButton.transform.SetParent(_globalMenuButtonParent);
            }

            yield return Initialize();

            _footerInfoBar.Initialize(SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());

            // Records whether this scene began loading the club room BGM. Loading runs alongside
            // the asset and API work, and playback waits at the end of Start.
            bool changeBGM = false;
            if (!Singleton<AudioManager>.Instance.IsPlayingBGM(BGMList.BGM_CLUBROOM))
            {
                changeBGM = true;
                StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(BGMList.BGM_CLUBROOM, false, null));
            }

            // アセットのロード
            yield return StartCoroutine(LoadAsset());

            // 交換所一覧取得
            yield return StartCoroutine(RequestExchangeLoadAPI());

            // EMP表示
            _eventMapPointView.UpdateEMP(GlobalData.Instance.EventMapPoint.EMP);

            _exchangePointView.UpdateExchangePoint(GlobalData.Instance.ExchangePoint.Point);

            // タブ作成
            CreateTab();
            GlobalData gData = GlobalData.Instance;
            // Same tab id list that CreateTab extracts, so the item list view and the tab buttons
            // share one order.
            List<int> tabIdList = gData.MasterExchangeList.ExtractExchangeTabIdList();

            // 交換品リスト表示
            _itemListView.Initialize(tabIdList);
            _exchangeItemDetailView.Initialize(this);

            
            // Needs at least one tab id. Passing false selects the first tab's button and footer
            // text without calling SetExchangeTab on the list view.
            SetCategorySort(tabIdList[0], false);


            if(changeBGM)
            {
                // Polls each frame until the BGM asset is loaded, then stops whatever BGM is
                // playing before starting the club room track.
                while (!SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded())
                {
                    yield return null;
                }
                Singleton<AudioManager>.Instance.StopAllBGM();
                Singleton<AudioManager>.Instance.PlayBGM(BGMList.BGM_CLUBROOM);
            }


            SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
        }


        /// <summary>
        /// シーン終了処理
        /// </summary>
        public override void OnSceneEnd()
        {
            base.OnSceneEnd();
            // Also destroys the ObjectSprite singleton instance when the scene ends.
            Singleton<ObjectSprite>.Instance.DestroyInstance();
        }

        /// <summary>
        /// アセットロード
        /// </summary>
        private IEnumerator LoadAsset()
        {
            // The serialized _bgId (default Classroom) is mapped to a numeric background id; the
            // load callback assigns the resulting sprite to _bgImage.
            int bgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(_bgId);
            yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(bgId, (Sprite asset) =>
            {
                _bgImage.sprite = asset;
            });
        }


        /// <summary>
        /// 戻るボタン
        /// </summary>
        public void OnClickBackButton()
        {
            Singleton<AudioManager>.Instance.PlaySE(SEList.SE_CANCEL);
            AllavoSceneManager allavoSceneManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
            // The return scene is read and removed from the scene arguments in one call, so it
            // does not carry over to a later visit; "Clubroom" is used when no argument was set.
            string backScene = allavoSceneManager.GetSceneArgAndDelete<string>(SceneArg.Exchange_BackScene, "Clubroom");

            // シーン遷移
            allavoSceneManager.LoadScene(backScene, false);
        }


        /// <summary>
        /// [交換]ボタンをタップした時のコールバック関数
        /// </summary>
        public void OnClickManualConvertButton()
        {
            Singleton<AudioManager>.Instance.PlaySE(SEList.SE_OK);
            GlobalData gData = GlobalData.Instance;
            // The window receives this scene plus the current event id, EMP and exchange point
            // from GlobalData.
            _exchangeManualConvertWindow.Show(this, gData.EventMapPoint.EventId, gData.EventMapPoint.EMP, gData.ExchangePoint.Point);
        }


        /// <summary>
        /// 交換所一覧のタブを作成する
        /// </summary>
        private void CreateTab()
        {
            // プレハブ設定
            _exchangeTabButtonPrefab.SetActive(false);

            GlobalData gData = GlobalData.Instance;
            List<int> tabList = gData.MasterExchangeList.ExtractExchangeTabIdList();
            for (int i = 0; i < tabList.Count; i++) 
            {
                CreateTabOne(tabList[i]);
            }
        }


        /// <summary>
        /// 交換所一覧のタブの内の1つを作成
        /// </summary>
        private void CreateTabOne(int exchangeTabId)
        {
            GlobalData gData = GlobalData.Instance;
            MasterExchangeTab masterTab = gData.MasterExchangeTabList.GetMasterExchangeTab(exchangeTabId);

            // タブ作成
            ExchangeTabButton tabButton = UIUtil.Instantiate<ExchangeTabButton>(_exchangeTabButtonPrefab, _tabGroup.transform, false);
            tabButton.gameObject.SetActive(true);

            // For example, tab id 3 gives an object named "Tab3".
            tabButton.name = "Tab" + exchangeTabId;
            tabButton.Initialize(exchangeTabId, masterTab.TabName);

            // タブボタン追加
            tabButton.Button.onClick.AddListener(() =>
            {
                Singleton<AudioManager>.Instance.PlaySE(SEList.SE_OK);
                SetCategorySort(exchangeTabId, true);
            });

            _exchangeTabButtons.Add(tabButton);
        }


        /// <summary>
        /// 選択したタブで交換品一覧を再構築
        /// </summary>
        /// <param name="exchangeTabId"></param>
        /// <param name="updateList"></param>
        private void SetCategorySort(int exchangeTabId, bool updateList = true)
        {
            // Stored before anything else so that a later EMP conversion rebuilds this tab.
            _selectExchangeTabId = exchangeTabId;
            // ボタン状態切り替え
            for (int i = 0; i < _exchangeTabButtons.Count; i++) 
            {
                ExchangeTabButton tabButton = _exchangeTabButtons[i];
                SwitchButton switchButton = tabButton.GetComponent<SwitchButton>();
                // Every button whose id matches is switched on and every other one off; if an id
                // appears twice in the tab list, both of its buttons end up on.
                if (tabButton.ExchangeTabId == exchangeTabId)
                {
                    switchButton.SetOn();
                }
                else
                {
                    switchButton.SetOff();
                }
            }



            GlobalData gData = GlobalData.Instance;
            MasterExchangeTab masterTab = gData.MasterExchangeTabList.GetMasterExchangeTab(exchangeTabId);
            // The footer shows the tab's name with a fixed suffix appended.
            SetFooterText(masterTab.TabName + "の一覧です。");

            // リスト表示
            if (updateList) 
            {
                _itemListView.SetExchangeTab(exchangeTabId);
            }
        }


        
        /// <summary>
        /// フッターのメッセージを表示する
        /// </summary>
        /// <param name="text"></param>
        public void SetFooterText(string text) 
        {
            _footerInfoBar.SetInfoText(text);
        }


        /// <summary>
        /// 交換所一覧APIをリクエスト
        /// </summary>
        public IEnumerator RequestExchangeLoadAPI() 
        {
            ExchangeLoadAPIRequest requestParam = new ExchangeLoadAPIRequest();
            ExchangeLoadAPI api = new ExchangeLoadAPI();
            // The callback stores exchange points, exchange masters, tab masters and exchanged
            // counts in GlobalData, replays an automatic conversion if one happened, and updates
            // EMP only for a positive event id.
            api.Request(requestParam, (response) =>
            {
                GlobalData gData = GlobalData.Instance;

                // --------------------- 更新

                // 交換ポイント最新化
                gData.UpdateExchangePoint(response.exchangePoint);
                // 交換マスタ最新化
                gData.UpdateMasterExchangeList(response.masterExchanges);
                // 交換タブマスタ最新化
                gData.UpdateMasterExchangeTabList(response.masterExchangeTabs);
                // 交換済み個数リスト更新
                gData.UpdateExchangeNumList(response.exchangeNums);


                // --------------------- 自動交換演出

                if(response.exchangeAutoConvertResult.isConvert == (int)ConvertFlag.Convert)
                {
                    _exchangeAutoConvertWindow.Show(response.exchangeAutoConvertResult.beforeEMP, response.exchangeAutoConvertResult.afterEMP, 
                                                    response.exchangeAutoConvertResult.beforeExchangePoint, response.exchangeAutoConvertResult.afterExchangePoint);
                }

                // イベントIDがある場合、EMPも更新
                if(response.eventId > 0)
                {
                    gData.UpdateEventMapPoint(response.eventId, response.emp);
                }

            });

            // The coroutine ends only once api.IsCompleted is true, so a caller doing yield return
            // on it stays suspended until then.
            while (!api.IsCompleted) 
            {
                yield return null;
            }
        }



        /// <summary>
        /// EMP交換API送信
        /// </summary>
        public IEnumerator RequestExchangeConvertAPI(int eventId, int convertEMP) 
        {
            ExchangeConvertAPIRequest requestParam = new ExchangeConvertAPIRequest();
            // The request carries the event id and the amount of EMP to convert.
            requestParam.eventId = eventId;
            requestParam.eventMapPoint = convertEMP;

            ExchangeConvertAPI api = new ExchangeConvertAPI();
            api.Request(requestParam, (response) =>
            {
                GlobalData gData = GlobalData.Instance;
                // EMP最新化
                gData.UpdateEventMapPoint(eventId, response.afterEventMapPoint);

                // 交換ポイント最新化
                gData.UpdateExchangePoint(response.afterExchangePoint);
                _eventMapPointView.UpdateEMP(response.afterEventMapPoint);
                _exchangePointView.UpdateExchangePoint(response.afterExchangePoint);

                // The manual window is reset to its default value and hidden before the result
                // window shows the converted EMP amount.
                _exchangeManualConvertWindow.SetDefaultValue();
                _exchangeManualConvertWindow.Hide();
                _exchangeManualConvertResultWindow.Show(convertEMP);

                // リストを再表示
                _itemListView.RecreateExchangeTabList(_selectExchangeTabId);
                _itemListView.SetExchangeTab(_selectExchangeTabId);
            });

            while (!api.IsCompleted) 
            {
                yield return null;
            }
        }

        /// <summary>
        /// 交換実行API送信
        /// </summary>
        public IEnumerator RequestExchangeExecuteAPI(MasterExchange masterExchange, int exchangeNum) 
        {
            ExchangeExecuteAPIRequest requestParam = new ExchangeExecuteAPIRequest();
            requestParam.exchangeId = masterExchange.ExchangeId;
            // exchangeNum is the quantity of this exchange item to receive in one request.
            requestParam.exchangeNum = exchangeNum;

            ExchangeExecuteAPI api = new ExchangeExecuteAPI();
            api.Request(requestParam, (response) =>
            {
                GlobalData gData = GlobalData.Instance;
                // 交換ポイント最新化
                gData.UpdateExchangePoint(response.exchangePoint);

                // 交換済み個数リスト更新
                gData.UpdateExchangeNumList(response.exchangeNums);

                // Only the exchange point view is refreshed here; the EMP view is left unchanged.
                _exchangePointView.UpdateExchangePoint(response.exchangePoint);

                // The detail view is closed before the result window shows the item and the
                // quantity.
                _exchangeItemDetailView.Hide();

                _exchangeExecuteResultWindow.Show(masterExchange, exchangeNum);

                // リストを再表示
                _itemListView.RecreateExchangeTabList(masterExchange.TabId);
                _itemListView.SetExchangeTab(masterExchange.TabId);
            });

            while (!api.IsCompleted) 
            {
                yield return null;
            }
        }
    }
}
