/*
 * Builds and runs the album screen, where the player browses scenarios, CGs and voices they have
 * already unlocked. Start runs the setup in a fixed order: global menu, background, event data
 * from the server, the main story tree, the per-chara scenario trees, the voice trees, the list
 * views and the categories, and finally restoring a previous selection from scene args. Each
 * category key (0 for the main story, otherwise a chara id) maps to an AlbumContent tree in
 * _contentDictionary, and voices have their own tree in _voiceContentDirctionary. The tab mode,
 * the selected category and the back-button callback are shared state that the tab and selection
 * methods rewrite together. Full CGs and thumbnails are kept in small least-recently-used caches
 * of asset-bundle sprites.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using AssetBundles;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain;
using Allavo.Domain.Album;
using Allavo.Domain.CG;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Event;
using Allavo.Domain.Item;
using Allavo.Domain.Scenario;
using Allavo.Domain.Shop;
using Allavo.Domain.Skill;
using Allavo.Domain.Story;
using Allavo.Infrastructure.WebAPI.Album;
using Allavo.Infrastructure.WebAPI.Event;
using Allavo.Infrastructure.WebAPI.EventMap;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.Scenario;
using Allavo.Infrastructure.WebAPI.Shop;
using Allavo.Infrastructure.WebAPI.Voice;
using Allavo.Scene;
using Allavo.View;
using Allavo.View.Album;
using Allavo.View.Common;
using Allavo.View.Gadget;
using Allavo.View.Item;
using Allavo.View.Title;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.Scene
{
    public class AlbumScene : SceneBase
    {
        [SerializeField] private Transform _globalMenuParent;
        [SerializeField] private Image _bgImage;
        [SerializeField] private Image _cgImage;
        [SerializeField] private AlbumCategoryListView _categoryListView;
        [SerializeField] private AlbumContentsListView _contentsListView;
        [SerializeField] private GameObject _categoryListObject;
        [SerializeField] private GameObject _contentsListObject;
        [SerializeField] private SwitchButton _cgModeButton;
        [SerializeField] private SwitchButton _scenarioModeButton;
        [SerializeField] private SwitchButton _voiceModeButton;
        [SerializeField] private OpeningView _openingView;
        [SerializeField] private FooterInfoBar _footerInfoBar;
        [SerializeField] private GameObject _voicePlayObject;

        /// <summary>
        /// The three album tabs. _mode starts at the first value, Scenario, and Start also selects
        /// the Scenario tab explicitly.
        /// </summary>
        public enum TabMode
        {
            Scenario,
            CG,
            Voice,
        }

        // 背景リソース
        [SerializeField] private BgBaseId _bgId = BgBaseId.Corridor;

        /// <summary>
        /// Only one full CG stays loaded, so opening a different CG first unloads the previous CG's
        /// bundle.
        /// </summary>
        private const int CG_CACHE_NUM = 1;
        /// <summary>
        /// At most ten thumbnails stay loaded. Loading an eleventh unloads the least recently used
        /// one.
        /// </summary>
        private const int THUMBNAIL_CACHE_NUM = 10;
        /// <summary>
        /// Once the audio manager holds this many loaded sounds, every voice-type sound is
        /// destroyed before the next voice is loaded.
        /// </summary>
        private const int SOUND_LOAD_NUM = 80;

        private GlobalMenuView _globalMenuView;
        /// <summary>
        /// While null, the back button leaves for the Clubroom scene. While the contents list is
        /// shown, it holds a callback that returns to the category list instead.
        /// </summary>
        private Action _backButtonCallback;

        private Button _cgButton;
        private RectTransform _cgTransform;

        private AlbumScene.TabMode _mode;
        public AlbumScene.TabMode Mode
        {
            get
            {
                return _mode;
            }
        }
        public bool IsScenarioMode
        {
            get
            {
                return _mode == TabMode.Scenario;
            }
        }
        public bool IsCGMode
        {
            get
            {
                return _mode == TabMode.CG;
            }
        }
        public bool IsVoiceMode
        {
            get
            {
                return _mode == TabMode.Voice;
            }
        }

        /// <summary>
        /// Use order of the loaded full CG ids: index 0 is the least recently used and the last
        /// entry is the newest. _cgSprite holds the sprite for each id in this list.
        /// </summary>
        private List<int> _cgCache = new List<int>();
        private Dictionary<int, Sprite> _cgSprite = new Dictionary<int, Sprite>();
        /// <summary>
        /// Same least-recently-used scheme as _cgCache, applied to thumbnails and _thumbnailSprite.
        /// </summary>
        private List<int> _thumbnailCache = new List<int>();
        private Dictionary<int, Sprite> _thumbnailSprite = new Dictionary<int, Sprite>();

        /// <summary>
        /// Category per key, with 0 for the main story and a chara id for everything else.
        /// CreateCategory fills it in insertion order.
        /// </summary>
        private Dictionary<int, AlbumCategory> _categoryDictionary = new Dictionary<int, AlbumCategory>();
        /// <summary>
        /// Content tree per category key. Key 0 is the main story root. Each chara id maps to its
        /// tree, or to null when the chara has no costume, bond or event content.
        /// </summary>
        private Dictionary<int, AlbumContent> _contentDictionary = new Dictionary<int, AlbumContent>();
        /// <summary>
        /// Voice tree per chara id. Only charas with at least one released voice get an entry.
        /// </summary>
        private Dictionary<int, AlbumContent> _voiceContentDirctionary = new Dictionary<int, AlbumContent>();
        /// <summary>
        /// Event map info from the load-event response, keyed by event id. SetChara uses charaId1
        /// and charaId2 to decide which charas an unplayed event belongs to.
        /// </summary>
        private Dictionary<int, EventMapInfoResponse> _eventMapInfoResponses = new Dictionary<int, EventMapInfoResponse>();
        [SerializeField] private Sprite _mainStorySprite;
        /// <summary>
        /// Icon sprite per chara id. Key 0 is filled in Start with _mainStorySprite. Other keys are
        /// added lazily by LoadCharaIcon.
        /// </summary>
        private Dictionary<int, Sprite> _charaIconSprite = new Dictionary<int, Sprite>();

        /// <summary>
        /// Null until ChangeContentsSelect runs for the first time. The tab methods skip rebuilding
        /// the contents list while it is null.
        /// </summary>
        private AlbumCategory _selectCategory;

        /// <summary>
        /// Non-null while PlayVoiceCoroutine runs. PlayVoice uses it to refuse a second playback,
        /// and StopVoice uses it to cancel playback.
        /// </summary>
        private Coroutine _voicePlayCoroutine;

        /// <summary>
        /// The loading overlay is shown here and hidden only at the end, so it covers every setup
        /// step below.
        /// </summary>
        private IEnumerator Start()
        {
            Loading.Instance.Show(0f);

            // The global menu prefab is loaded from Resources and instantiated only once per scene
            // instance.
            if(_globalMenuView == null)
            {
                GameObject globalMenuPrefab = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
                _globalMenuView = UIUtil.Instantiate<GlobalMenuView>(globalMenuPrefab, _globalMenuParent);
                _globalMenuView.Initialize();
            }

            yield return Initialize();

            _footerInfoBar.Initialize(AllavoSceneManager.Instance.GetSceneName());

            // BGM 2 is loaded only when it is not already playing. The load runs in parallel with
            // the rest of setup, and the wait near the end of Start depends on this flag.
            bool changeBGM = false;
            if (!AudioManager.Instance.IsPlayingBGM(2)) {
                changeBGM = true;
                StartCoroutine(CriAudioAssetManager.Instance.LoadBGM(2));
            }

            // アセットの読み込み
            yield return StartCoroutine(LoadAsset());
            // SetScenario has to finish before CreateCategory, because CreateCategory looks up
            // _contentDictionary with key 0 and with every chara id. SetMainStory and SetChara add
            // exactly those keys, so without this order the lookups would throw.
            yield return StartCoroutine(SetScenario());

            _charaIconSprite.Add(0, _mainStorySprite);
            SetVoice();

            _categoryListView.Initialize(this);
            _contentsListView.Initialize(this);

            _openingView.Initialize();
            // Paired with OnOpeningMovie, which fades out and stops BGM 2. When the movie ends,
            // the view is hidden and BGM 2 fades back in.
            _openingView.EndAction = () =>
            {
                _openingView.SetActive(false);
                AudioManager.Instance.SetFadeInBGM(2, 1000);
                AudioManager.Instance.PlayBGM(2);
            };

            _cgModeButton.SetButtonAction(() =>
            {
                ChangeModeCG(true);
            });

            _scenarioModeButton.SetButtonAction(() =>
            {
                ChangeModeScenario(true);
            });

            _voiceModeButton.SetButtonAction(() =>
            {
                ChangeModeVoice(true);
            });

            CreateCategory();

            // At this point _selectCategory is still null, so this call only sets the tab state
            // and refreshes the views.
            ChangeModeScenario();
            // A chara id scene arg restores an earlier selection. That category opens on the
            // scenario tab, and if the scenario id arg matches a scenario in that chara's tree, it
            // is opened. Both args are deleted as they are read, so they apply once. The scenario
            // arg is read only when the chara id is a known category.
            bool returnFlag = AllavoSceneManager.Instance.IsSceneArg(SceneArg.Album_SelectCharaId);
            if(returnFlag)
            {
                int charaId = AllavoSceneManager.Instance.GetSceneArgAndDelete(SceneArg.Album_SelectCharaId, 0);
                if (_categoryDictionary.ContainsKey(charaId))
                {
                    ChangeContentsSelect(_categoryDictionary[charaId], true);

                    int scenarioId = AllavoSceneManager.Instance.GetSceneArgAndDelete(SceneArg.Album_SelectScenarioId, 0);

                    AlbumContent scenarioContent = _contentDictionary[charaId].GetScenarioContent(scenarioId);
                    if (scenarioContent != null)
                    {
                        _contentsListView.OpenContents(scenarioContent);                        
                    }
                }
                else
                {
                    ChangeCategorySelect();
                }
            }
            else
            {
                ChangeCategorySelect();
            }

            // Tapping the full-size CG closes it, plays an SE and shows the contents list again.
            // The image starts hidden.
            _cgTransform = _cgImage.gameObject.GetComponent<RectTransform>();

            _cgButton = _cgImage.gameObject.GetComponent<Button>();
            _cgButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlaySE(2);
                _cgImage.gameObject.SetActive(false);
                _contentsListObject.SetActive(true);
            });
            _cgImage.gameObject.SetActive(false);

            // Waits for the BGM load started above, then restarts playback with only BGM 2.
            if (changeBGM)
            {
                while (!CriAudioAssetManager.Instance.IsLoaded())
                {
                    yield return null;
                }
                AudioManager.Instance.StopAllBGM();
                AudioManager.Instance.PlayBGM(2);
            }

            Loading.Instance.Hide(0.5f);
        }

        public  override void OnSceneEnd()
        {
            base.OnSceneEnd();
        }

        /// <summary>
        /// Maps the serialized BgBaseId to a background id and sets the loaded sprite on the
        /// background image from the callback.
        /// </summary>
        private IEnumerator LoadAsset()
        {
            int bgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(_bgId);
            yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(bgId, delegate (Sprite asset)
            {
                _bgImage.sprite = asset;
            });
        }

        /// <summary>
        /// While the back callback is null (the category list is shown), the button leaves the
        /// scene. Otherwise it runs the callback, which returns to the category list.
        /// </summary>
        public void OnClickBackButton()
        {
            AudioManager.Instance.PlaySE(2);

            if (_backButtonCallback == null)
            {
                AllavoSceneManager sceneManager = AllavoSceneManager.Instance;
                sceneManager.LoadScene("Clubroom");
            }
            else
            {
                _backButtonCallback();
            }
        }

        /// <summary>
        /// Fades out and stops BGM 2 before the movie plays. The EndAction set in Start restores
        /// the BGM afterwards.
        /// </summary>
        public void OnOpeningMovie()
        {
            AudioManager.Instance.PlaySE(1);

            AudioManager.Instance.SetFadeOutBGM(2, 1000);
            AudioManager.Instance.StopBGM(2);
            _openingView.PlayOpeningMovie(string.Empty);
        }

        public void SetBackButtonCallback(Action callback)
        {
            _backButtonCallback = callback;
        }

        #region シナリオ設定
        /// <summary>
        /// LoadEvent runs first because SetChara reads the master event list and
        /// _eventMapInfoResponses, and LoadEvent fills both.
        /// </summary>
        private IEnumerator SetScenario()
        {
            yield return StartCoroutine(LoadEvent());
            // メインストーリー
            SetMainStory();

            // each chara
            SetChara();
        }

        /// <summary>
        /// Collects the distinct event ids of the player's event-type scenarios and sends them in
        /// one request as a comma-joined string, for example events 3 and 7 give "3,7". With no
        /// event scenarios, no request is made and the coroutine ends at once. The response updates
        /// the master event list and stores map info per event id, with a later entry for the same
        /// id replacing an earlier one.
        /// </summary>
        private IEnumerator LoadEvent()
        {
            List<string> eventIds = new List<string>();

            GlobalData globalData = GlobalData.Instance;

            List<Scenario> scenarios = globalData.ScenarioList.GetScenarios();
            int scenarioNum = scenarios.Count;
            for (int scenarioCount = 0; scenarioCount < scenarioNum; ++scenarioCount)
            {
                Scenario scenario = scenarios[scenarioCount];
                ScenarioId scenarioId = new ScenarioId(scenario.ScenarioId);
                if (scenarioId.ScnearioType != (int)ScenarioType.EVENT)
                {
                    continue;
                }

                // The List.Contains check keeps each event id to a single entry in the request.
                if (eventIds.Contains(scenarioId.EventId.ToString()))
                {
                    continue;
                }

                eventIds.Add(scenarioId.EventId.ToString());
            }

            if (eventIds.Count > 0)
            {
                bool isRequesting = true;

                AlbumLoadEventAPIRequest requestParam = new AlbumLoadEventAPIRequest();
                requestParam.eventIds = string.Join(",", eventIds.ToArray());

                AlbumLoadEventAPI api = new AlbumLoadEventAPI();

                api.Request(requestParam, (response) =>
                {
                    globalData.MasterEventList.UpdateEvents(response.events);
                    int eventMapInfoNum = response.eventMapInfos.Length;
                    for (int i = 0; i < eventMapInfoNum; ++i)
                    {
                        _eventMapInfoResponses[response.eventMapInfos[i].eventId] = response.eventMapInfos[i];
                    }
                    isRequesting = false;
                });

                // Yields one frame at a time until the response callback clears the flag.
                while (isRequesting)
                {
                    yield return 0;
                }
            }
        }

        /// <summary>
        /// Builds the main story tree: root (key 0), then one node per part, then one node per
        /// chapter, then the scenarios and CGs of each episode. Parts are given depth -1 and each
        /// chapter one deeper than its part.
        /// </summary>
        private void SetMainStory()
        {
            _contentDictionary[0] = new AlbumContent(ContentType.Content, 0, "メインストーリー");
            StoryDataFactory storyDataFactory = new StoryDataFactory();
            storyDataFactory.InitStoryDataFactory(false);
            List<StoryPart> storyParts = storyDataFactory.GenerateStoryDataList();
            int partNum = storyParts.Count;

            for (int i = 0; i < partNum; ++i)
            {
                StoryPart      part    = storyParts[i];
                AlbumContent partContent = new AlbumContent(ContentType.Content, 0, part.Title);

                partContent.SetParentDepth(_contentDictionary[0], -1);

                List<StoryChapter> chapterList = part.GetChapterList();

                int chapterNum = chapterList.Count;

                for (int j = 0; j < chapterNum; ++j)
                {
                    StoryChapter chapter = chapterList[j];
                    // ダミーチャプター無視
                    if (chapter.PartId == 0 && chapter.ChapterId == 0)
                    {
                        continue;
                    }

                    AlbumContent chapterContent = new AlbumContent(ContentType.Content, 0, chapter.Title);
                    chapterContent.SetParentDepth(partContent, partContent.Depth + 1);

                    List<StoryEpisode> episodeList = chapter.GetEpisodeList();

                    int episodeNum = episodeList.Count;

                    for (int k = 0; k < episodeNum; ++k)
                    {
                        StoryEpisode episode = episodeList[k];

                        // Both the start and the end scenario of each episode are offered. An id
                        // of 0 is ignored by AddScenarioAndCGContent, as is any scenario not yet
                        // unlocked.
                        AddScenarioAndCGContent(ref chapterContent, episode.StartScenarioId);
                        AddScenarioAndCGContent(ref chapterContent, episode.EndScenarioId);
                    }

                    // A chapter is attached even when none of its scenarios were unlocked.
                    partContent.AddChild(chapterContent);
                }

                _contentDictionary[0].AddChild(partContent);
            }
        }

        /// <summary>
        /// Works in two passes. First, it files each of the player's scenarios under the charas it
        /// involves. Second, for each chara, it buckets them into costume, bond and event groups
        /// and builds the tree chara → category → group → scenarios. Each chara gets a key in
        /// _contentDictionary, with null when nothing was built.
        /// </summary>
        private void SetChara()
        {
            GlobalData globalData = GlobalData.Instance;
            MasterDataManager masterData = MasterDataManager.Instance;

            List<Scenario> scenarios = globalData.ScenarioList.GetScenarios();

            Dictionary<int, List<ScenarioId>> scenarioIds = new Dictionary<int, List<ScenarioId>>(); 

            int scenarioNum = scenarios.Count;
            for (int scenarioCount = 0; scenarioCount < scenarioNum; ++scenarioCount)
            {
                Scenario scenario = scenarios[scenarioCount];

                List<int> teamChara = new List<int>();
                ScenarioId scenarioId = new ScenarioId(scenario.ScenarioId);
                switch (scenarioId.ScnearioType)
                {
                // Only the one top-page scenario whose id equals this literal is kept, and it is
                // filed under chara 1. Other top-page scenarios are dropped.
                case (int)ScenarioType.TOP_PAGE:
                    if (scenarioId.GetId() == 100010200)
                    {
                        teamChara.Add(1);
                    }
                    break;
                // A bond scenario is filed under both of its charas, so each of them lists it.
                case (int)ScenarioType.BOND:
                    teamChara.Add(scenarioId.CharaId);
                    teamChara.Add(scenarioId.TargetCharaId);
                    break;
                case (int)ScenarioType.COSTUME:
                    teamChara.Add(scenarioId.CharaId);
                    break;
                case (int)ScenarioType.EVENT:
                    teamChara.Add(scenarioId.CharaId);
                    break;
                }

                // For scenario types not handled above, teamChara stays empty and the scenario is
                // not filed under any chara.
                int cacheNum = teamChara.Count;
                for (int i = 0; i < cacheNum; ++i)
                {
                    int id = teamChara[i];
                    if (!scenarioIds.ContainsKey(id))
                    {
                        scenarioIds.Add(id, new List<ScenarioId>());
                    }

                    scenarioIds[id].Add(scenarioId);
                }
            }

            List<Chara> charaList = globalData.CharaList.GetCharas();
            int charNum = charaList.Count;
            for (int charaCount = 0; charaCount < charNum; ++charaCount)
            {
                Chara chara = charaList[charaCount];
                int charaId = chara.CharaId;

                Dictionary<int, List<int>> costumeIds = new Dictionary<int, List<int>>();
                Dictionary<int, List<int>> bondIds = new Dictionary<int, List<int>>();
                Dictionary<int, List<int>> eventIds = new Dictionary<int, List<int>>();

                if (scenarioIds.ContainsKey(charaId))
                {
                    int scenarioNum2 = scenarioIds[charaId].Count;
                    for (int scenarioCount = 0; scenarioCount < scenarioNum2; ++scenarioCount)
                    {
                        ScenarioId scenarioId = scenarioIds[charaId][scenarioCount];

                        switch (scenarioId.ScnearioType)
                        {
                        case (int)ScenarioType.TOP_PAGE:
                            if (scenarioId.GetId() == 100010200)
                            {
                                // The matching top-page scenario goes into the costume bucket with
                                // key 10000, and later takes its group name from
                                // MasterCostume.Find(10000).
                                int key = 10000;
                                if (!costumeIds.ContainsKey(key))
                                {
                                    costumeIds.Add(key, new List<int>());
                                }
                                costumeIds[key].Add(scenarioId.GetId());
                            }
                            break;
                        case (int)ScenarioType.COSTUME:
                            if (!costumeIds.ContainsKey(scenarioId.CostumeId))
                            {
                                costumeIds.Add(scenarioId.CostumeId, new List<int>());
                            }
                            costumeIds[scenarioId.CostumeId].Add(scenarioId.GetId());
                            break;
                        case (int)ScenarioType.BOND:
                            // The group key is the other chara in the bond. For example, a bond
                            // scenario with CharaId 3 and TargetCharaId 5 goes into bucket 5 for
                            // chara 3 and into bucket 3 for chara 5.
                            int targetCharaId = scenarioId.CharaId;
                            if (charaId == scenarioId.CharaId)
                            {
                                targetCharaId = scenarioId.TargetCharaId;
                            }
                            if (!bondIds.ContainsKey(targetCharaId))
                            {
                                bondIds.Add(targetCharaId, new List<int>());
                            }
                            bondIds[targetCharaId].Add(scenarioId.GetId());
                            break;
                        case (int)ScenarioType.EVENT:
                            if (!eventIds.ContainsKey(scenarioId.EventId))
                            {
                                eventIds.Add(scenarioId.EventId, new List<int>());
                            }
                            eventIds[scenarioId.EventId].Add(scenarioId.GetId());
                            break;
                        }
                    }
                }

                AlbumContent charaContent = new AlbumContent(ContentType.Content, charaId, string.Empty);
                // 衣装シナリオ
                if (costumeIds.Count > 0)
                {
                    AlbumContent categoryContent = new AlbumContent(ContentType.Content, charaId, "衣装シナリオ");
                    categoryContent.SetParentDepth(charaContent, -1);

                    // Costume and bond groups appear in the dictionary's enumeration order, while
                    // event groups are sorted by id below.
                    foreach(int id in costumeIds.Keys)
                    {
                        MasterCostumeRecord masterCostume = masterData.MasterCostume.Find(id);
                        string name = string.Format("{0}", masterCostume.name);
                        AlbumContent costumeContent = new AlbumContent(ContentType.Content, charaId, name);
                        costumeContent.SetParentDepth(categoryContent, categoryContent.Depth + 1);

                        int cacheNum = costumeIds[id].Count;
                        for (int i = 0; i < cacheNum; ++i)
                        {
                            int costumeCharaId = costumeIds[id][i];
                            AddScenarioAndCGContent(ref costumeContent, costumeCharaId);
                        }
                        
                        categoryContent.AddChild(costumeContent);
                    }

                    charaContent.AddChild(categoryContent);
                }

                // キズナシナリオ
                if (bondIds.Count > 0)
                {
                    AlbumContent categoryContent = new AlbumContent(ContentType.Content, charaId, "キズナシナリオ");
                    categoryContent.SetParentDepth(charaContent, -1);

                    foreach(int id in bondIds.Keys)
                    {
                        MasterCharaRecord masterChara = masterData.MasterChara.Find(id);
                        string name = string.Format("{0}とのキズナ", masterChara.Name);
                        AlbumContent bondContent = new AlbumContent(ContentType.Content, charaId, name);
                        bondContent.SetParentDepth(categoryContent, categoryContent.Depth + 1);

                        int cacheNum = bondIds[id].Count;
                        for (int i = 0; i < cacheNum; ++i)
                        {
                            int bondCharaId = bondIds[id][i];
                            AddScenarioAndCGContent(ref bondContent, bondCharaId);
                        }

                        categoryContent.AddChild(bondContent);
                    }

                    charaContent.AddChild(categoryContent);
                }

                
                // 未参加イベントを作成
                List<MasterEvent> masterEventAll = globalData.MasterEventList.GetAll();
                // An event with no event scenario for this chara still gets an entry if three
                // things hold: the master event has a scenario, the map info lists this chara as
                // charaId1 or charaId2, and that scenario has been read. The entry is the marker
                // list {-1}, which makes the event appear. The marker is skipped when scenarios
                // are added.
                foreach (MasterEvent masterEvent in masterEventAll)
                {
                    if (masterEvent.ScenarioId != 0 && !eventIds.ContainsKey(masterEvent.EventId))
                    {
                        if (!_eventMapInfoResponses.ContainsKey(masterEvent.EventId))
                        {
                            continue;
                        }

                        if (_eventMapInfoResponses[masterEvent.EventId].charaId1 != charaId &&
                            _eventMapInfoResponses[masterEvent.EventId].charaId2 != charaId)
                        {
                            continue;
                        }

                        if (globalData.ScenarioList.IsRead(masterEvent.ScenarioId))
                        {
                            eventIds.Add(masterEvent.EventId, new List<int> { -1 });
                        }
                    }
                }

                // イベントシナリオ
                if (eventIds.Count > 0)
                {
                    AlbumContent categoryContent = new AlbumContent(ContentType.Content, charaId, "イベント");
                    categoryContent.SetParentDepth(charaContent, -1);
                    List<int> eventIdList = new List<int>(eventIds.Keys);

                    // Sorting puts the event groups in ascending event id order.
                    eventIdList.Sort();

                    foreach (int id in eventIdList)
                    {
                        if (eventIds[id].Count <= 0)
                        {
                            continue;
                        }

                        MasterEvent masterEvent = globalData.MasterEventList.GetEvent(id);
                        string name = string.Format("{0}", masterEvent.EventName);
                        AlbumContent eventContent = new AlbumContent(ContentType.Content, charaId, name);
                        eventContent.SetParentDepth(categoryContent, categoryContent.Depth + 1);

                        // The master event's own scenario is added before the chara's event
                        // scenarios. For example, a master scenario 500 with chara scenarios 501
                        // and 502 is added in the order 500, 501, 502.
                        if(masterEvent.ScenarioId != 0)
                        {
                            AddScenarioAndCGContent(ref eventContent, masterEvent.ScenarioId);
                        }

                        int cacheNum = eventIds[id].Count;
                        for (int i = 0; i < cacheNum; ++i)
                        {
                            int eventScenarioId = eventIds[id][i];
                            if (eventScenarioId != -1)
                            {
                                AddScenarioAndCGContent(ref eventContent, eventScenarioId);
                            }
                        }

                        categoryContent.AddChild(eventContent);
                    }

                    charaContent.AddChild(categoryContent);
                }

                // The categories are moved under a fresh node whose title is the chara id as text,
                // for example "7". A chara with no categories maps to null, which still satisfies
                // the lookups in CreateCategory.
                if (charaContent.Children.Count > 0)
                {
                    _contentDictionary.Add(charaId, new AlbumContent(ContentType.Content, charaId, string.Empty + charaId));

                    int categoryNum = charaContent.Children.Count;
                    for (int categoryCount = 0; categoryCount < categoryNum; ++categoryCount)
                    {
                        AlbumContent categoryContent = charaContent.Children[categoryCount];
                        _contentDictionary[charaId].AddChild(categoryContent);
                    }
                }
                else
                {
                    _contentDictionary.Add(charaId, null);
                }
            }
        }

        /// <summary>
        /// A scenario is added only when its id is non-zero and it is unlocked. Its CGs are added
        /// only once it has also been read. release_cg is a comma-separated list of CG ids, so
        /// "101,102" gives two AddCg calls. Ids already in the node's CGList are skipped, so a CG
        /// released by several scenarios in one group appears once. int.Parse throws on an entry
        /// that is not a number.
        /// </summary>
        private void AddScenarioAndCGContent(ref AlbumContent chapterContent, int scenarioId)
        {
            MasterDataManager masterData = MasterDataManager.Instance;
            GlobalData globalData = GlobalData.Instance;

            if (scenarioId != 0 && globalData.ScenarioList.IsUnlockScenario(scenarioId))
            {
                MasterScenarioRecord masterScenario = masterData.MasterScenario.Find(scenarioId);
                Scenario scenario = globalData.ScenarioList.GetScenario(scenarioId);
                chapterContent.AddScenario(masterScenario, scenario);

                if (globalData.ScenarioList.IsRead(scenarioId))
                {
                    MasterScenarioCGRecord masterScenarioCG = masterData.MasterScenarioCG.Find(scenarioId);
                    // CGが設定されている
                    if (masterScenarioCG != null && !string.IsNullOrEmpty(masterScenarioCG.release_cg))
                    {
                        string[] cgIds = masterScenarioCG.release_cg.Split(',');

                        int releaseCGNum = cgIds.Length;
                        for (int k = 0; k < releaseCGNum; ++k)
                        {
                            int cgId = int.Parse(cgIds[k]);
                            if (!chapterContent.CGList.Contains(cgId))
                            {
                                chapterContent.AddCg(cgId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the main story category under key 0, then one category per chara in CharaList
        /// order, and passes them all to the list view. A null entry is appended after the
        /// categories before scrolling starts. Add throws if a key is repeated.
        /// </summary>
        private void CreateCategory()
        {
            AlbumCategory mainStoryCategory = new AlbumCategory(0, "メインストーリー", _contentDictionary[0]);
            _categoryDictionary.Add(0, mainStoryCategory);

            List<Chara> charList = GlobalData.Instance.CharaList.GetCharas();
            int charaNum = charList.Count;
            for (int i = 0; i < charaNum; i++)
            {
                Chara chara = charList[i];
                AlbumCategory category = new AlbumCategory(chara.CharaId, chara.Name, _contentDictionary[chara.CharaId]);
                _categoryDictionary.Add(chara.CharaId, category);
            }
            foreach (AlbumCategory category in _categoryDictionary.Values)
            {
                _categoryListView.AddObject(category);
            }
            _categoryListView.AddObject(null);

            _categoryListView.StartScroll();
        }
        #endregion


        #region タブ処理
        /// <summary>
        /// Shows the category list and clears the back callback, so the back button leaves the
        /// scene again. If a category had been opened before, its contents list parameters are
        /// reset from the scenario tree. Any voice playback stops.
        /// </summary>
        public void ChangeCategorySelect()
        {
            _categoryListObject.SetActive(true);
            _contentsListObject.SetActive(false);

            SetBackButtonCallback(null);

            if(_selectCategory != null)
            {
                _contentsListView.InitContentsParam(_contentDictionary[_selectCategory.CharaId]);
            }
            StopVoice();

            _categoryListView.CallUpdateCallbackAll();
        }

        /// <summary>
        /// Shows the contents of one category and sets the back button to return to the category
        /// list. The new-scenario count comes from the category's tree, and it is 0 when the tree
        /// is null. forceUpdateMode switches to the scenario tab.
        /// </summary>
        public void ChangeContentsSelect(AlbumCategory category, bool forceUpdateMode = false)
        {
            _categoryListObject.SetActive(false);
            _contentsListObject.SetActive(true);

            SetBackButtonCallback(() =>
            {
                ChangeCategorySelect();
            });

            _selectCategory = category;
            _contentsListView.CreateContents(_selectCategory.CharaId, _contentDictionary[_selectCategory.CharaId]);

            int newNum = 0;
            if (_contentDictionary[_selectCategory.CharaId] != null)
            {
                newNum = _contentDictionary[_selectCategory.CharaId].GetNewScenarioNum();
            }
            _contentsListView.SetNewScenarioNum(newNum);

            if (forceUpdateMode)
            {
                ChangeModeScenario();
            }

            // Keeps the voice tab button visible only for chara categories. For example, opening
            // the main story (id 0) while the button is active makes both sides true, so the
            // button is hidden. The button is touched only when its state is wrong.
            if (_voiceModeButton.gameObject.activeSelf == (_selectCategory.CharaId == 0))
            {
                _voiceModeButton.gameObject.SetActive(_selectCategory.CharaId != 0);
            }

            StopVoice();

            SetFooterInfoBarText();
        }

        /// <summary>
        /// A category opened from the list always starts on the scenario tab.
        /// </summary>
        public void OnClickCategory(AlbumCategoryDetailIcon categoryDetail)
        {
            ChangeContentsSelect(categoryDetail.Category, true);

            SetFooterInfoBarText();
        }

        /// <summary>
        /// When the previous tab was voice, the list was built from the voice tree, so it is
        /// rebuilt from the scenario tree. When coming from the scenario tab, the list already
        /// holds this tree and only its parameters are reset.
        /// </summary>
        private void ChangeModeCG(bool playSE = false)
        {
            if(playSE)
            {
                AudioManager.Instance.PlaySE(1);
            }

            StopVoice();

            TabMode oldMode = _mode;
            _mode = TabMode.CG;
            _cgModeButton.SetOn();
            _scenarioModeButton.SetOff();
            _voiceModeButton.SetOff();

            if (_selectCategory != null)
            {
                if (oldMode != TabMode.Voice)
                {
                    _contentsListView.InitContentsParam(_contentDictionary[_selectCategory.CharaId]);
                }
                else
                {
                    _contentsListView.CreateContents(_selectCategory.CharaId, _contentDictionary[_selectCategory.CharaId]);
                }
                _contentsListView.SetCategoryName(_selectCategory.Name + "のCG");
            }

            _categoryListView.CallUpdateCallbackAll();
            _contentsListView.CallContentsUpdateCallbackAll();
            SetFooterInfoBarText();
        }

        /// <summary>
        /// Mirrors ChangeModeCG, including the rebuild when leaving the voice tab, but selects the
        /// scenario tab and title.
        /// </summary>
        private void ChangeModeScenario(bool playSE = false)
        {
            if (playSE)
            {
                AudioManager.Instance.PlaySE(1);
            }

            StopVoice();

            TabMode oldMode = _mode;
            _mode = TabMode.Scenario;
            _cgModeButton.SetOff();
            _scenarioModeButton.SetOn();
            _voiceModeButton.SetOff();

            if (_selectCategory != null)
            {
                if (oldMode != TabMode.Voice)
                {
                    _contentsListView.InitContentsParam(_contentDictionary[_selectCategory.CharaId]);
                }
                else
                {
                    _contentsListView.CreateContents(_selectCategory.CharaId, _contentDictionary[_selectCategory.CharaId]);
                }
                _contentsListView.SetCategoryName(_selectCategory.Name + "のシナリオ");
            }

            _categoryListView.CallUpdateCallbackAll();
            _contentsListView.CallContentsUpdateCallbackAll();
            SetFooterInfoBarText();
        }

        /// <summary>
        /// The list is rebuilt from the chara's voice tree, or from null when the chara has no
        /// released voices.
        /// </summary>
        private void ChangeModeVoice(bool playSE = false)
        {
            if (playSE)
            {
                AudioManager.Instance.PlaySE(1);
            }

            _mode = TabMode.Voice;
            _cgModeButton.SetOff();
            _scenarioModeButton.SetOff();
            _voiceModeButton.SetOn();

            if (_selectCategory != null)
            {
                _contentsListView.CreateContents(_selectCategory.CharaId, _voiceContentDirctionary.ContainsKey(_selectCategory.CharaId) ? _voiceContentDirctionary[_selectCategory.CharaId] : null);
                _contentsListView.SetCategoryName(_selectCategory.Name + "のボイス");
            }

            _categoryListView.CallUpdateCallbackAll();
            _contentsListView.CallContentsUpdateCallbackAll();
            SetFooterInfoBarText();
        }

        /// <summary>
        /// Chooses the footer hint from three things: which list is visible, whether the category
        /// is the main story (or none is selected), and the tab. On the category list or the main
        /// story in voice mode, no case matches and the previous text stays.
        /// </summary>
        public void SetFooterInfoBarText()
        {
            if (_categoryListObject.activeSelf)
            {
                if (IsScenarioMode)
                {
                    _footerInfoBar.SetInfoText("ゲーム内で一度見たシナリオを閲覧出来ます。");
                }
                else if (IsCGMode)
                {
                    _footerInfoBar.SetInfoText("ゲーム内で一度見たCGを閲覧出来ます。");
                }
            }
            else
            {
                if (_selectCategory == null || _selectCategory.CharaId == 0)
                {
                    if (IsScenarioMode)
                    {
                        _footerInfoBar.SetInfoText("ゲーム内で一度見たメインストーリーのシナリオを閲覧出来ます。");
                    }
                    else if (IsCGMode)
                    {
                        _footerInfoBar.SetInfoText("ゲーム内で一度見たメインストーリーのCGを閲覧出来ます。");
                    }
                }
                else
                {
                    if (IsScenarioMode)
                    {
                        _footerInfoBar.SetInfoText("ゲーム内で一度見た各部員のキズナシナリオやイベントシナリオを閲覧出来ます。");
                    }
                    else if (IsCGMode)
                    {
                        _footerInfoBar.SetInfoText("ゲーム内で一度見た各部員のキズナシナリオやイベントシナリオのCGを閲覧出来ます。");
                    }
                    else
                    {
                        _footerInfoBar.SetInfoText("ゲーム内で開放された部員のボイスを再生出来ます。");
                    }
                }
            }
        }
        #endregion


        #region CG関連
        /// <summary>
        /// Starts the coroutine that shows one full CG over the contents list.
        /// </summary>
        public void SetCG(int id)
        {
            StartCoroutine(SetCGCoroutine(id));
        }

        /// <summary>
        /// The image is shown at once but transparent. On a cache miss, the loading overlay shows,
        /// and the close button is disabled so the image cannot be closed mid-load. With a cache
        /// size of 1, the previous CG is unloaded first. A hit only moves the id to the newest
        /// position. The image is then sized to the sprite's pixel rect, for example 1280×720.
        /// </summary>
        private IEnumerator SetCGCoroutine(int id)
        {
            _cgImage.sprite = null;
            _cgImage.color = Color.clear;
            _cgImage.gameObject.SetActive(true);

            if (!_cgCache.Contains(id))
            {
                Loading.Instance.Show(0f);
                _cgButton.enabled = false;

                if (_cgCache.Count >= CG_CACHE_NUM)
                {
                    int oldestId = _cgCache[0];
                    _cgCache.RemoveAt(0);
                    UnloadCg(oldestId);
                }

                yield return LoadCgAssetAsync<Sprite>(id, (asset) =>
                {
                    _cgCache.Add(id);
                    _cgSprite[id] = asset;
                });

                _cgButton.enabled = true;
                Loading.Instance.Hide(0f);
            }
            else
            {
                _cgCache.Remove(id);
                _cgCache.Add(id);
            }

            _contentsListObject.SetActive(false);
            _cgImage.sprite = _cgSprite[id];
            _cgImage.color = Color.white;
            _cgTransform.sizeDelta = new Vector2(_cgSprite[id].rect.width, _cgSprite[id].rect.height);
        }

        /// <summary>
        /// Builds the bundle and asset names from the CGId fields, each zero-padded to two digits.
        /// For example, values 3, 12, 1 and 0 give "cg_03_12_01_00.unity3d" containing
        /// "cg_03_12_01_00.png". A null request ends without calling back. On error, the alert
        /// receives a fresh run of this method as its retry, and only a successful run calls back.
        /// </summary>
        private IEnumerator LoadCgAssetAsync<T>(int id, Action<T> callback) where T : UnityEngine.Object
        {
            CGId cgId = new CGId(id);
            string cgFileName = string.Format("cg_{0:D2}_{1:D2}_{2:D2}_{3:D2}", cgId.CharaId, cgId.Month, cgId.No, cgId.Diff);
            string assetBundleName = string.Format("{0}.unity3d", cgFileName);
            string assetName = string.Format("{0}.png", cgFileName);

            CgAssetBundleLoadAssetOperation request = CgAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));
            if (request == null)
            {
                yield break;
            }

            yield return StartCoroutine(request);

            if (request.IsError())
            {
                IEnumerator retryCallBack = LoadCgAssetAsync(id, callback);
                yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
                yield break;
            }

            callback(request.GetAsset<T>());
        }

        /// <summary>
        /// Uses the same name pattern as LoadCgAssetAsync to unload the bundle, then drops the
        /// cached sprite.
        /// </summary>
        private void UnloadCg(int id)
        {
            CGId cgId = new CGId(id);
            string cgFileName = string.Format("cg_{0:D2}_{1:D2}_{2:D2}_{3:D2}", cgId.CharaId, cgId.Month, cgId.No, cgId.Diff);
            string assetBundleName = string.Format("{0}.unity3d", cgFileName);

            CgAssetBundleManager.UnloadAssetBundle(assetBundleName);
            _cgSprite.Remove(id);
        }

        /// <summary>
        /// Uses the same least-recently-used scheme as SetCGCoroutine, with ten slots, and then
        /// hands the cached sprite to the callback.
        /// </summary>
        public IEnumerator LoadThumbnail(int id, Action<Sprite> callback)
        {
            if (!_thumbnailCache.Contains(id))
            {
                if (_thumbnailCache.Count >= THUMBNAIL_CACHE_NUM)
                {
                    int oldestId = _thumbnailCache[0];
                    _thumbnailCache.RemoveAt(0);
                    UnloadThumbnail(oldestId);
                }

                yield return LoadThumbnailAssetAsync<Sprite>(id, (asset) =>
                {
                    _thumbnailCache.Add(id);
                    _thumbnailSprite[id] = asset;
                });
            }
            else
            {
                _thumbnailCache.Remove(id);
                _thumbnailCache.Add(id);
            }

            callback(_thumbnailSprite[id]);
        }

        /// <summary>
        /// Identical to LoadCgAssetAsync except that names use the "thumb_" prefix.
        /// </summary>
        private IEnumerator LoadThumbnailAssetAsync<T>(int id, Action<T> callback) where T : UnityEngine.Object
        {
            CGId cgId = new CGId(id);
            string cgFileName = string.Format("thumb_{0:D2}_{1:D2}_{2:D2}_{3:D2}", cgId.CharaId, cgId.Month, cgId.No, cgId.Diff);
            string assetBundleName = string.Format("{0}.unity3d", cgFileName);
            string assetName = string.Format("{0}.png", cgFileName);

            CgAssetBundleLoadAssetOperation request = CgAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));
            if (request == null)
            {
                yield break;
            }

            yield return StartCoroutine(request);

            if (request.IsError())
            {
                IEnumerator retryCallBack = LoadThumbnailAssetAsync(id, callback);
                yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
                yield break;
            }

            callback(request.GetAsset<T>());
        }

        /// <summary>
        /// Unloads a thumbnail bundle by the same "thumb_" name pattern and drops its sprite.
        /// </summary>
        private void UnloadThumbnail(int id)
        {
            CGId cgId = new CGId(id);
            string cgFileName = string.Format("thumb_{0:D2}_{1:D2}_{2:D2}_{3:D2}", cgId.CharaId, cgId.Month, cgId.No, cgId.Diff);
            string assetBundleName = string.Format("{0}.unity3d", cgFileName);

            CgAssetBundleManager.UnloadAssetBundle(assetBundleName);
            _thumbnailSprite.Remove(id);
        }
        #endregion

        #region ボイス設定
        /// <summary>
        /// For each chara, keeps the master voice records that are released. Condition 1 always
        /// counts. Condition 2 checks the player's voice list. Condition 3 requires owning the
        /// costume in unlock_condition_param. Condition 4 also requires that costume's IsWazaUse.
        /// Any other condition value is not released. The kept voices are grouped by category, and
        /// only the five categories in the title dictionary become nodes, in that dictionary's
        /// order.
        /// </summary>
        private void SetVoice()
        {
            Dictionary<int, string> dictionary = new Dictionary<int, string>()
            {
                { (int)VoiceCategoryEnum.TopPage, "トップページボイス" },
                { (int)VoiceCategoryEnum.TopPageSp, "トップページボイス(スペシャル)" },
                { (int)VoiceCategoryEnum.TopPageCostume, "トップページボイス(衣装)" },
                { (int)VoiceCategoryEnum.EventPass, "専用パスボイス" },
                { (int)VoiceCategoryEnum.Skill, "技ボイス" },
            };

            GlobalData globalData = GlobalData.Instance;
            MasterDataManager masterData = MasterDataManager.Instance;
            List<Chara> charaList = globalData.CharaList.GetCharas();

            int charaNum = charaList.Count;
            for (int loopCharaCount = 0; loopCharaCount < charaNum; ++loopCharaCount)
            {
                int charaId = charaList[loopCharaCount].CharaId;
                List<MasterVoiceRecord> masterVoiceList = masterData.MasterVoice.Finds(charaId);
                int masterVoiceNum = masterVoiceList.Count;

                Dictionary<int, List<MasterVoiceRecord>> masterVoices = new Dictionary<int, List<MasterVoiceRecord>>();

                // リリースされたボイスを抽出
                for (int i = 0; i < masterVoiceNum; ++i)
                {
                    bool isRelease = false;
                    switch(masterVoiceList[i].unlock_condition)
                    {
                    case 1: // 解放条件に該当しない
                        isRelease = true;
                        break;
                    case 2: // チビキャラに話しかける
                        isRelease = globalData.VoiceList.IsReleaseVoice(masterVoiceList[i].voice_id);
                        break;
                    case 3: // 衣装の獲得
                        Costume costume = globalData.CostumeList.GetCostume(masterVoiceList[i].unlock_condition_param);
                        if(costume != null)
                        {
                            isRelease = true;
                        }
                        break;
                    case 4: // 技を使用する衣装の獲得
                        Costume wazaCostume = globalData.CostumeList.GetCostume(masterVoiceList[i].unlock_condition_param);
                        if (wazaCostume != null)
                        {
                            isRelease = wazaCostume.IsWazaUse();
                        }
                        break;
                    }

                    if(!isRelease)
                    {
                        continue;
                    }
                    
                    if (!masterVoices.ContainsKey(masterVoiceList[i].category))
                    {
                        masterVoices.Add(masterVoiceList[i].category, new List<MasterVoiceRecord>());
                    }
                    masterVoices[masterVoiceList[i].category].Add(masterVoiceList[i]);
                }

                if(masterVoices.ContainsKey((int)VoiceCategoryEnum.EventPass))
                {
                    // Puts this chara's own pass voices first, then sorts by voice_id. For
                    // example, for chara 4, a record (chara 4, voice 30) comes before (chara 9,
                    // voice 10). Records that are both from other charas compare by voice_id only.
                    masterVoices[(int)VoiceCategoryEnum.EventPass].Sort((MasterVoiceRecord a, MasterVoiceRecord b)=>
                    {
                        if(a.chara_id != b.chara_id)
                        {
                            if(a.chara_id == charaId)
                            {
                                return -1;
                            }
                            if(b.chara_id == charaId)
                            {
                                return 1;
                            }
                        }
                        return a.voice_id - b.voice_id;
                    });
                }

                // A chara with no released voices gets no entry, so the voice tab gets a null tree
                // for that chara.
                if (masterVoices.Count > 0)
                {
                    _voiceContentDirctionary.Add(charaId, new AlbumContent(ContentType.Content, charaId, string.Empty));

                    foreach(int key in dictionary.Keys)
                    {
                        if(masterVoices.ContainsKey(key))
                        {
                            AlbumContent voiceContent = new AlbumContent(ContentType.Content, charaId, dictionary[key]);
                            voiceContent.SetParentDepth(_voiceContentDirctionary[charaId], -1);

                            foreach(MasterVoiceRecord record in masterVoices[key])
                            {
                                voiceContent.AddVoice(record.voice_id);
                            }
                            _voiceContentDirctionary[charaId].AddChild(voiceContent);
                        }
                    }
                }
            }
            // The voice playing indicator starts hidden and is shown only while PlayVoiceCoroutine
            // is playing.
            _voicePlayObject.SetActive(false);
        }

        /// <summary>
        /// A new voice is ignored while another one is still playing. StopVoice clears the way for
        /// the next one.
        /// </summary>
        public void PlayVoice(int voiceId)
        {
            if(_voicePlayCoroutine != null)
            {
                return;
            }

            _voicePlayCoroutine = StartCoroutine(PlayVoiceCoroutine(voiceId));
        }

        /// <summary>
        /// Called on every category change and on the scenario and CG tabs, so no voice keeps
        /// playing after leaving it.
        /// </summary>
        public void StopVoice()
        {
            if(_voicePlayCoroutine != null)
            {
                StopCoroutine(_voicePlayCoroutine);
                _voicePlayCoroutine = null;
            }
            
            AudioManager.Instance.StopAllVOICE();
        }

        /// <summary>
        /// First prunes the voice audio when too many sounds are loaded, then loads and plays the
        /// voice. The LoadVOICE callback hides the indicator and clears playingVoice. When
        /// next_voice_id is set, the coroutine waits for that flag and then plays the follow-up
        /// line the same way. Without a master record, it skips straight to clearing
        /// _voicePlayCoroutine.
        /// </summary>
        private IEnumerator PlayVoiceCoroutine(int voiceId)
        {
            // 呼び出された時点で、ボイスが再生されていた場合は止める
            AudioManager.Instance.StopAllVOICE();

            // メモリ内の音源が最大を超えていた場合、該当カテゴリの音源を破棄する
            int loadedNum = CriAudioAssetManager.Instance.GetLoadedNum();
            if (loadedNum >= SOUND_LOAD_NUM)
            {
                CriAudioAssetManager.Instance.DestoryAudioFromType(Amazing.Audio.AudioTypeEnum.VOICE);
            }

            MasterVoiceRecord masterVoice = MasterDataManager.Instance.MasterVoice.Find(voiceId);
            if (masterVoice != null)
            {
                bool playingVoice = true;
                yield return StartCoroutine(CriAudioAssetManager.Instance.LoadVOICE(voiceId, true, () =>
                {
                    _voicePlayObject.SetActive(false);
                    playingVoice = false;
                }));

                _voicePlayObject.SetActive(true);
                // 追加のセリフ
                if (masterVoice.next_voice_id != 0)
                {
                    // 前のボイスが終わるまで待つ
                    while (playingVoice)
                    {
                        yield return 0;
                    }
                    _voicePlayObject.SetActive(true);
                    playingVoice = true;

                    yield return StartCoroutine(CriAudioAssetManager.Instance.LoadVOICE(masterVoice.next_voice_id, true, () =>
                    {
                        _voicePlayObject.SetActive(false);
                        playingVoice = false;
                    }));
                }
            }
            _voicePlayCoroutine = null;
        }
        #endregion
    
        /// <summary>
        /// The first call for a chara stores a null placeholder, starts the load and returns null.
        /// The placeholder keeps later calls from starting the load again. Those calls return the
        /// stored value, which stays null until the load callback fills it, so callers must ask
        /// again to get the sprite.
        /// </summary>
        public Sprite LoadCharaIcon(int charaId)
        {
            if (!_charaIconSprite.ContainsKey(charaId))
            {
                _charaIconSprite.Add(charaId, null);
                GameAssetManager.Instance.LoadCharaIconImage(charaId, (sprite) =>
                {
                    _charaIconSprite[charaId] = sprite;
                });
                return null;
            }
            return _charaIconSprite[charaId];
        }
    
    }
}
