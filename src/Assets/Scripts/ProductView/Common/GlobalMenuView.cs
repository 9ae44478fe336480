/*
 * Runs the in-game global menu: a button opens a panel of shortcuts, and each shortcut plays a
 * sound effect and then loads a scene, opens a URL, or shows a child window that is created on
 * first use (settings, web view, post log). Initialize must be called first. It wires the open
 * button, which only reacts at certain tutorial progress values, and that button refreshes the
 * badge icons from GlobalData and, on the first open, starts a coroutine that builds up to three
 * story banners. GetBannerAction turns each banner's master record into a click handler according
 * to its type. Update polls the encounter list once a second to keep the soccer game icon and the
 * encounter popup current.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Banner;
using Allavo.Domain.Core;
using Allavo.Domain.Event;
using Allavo.Domain.Tutorial;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.View.Gadget;
using UnityEngine;
using UnityEngine.UI;
using Allavo.View.Post;
using Allavo.View.EventMap;
using Allavo.View.SoccerGameEncounter;

namespace Allavo.View.Common
{
    public class GlobalMenuView : MonoBehaviour
    {

        [SerializeField]
        private Button _menuButton;
        public Button MenuButton { get { return _menuButton; } }

        [SerializeField]
        private GameObject _globalMenu;

        /// <summary>
        /// Banner GameObjects created by LoadBanner, appended in the same step as _masterBanners,
        /// so index i in this list always matches index i in that one.
        /// </summary>
        private List<GameObject> _bannerObjects = new List<GameObject>();

        [SerializeField]
        private Button _closeButton;
        public Button CloseButton { get { return _closeButton; } }

        [SerializeField]
        private GameObject _migrationCreateViewPrefab;

        [SerializeField]
        private GameObject _postReceiveLogListViewPrefab;

        [SerializeField]
        private GameObject _settingWindowViewPrefab;

        [SerializeField]
        private GameObject _webViewPrefab;

        [SerializeField]
        private GameObject _toSerialPageObject;

        [SerializeField]
        private GameObject _postImageObject;

        [SerializeField]
        private Text _postNumText;

        [SerializeField]
        private GameObject _challengeImageObject;

        [SerializeField]
        private Text _challengeNumText;

        [SerializeField]
        private GameObject _dailyGachaImageObject;

        [SerializeField]
        private Gadget.PopUpWindow _confirmSupportPopUpWindow;

        [SerializeField]
        private Button _practiceButton;
        public Button PracticeButton { get {  return _practiceButton; } }

        public bool IsClickPracticeButton { get; private set; }

        [SerializeField]
        private GameObject _soccerGameImageObject;
        [SerializeField]
        private Text _soccerGameNumText;
        [SerializeField]
        private GameObject _soccerGameButton;
        [SerializeField]
        private GameObject _soccerGameButtonBadgeObject;
        [SerializeField]
        private EncounterListPopUpWindowView _encounterPopupWindow;

        [SerializeField]
        private GameObject _storyBannerPrefab;
        [SerializeField]
        private GameObject _bannerParentObject;
        /// <summary>
        /// Stays null until the first menu open at tutorial progress 99 starts LoadBanner; once
        /// set, later opens re-check each cached banner's time window instead of loading again.
        /// </summary>
        List<MasterBanner> _masterBanners;

        /// <summary>
        /// Loaded from Resources and instantiated on the first OnEventBannerNotJoin callback, after
        /// which the same popup view is reused for every event.
        /// </summary>
        GameObject _eventUnlockConditionPopUpPrefab;
        Allavo.View.EventMap.EventUnlockConditionPopUpWindowView _eventUnlockConditionPopUpWindowView;

        private MigrationCreateView _migrationCreateView;
        private PostReceiveLogListView _postReceiveLogListView;
        private SettingView _settingView;
        private WebView _webView;

        /// <summary>
        /// Created and initialized on first access, parented under this menu, and then shared by
        /// the help, user policy and type 4 banner actions.
        /// </summary>
        public WebView WebView { 
            get {
                if (_webView == null)
                {
                    _webView = UIUtil.Instantiate<WebView>(_webViewPrefab, this.transform);
                    _webView.Initialize();
                }

                return _webView;
            }
        }

        /// <summary>
        /// Counts down by frame time; because it starts at zero, the first Update runs the
        /// once-per-second work immediately.
        /// </summary>
        private float _oneSecondCounter;

        /// <summary>
        /// Refreshes badges whenever the menu object becomes active, in addition to the refresh on
        /// each open-button press.
        /// </summary>
        private void OnEnable()
        {
            ShowIconBadge();
        }

        private void Update()
        {
            _oneSecondCounter -= Time.deltaTime;
            if(_oneSecondCounter <= 0f)
            {
                _oneSecondCounter = 1f;
                // The encounter list can be null, in which case the icon keeps whatever state it
                // already has.
                if (GlobalData.Instance.EncounterList != null)
                {
                    // IsEncounter(true) drives this icon and the soccer button badge in
                    // ShowIconBadge, while IsEncounter(false) decides whether the soccer button is
                    // shown at all.
                    bool active = GlobalData.Instance.EncounterList.IsEncounter(true);
                    if (_soccerGameImageObject.activeSelf != active)
                    { 
                        _soccerGameImageObject.SetActive(active);
                    }
                }
                // The popup is only ticked while it is visible.
                if (_encounterPopupWindow.gameObject.activeSelf)
                {
                    _encounterPopupWindow.UpdateSecondly();
                }
            }
        }

        /// <summary>
        /// Must run once before the menu is used: it wires the open button and ends with the panel
        /// hidden.
        /// </summary>
        public void Initialize()
        {
            // A value of 0 hides the serial code entry; any other value leaves it as it was set in
            // the scene.
            if (GlobalData.Instance.SettingMenuToSerial == 0)
            {
                _toSerialPageObject.SetActive(false);
            }

            _confirmSupportPopUpWindow.Initialize();

            // With no panel assigned, the menu toggles this GameObject itself, and the close
            // button and IsOpenGlobalMenu then act on it too.
            if (_globalMenu == null)
            {
                _globalMenu = this.gameObject;
            }

            if(_menuButton != null)
            {
                _menuButton.onClick.AddListener(()=>
                {
                    UserTutorial tutorial = GlobalData.Instance.UserTutorial;
                    // At any other progress value the click does nothing, so the menu stays
                    // closed.
                    if(tutorial.Progress == 99 || tutorial.Progress == 31)
                    { 
                        AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
                        ShowIconBadge();

                        // Banners are only handled at progress 99; at 31 the menu opens without
                        // touching them.
                        if(tutorial.Progress == 99)
                        {
                            // The coroutine runs alongside the now-open panel, so banners appear
                            // after the menu is already visible.
                            if(_masterBanners == null)
                            {
                                StartCoroutine(LoadBanner());
                            }
                            else
                            {
                                // Each cached banner is shown or hidden by
                                // TimeUtil.IsTimeOfBetween, given its master start and end times
                                // converted to DateTime strings.
                                for (int i = 0; i < _masterBanners.Count; i++)
                                {
                                    DateTime startTime = Amazing.TimeUtil.ToDateTimeOffset(_masterBanners[i].StartTime).DateTime;
                                    DateTime endTime = Amazing.TimeUtil.ToDateTimeOffset(_masterBanners[i].EndTime).DateTime;

                                    bool active = TimeUtil.IsTimeOfBetween(startTime.ToString(), endTime.ToString());
                                    if(_bannerObjects[i].activeSelf != active)
                                    {
                                        _bannerObjects[i].SetActive(active);
                                    }
                                }
                            }
                        }
                        _globalMenu.SetActive(true);
                    }
                    
                });
            }

            _encounterPopupWindow.Init(); 
            // Hidden last so the panel always starts closed, whatever its active state in the
            // scene.
            _globalMenu.SetActive(false);
        }

        public void OnClickTitleButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("Title");
        }

        public void OnClickBookButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("Book");
        }

        public void OnClickCloseButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CANCEL);
            _globalMenu.SetActive(false);
        }

        public void OnClickHomeButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("Clubroom");
        }

        public void OnClickPracticeButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            UserTutorial tutorial = GlobalData.Instance.UserTutorial;
            // At progress 31 no scene is loaded; the flag is raised for other code to read, and
            // nothing in this class resets it.
            if (tutorial.Progress == 31)
            {
                IsClickPracticeButton = true;
                return;
            }
            AllavoSceneManager.Instance.LoadScene("Practice");
        }

        public void OnClickTeamEditButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("TeamEdit");
        }

        public void OnClickClubMemberListButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("ClubMemberList");
        }

        public void OnClickAllavoMapButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("AllavoMap");
        }

        public void OnClickGachaButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("Gacha");
        }

        public void OnClickItemButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            // The initial category argument is added before LoadScene is called.
            AllavoSceneManager.Instance.AddSceneArg<int>(SceneArg.Item_InitCategory, 4);
            AllavoSceneManager.Instance.LoadScene("Item");
        }

        public void OnClickChallengeButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            UserTutorial tutorial = GlobalData.Instance.UserTutorial;
            // At progress 81 the server tutorial record is advanced first, and the scene to load
            // comes from the master progress record for the progress value returned, not from the
            // fixed "Challenge" name.
            if (tutorial.Progress == 81)
            {
                TutorialUpdateAPIRequest request = new TutorialUpdateAPIRequest();
                request.progress = 81;
                TutorialUpdateAPI api = new TutorialUpdateAPI();
                // Everything below runs in the response callback, so the scene change waits for
                // the request to complete.
                api.Request(request, (response) =>
                {
                    GlobalData globalData = GlobalData.Instance;
                    globalData.UpdateUserTutorial(response.tutorial);
                    AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_challenge_1", 1);
                    MasterTutorialProgressRecord record = MasterDataManager.Instance.MasterTutorialProgress.Find(globalData.UserTutorial.Progress);
                    AllavoSceneManager.Instance.LoadScene(record.scene_name);
                });
            }
            else
            {
                AllavoSceneManager.Instance.LoadScene("Challenge");
            }
        }

        public void OnClickAlbumButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("Album");
        }

        public void OnClickEmblemButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("Emblem");
        }

        public void OnClickFriendButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("Friend");
        }

        public void OnClickPostHistorytButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            
            // Created and initialized on the first click, then reused by later clicks.
            if(_postReceiveLogListView == null)
            {
                _postReceiveLogListView = UIUtil.Instantiate<PostReceiveLogListView>(_postReceiveLogListViewPrefab, this.transform);
                _postReceiveLogListView.Initialize();
            }
            _postReceiveLogListView.Open();
        }

        public void OnClickSStarButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);            
        }

        public void OnClickConfigButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);

            // Created on the first click and reused; unlike the post log, no Initialize call is
            // made here.
            if (_settingView == null)
            {
                _settingView = UIUtil.Instantiate<SettingView>(_settingWindowViewPrefab, this.transform);
            }
            _settingView.ShowWindowView();
        }

        public void OnClickMigrationButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);

            // Created on the first click and reused for later clicks.
            if (_migrationCreateView == null)
            {
                _migrationCreateView = UIUtil.Instantiate<MigrationCreateView>(_migrationCreateViewPrefab, this.transform);
            }
            _migrationCreateView.Show();
        }

        public void OnClickRoomButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("Room");
        }

        public void OnClickHelpButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            // Uses the shared, lazily created WebView; the jump path is set before the view is
            // opened.
            WebView.SetJumpUrl("help/help_top");
            WebView.OpenWebView();
        }
        
        public void OnClickUserPolicyButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            WebView.SetJumpUrl("info/userpolicy");
            WebView.OpenWebView();
        }

        public void OnClickTwitterButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            string url = "https://twitter.com/example_official";
            Application.OpenURL(url);
        }

        public void OnClickExchangeSceneButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("Exchange");
        }

        public void OnClickSerialCodeButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            // The platform type is sent as its integer value, e.g. a platform type of 2 gives the
            // server HTML URL followed by code/code_top?platform_id=2.
            string url = ApplicationConfig.GetApplicationServerHtmlURL() + "code/code_top?platform_id=" + Convert.ToString((int)ApplicationConfig.GetPlatformType());
            Application.OpenURL(url);
        }

        public void OnClickInquiryReportButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);

            // The support popup is shared with OnClickTroubleReportButton, so its labels, both
            // callbacks and the message are all set again before each show.
            _confirmSupportPopUpWindow.SetButtonOne(false);
            _confirmSupportPopUpWindow.SetFalseButtonText("閉じる", 20);
            _confirmSupportPopUpWindow.SetFalseOnClickCallback(() =>
            {
                _confirmSupportPopUpWindow.UpdatePopUp(false);
            });
            _confirmSupportPopUpWindow.SetTrueButtonText("お問い合わせ", 20);
            // The popup is closed before the inquiry mail is opened.
            _confirmSupportPopUpWindow.SetTrueOnClickCallback(() =>
            {
                _confirmSupportPopUpWindow.UpdatePopUp(false);
                Domain.Core.Mailer.OpenInquiryReport();
            });
            _confirmSupportPopUpWindow.SetWindowText("・ゲームの攻略情報に関してはお答えいたしておりません。\n・日本語以外でのサポートは行っておりません。\n・サポートからの返信メール文面の他の場所への転載、記載はご遠慮頂きますようお願いいたします。", 20);
            _confirmSupportPopUpWindow.UpdatePopUp(true);
        }

        public void OnClickTroubleReportButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);

            // Same popup setup as the inquiry report, with its own confirm label and a shorter
            // message, and the trouble report mail on confirm.
            _confirmSupportPopUpWindow.SetButtonOne(false);
            _confirmSupportPopUpWindow.SetFalseButtonText("閉じる", 20);
            _confirmSupportPopUpWindow.SetFalseOnClickCallback(() =>
            {
                _confirmSupportPopUpWindow.UpdatePopUp(false);
            });
            _confirmSupportPopUpWindow.SetTrueButtonText("不具合報告", 20);
            _confirmSupportPopUpWindow.SetTrueOnClickCallback(() =>
            {
                _confirmSupportPopUpWindow.UpdatePopUp(false);
                Domain.Core.Mailer.OpenTroubleReport();
            });
            _confirmSupportPopUpWindow.SetWindowText("・日本語以外でのサポートは行っておりません。\n・サポートからの返信メール文面の他の場所への転載、記載はご遠慮頂きますようお願いいたします。", 20);
            _confirmSupportPopUpWindow.UpdatePopUp(true);
        }

        public void OnClickFeedbackPageButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);

            // This page takes the platform as platformId, unlike the platform_id key used for the
            // serial code page.
            string url = ApplicationConfig.GetApplicationServerHtmlURL() + "contact/feedback?" + "platformId=" + Convert.ToString((int)ApplicationConfig.GetPlatformType());
            Application.OpenURL(url);
        }

        public void OnClickPostButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            AllavoSceneManager.Instance.LoadScene("Post");
        }

        /// <summary>
        /// All three badges are hidden first, so when GlobalData has no GlobalMenu they stay
        /// hidden.
        /// </summary>
        private void ShowIconBadge()
        {
            _postImageObject.SetActive(false);
            _challengeImageObject.SetActive(false);
            _dailyGachaImageObject.SetActive(false);

            GlobalMenu globalMenu = GlobalData.Instance.GlobalMenu;
            if (globalMenu == null)
            {
                return;
            }

            string postNumText = globalMenu.GetPostNumText();
            // A null or empty count text means the post badge stays hidden.
            if (!string.IsNullOrEmpty(postNumText))
            {
                _postImageObject.SetActive(true);
                _postNumText.text = postNumText;
            }

            string challengeNumText = globalMenu.GetChallengeNumText();
            if (!string.IsNullOrEmpty(challengeNumText))
            {
                _challengeImageObject.SetActive(true);
                _challengeNumText.text = challengeNumText;
            }

            bool isDailyGacha = globalMenu.IsDailyGacha;
            if (isDailyGacha)
            {
                _dailyGachaImageObject.SetActive(true);
            }

            bool canSoccerGame = false;
            if (GlobalData.Instance.EncounterList != null)
            {
                canSoccerGame = GlobalData.Instance.EncounterList.IsEncounter(false);
            }
            // A null encounter list counts as no encounter, which hides the soccer button.
            if (canSoccerGame != _soccerGameButton.gameObject.activeSelf)
            {
                _soccerGameButton.gameObject.SetActive(canSoccerGame);
            }
            // The button badge is only updated while the button is visible; while it is hidden,
            // the badge keeps its last state.
            if (canSoccerGame == true)
            {
                bool battleFlag = GlobalData.Instance.EncounterList.IsEncounter(true);
                _soccerGameButtonBadgeObject.SetActive(battleFlag);
            }
        }

        /// <summary>
        /// Reports whether the panel is active; that panel may be this object itself when none was
        /// assigned.
        /// </summary>
        public bool IsOpenGlobalMenu()
        {
            return _globalMenu.activeSelf;
        }

        /// <summary>
        /// Disables every Button component found in active children, then turns the practice button
        /// back on so that it is the only one that reacts.
        /// </summary>
        public void SetAllavoMapTutorialButtonSetting ()
        {
            for (int i = 0; i < this.GetComponentsInChildren<Button>().Length; i++)
            {
                this.GetComponentsInChildren<Button>()[i].enabled = false;
            }
            _practiceButton.enabled = true;
        }

        public void OnClickSoccerGameButton()
        {
            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
            _encounterPopupWindow.Open();
        }

        /// <summary>
        /// Builds banner objects from the list sorted for the current time, loading each image
        /// before moving on to the next.
        /// </summary>
        private IEnumerator LoadBanner()
        {
            // The cache is assigned up front, so a menu open while this still runs takes the
            // re-check path instead of starting a second load.
            _masterBanners = new List<MasterBanner>();
            bool loading = false;
            long nowTime = Amazing.TimeUtil.GetNowUnixTime();
            List<MasterBanner> masterBanners = GlobalData.Instance.MasterBannerList.GetSortedMasterBanners(nowTime);
            // For five sorted banners, the first three are built and the loop breaks at i = 3;
            // with none, the loading overlay is never shown.
            for (int i = 0; i < masterBanners.Count; i++)
            {
                if (loading == false)
                {
                    Loading.Instance.Show(0.0f);
                    loading = true;
                }

                if(_masterBanners.Count >= 3)
                {
                    break;
                }

                var banner = Instantiate(_storyBannerPrefab);
                _bannerObjects.Add(banner);
                _masterBanners.Add(masterBanners[i]);

                var bannerImage = banner.GetComponent<Image>();
                var bannerButton = banner.GetComponent<Button>();

                // The sprite stays empty until the asset bundle callback assigns it, and the yield
                // waits for that load before the next banner.
                bannerImage.sprite = null;
                yield return SingletonMonoBehaviour<GameAssetManager>.Instance.LoadBannerCharaAssetBundle(masterBanners[i].ImagePath, (asset) =>
                {
                    bannerImage.sprite = asset;
                });

                UnityEngine.Events.UnityAction onButtonAction = GetBannerAction(masterBanners[i]);
                bannerButton.onClick.AddListener(onButtonAction);

                // Parented with worldPositionStays false so the banner takes its layout from the
                // parent.
                banner.transform.SetParent(_bannerParentObject.transform, false);
            }
            if (loading)
            {
                Loading.Instance.Hide(0.5f);
            }
        }

        /// <summary>
        /// Returns a do-nothing action for unknown types and for a type 3 banner whose event is not
        /// found.
        /// </summary>
        UnityEngine.Events.UnityAction GetBannerAction(MasterBanner masterBanner)
        {
            UnityEngine.Events.UnityAction action = () => { };
            if (masterBanner.BannerType == 1)
            {
                // Param is a comma list whose first entry names the scene, e.g. "Gacha,12" loads
                // Gacha with gacha id 12, and "EventMap,5" targets event 5.
                var param = masterBanner.Param.Split(',');
                string sceneName = param[0];
                switch (sceneName)
                {
                    case "Gacha":

                        action = () =>
                        {
                            // The gacha id is optional; without it, the scene loads with no
                            // initial gacha argument.
                            if (param.Length > 1)
                            {
                                AllavoSceneManager.Instance.AddSceneArg<int>(SceneArg.Gacha_InitGhacaId, int.Parse(param[1]));
                            }
                            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
                            AllavoSceneManager.Instance.LoadScene(sceneName);
                        };
                        break;
                    case "EventMap":

                        action = () =>
                        {
                            // The event id is parsed and the event looked up when clicked; a
                            // missing event ends the click after the sound plays.
                            int eventId = int.Parse(param[1]);
                            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);

                            MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEvent(eventId);
                            if(masterEvent == null)
                            {
                                return;
                            }
                            if (masterEvent.canJoinEvent())
                            {
                                AllavoSceneManager.Instance.AddSceneArg<int>(SceneArg.EventMap_EventId, eventId);
                                AllavoSceneManager.Instance.LoadScene(sceneName);
                            }
                            else
                            {
                                OnEventBannerNotJoin(masterEvent);
                            }
                        };
                        break;
                    default:
                        action = () =>
                        {
                            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
                            AllavoSceneManager.Instance.LoadScene(sceneName);
                        };
                        break;
                }
            }
            else if (masterBanner.BannerType == 2 || masterBanner.BannerType == 5)
            {
                string url = masterBanner.Param;
                if (masterBanner.BannerType == 5)
                {
                    url = ApplicationConfig.GetApplicationServerHtmlURL() + url;
                }
                // The URL, including the vid query taken from the user's ViewId, is fixed when the
                // banner is built, not when it is clicked.
                User user = GlobalData.Instance.User;
                if (user != null)
                {
                    url = StringUtility.AddQuery(url, "vid", Convert.ToString(user.ViewId));
                }
                action = () =>
                {
                    AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
                    Application.OpenURL(url);
                };
            }
            else if (masterBanner.BannerType == 3)
            {
                // Param is read as three comma-separated integers; the second is the event id and
                // the third the chapter.
                var param = masterBanner.Param.Split(',');
                int sheetRecordId = int.Parse(param[0]);
                {
                    int eventId = int.Parse(param[1]);
                    int chapterId = int.Parse(param[2]);

                    // The event and its join state are checked here at build time, so the chosen
                    // click behavior does not follow later changes to the event.
                    MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEvent(eventId);
                    if (masterEvent == null)
                    {
                        return action;
                    }

                    if (masterEvent.canJoinEvent())
                    {
                        action = () =>
                        {
                            // Looks up the story record for this event and chapter with 1 as the
                            // third key; when one exists, it is set as the story to display before
                            // Clubroom loads.
                            MasterEventStoryRecord record = MasterDataManager.Instance.MasterEventStory.Find(masterEvent.EventId, chapterId, 1);
                            if (record != null)
                            {
                                Allavo.Domain.Story.StoryUser user = GlobalData.Instance.StoryUser;
                                user.SetDisplayStoryId(record.EventStoryId);
                            }

                            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
                            AllavoSceneManager.Instance.LoadScene("Clubroom");
                        };
                    }
                    else
                    {
                        action = () =>
                        {
                            AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
                            OnEventBannerNotJoin(masterEvent);                            
                        };
                    }
                }
            }
            else if (masterBanner.BannerType == 4)
            {
                string url = masterBanner.Param;
                action = () =>
                {
                    AudioManager.Instance.PlaySE(SEKey.SE_UI_CHANGE);
                    WebView.SetJumpUrl(url);
                    WebView.OpenWebView();
                };
            }
            return action;
        }

        /// <summary>
        /// The unlock popup is only built and shown inside the EventBannerTap callback, registered
        /// before the request is sent, and it shows the event's UnlockConditionStoryId.
        /// </summary>
        private void OnEventBannerNotJoin(MasterEvent masterEvent)
        {
            EventBannerTap eventBannerTap = new EventBannerTap();
            eventBannerTap.SetCallback(() =>
            {
                if (_eventUnlockConditionPopUpPrefab == null)
                {
                    _eventUnlockConditionPopUpPrefab = Resources.Load("Prefabs/Common/EventUnlockConditionPopUp") as GameObject;
                    _eventUnlockConditionPopUpWindowView = UIUtil.Instantiate<EventUnlockConditionPopUpWindowView>(_eventUnlockConditionPopUpPrefab, gameObject.transform);
                }
                _eventUnlockConditionPopUpWindowView.Show(masterEvent.UnlockConditionStoryId);
            });
            eventBannerTap.RequestStoryScenarioAPI();
        }
    }
}
