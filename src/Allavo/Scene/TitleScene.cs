/*
 * Runs the title screen. Start hides the version and ID labels, refreshes the domain if the
 * previous scene asked for it, and puts the screen into download mode. It then loads the title
 * audio, plays a voice that starts the BGM, and brings back the buttons. While _isDownloading is
 * set, Update turns PreDownloadManager progress, plus one unit for a pending AdvDataLoad, into the
 * slider and label. START runs a coroutine chain: policy consent on first runs, an app-state call,
 * IAP setup, a movie download, the opening movie, the main download, registration, and finally a
 * resume pop-up or the Clubroom scene.
 */
using Amazing;
using Allavo.Infrastructure.WebAPI.Appli;
using Allavo.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.View.Common;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.View.Gadget;
using Allavo.View.Title;
using Allavo.View.Adv;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;

namespace Allavo.Scene
{
    public class TitleScene : SceneBase
    {
        [SerializeField] private GameObject _startButtonObject;                 // STARTボタン
        [SerializeField] private GameObject _titleMenuButtonObject;             // TitleMenuボタン
        [SerializeField] private TitleMenuView _titleMenuPanel;                 // タイトルメニュー

        [SerializeField] private Slider _preDownloadProgress;                   // ダウンロード進捗バー
        [SerializeField] private Text _applicationVersionText;                       // バージョン表示
        [SerializeField] private Text _userIdText;                              // ユーザーID表示
        [SerializeField] private Text _preDownloadText;                         // ダウンロード用テキスト

        [SerializeField] private PopUpWindow _popUpWindow;                      //ポップアップウィンドウ
        [SerializeField] private TitleUserPolicyView _titleUserPolicyView;


        [SerializeField] private OpeningView _openingView;                      // オープニング再生View
        [SerializeField] private DownloadScreen _downloadScreen;                // ダウンロード画面

        /// <summary>
        /// Created only in CallbackMovieEnd when no "UserId" is stored. While it is non-null, it
        /// adds one unit to the progress total and keeps GetTotalState at FILE_DOWNLOADING until
        /// its IsLoadEnd is true.
        /// </summary>
        private AdvDataLoad _advDataLoad;
        /// <summary>
        /// Update and DownloadingFile rewrite the progress label only when the current count
        /// differs from this value.
        /// </summary>
        private int _prevNow;

        /// <summary>
        /// Frame counter for the dotted "initializing" text in Update. StartDownload resets it, and
        /// it wraps to zero at 40.
        /// </summary>
        private int _initCount = 0;
        /// <summary>
        /// Gates the progress display in Update. StartDownload sets it and EndDownload clears it.
        /// </summary>
        private bool _isDownloading = false;
        /// <summary>
        /// 初期化.
        /// </summary>
        IEnumerator Start()
        {
            // Both labels stay hidden until their values are ready: the version after Initialize,
            // the ID after the audio loads.
            _applicationVersionText.gameObject.SetActive(false);
            _userIdText.gameObject.SetActive(false);

            // The argument is read and removed in one call, so a requested domain refresh runs
            // once. A missing argument yields 0, which skips the refresh.
            int updateDomain = AllavoSceneManager.Instance.GetSceneArgAndDelete<int>(SceneArg.Title_UpdateDomain, 0);
            if (updateDomain == 1)
            {
                yield return StartCoroutine(BootLoader.Instance.DomainGetAPICoroutine(true));
            }

            _titleMenuPanel.Initialize(this);

            // Hides START and the menu button and turns on the progress display in Update, until
            // EndDownload runs near the end of this coroutine.
            StartDownload();
 
            yield return Initialize();

            _applicationVersionText.gameObject.SetActive(true);
            _applicationVersionText.SetText("Version {0}", ApplicationConfig.GetApplicationVersion());

            _popUpWindow.Initialize();
            _popUpWindow.SetButtonOne(false);

            // The BGM and the title-call voice sheet are loaded before any voice plays, so
            // PlayTitleCall and the first-run voice have their clips ready.
            yield return SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(1);
            yield return SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadVOICEFromSheetNames(new string[] { "TitleCall" });
            AudioManager.Instance.StopAllBGM();

            _userIdText.gameObject.SetActive(true);
            // A stored "ViewId" marks a returning player: the ID is shown and PlayTitleCall picks
            // a random character voice. Otherwise the label stays hidden and voice 1 plays. Both
            // paths hand CallbackTitle to the audio manager, and it starts the title BGM.
            if (PlayerPrefs.HasKey("ViewId"))
            {
                int prevViewId = PlayerPrefs.GetInt("ViewId");
                _userIdText.SetText("ID:{0}", prevViewId);

                PlayTitleCall();
            }
            else
            {
                _userIdText.gameObject.SetActive(false);
                AudioManager.Instance.PlayVOICE(1, "000000", this, CallbackTitle);
            }

            // The buttons return only after the audio is set up, so a tap cannot start the START
            // chain earlier.
            EndDownload();


            _titleUserPolicyView.Initialize();

            // ローディング画面を閉じる
            SingletonMonoBehaviour<Allavo.View.Common.Loading>.Instance.Hide(0.5f);
        }

        private void Update()
        {
            // While the opening movie plays, the title progress UI is left untouched.
            if (_openingView.IsPlaying)
            {
                return;
            }
            if (this._isDownloading == true)
            {
                var downloader = SingletonMonoBehaviour<PreDownloadManager>.Instance;

                // GetTotalState merges the file downloader with the ADV load, so the label does
                // not switch to the COMPLETE animation while the ADV data is still loading.
                switch (this.GetTotalState(downloader))
                {
                    case PreDownloadManager.State.FILE_DOWNLOADING:
                        int max = downloader.GetMax();
                        int now = downloader.GetNow();
                        // The ADV load counts as one extra item. For example, a downloader at 5 of
                        // 10 with the load pending shows 5/11, and the count reaches 11/11 only
                        // after IsLoadEnd.
                        if (_advDataLoad != null)
                        {
                            max++;
                            if (_advDataLoad.IsLoadEnd)
                            {
                                now++;
                            }
                        }

                        // The slider is shown once items remain; this branch never hides it when
                        // now reaches max.
                        if (now < max)
                        {
                            if (!_preDownloadProgress.gameObject.activeSelf == true)
                            {
                                _preDownloadProgress.gameObject.SetActive(true);
                            }

                        }

                        // Both operands are cast to float so the ratio is fractional: 5/11 gives
                        // about 0.45 instead of integer 0.
                        float l = (float)now / (float)max;
                        _preDownloadProgress.value = l;

                        if (now != this._prevNow)
                        {
                            _preDownloadText.alignment = TextAnchor.MiddleCenter;
                            _preDownloadText.text = string.Format("ダウンロード中... {0}/{1}", now, max);
                        }

                        break;
                    case PreDownloadManager.State.COMPLETE:
                        _preDownloadText.alignment = TextAnchor.MiddleLeft;

                        // Counts frames to animate the text. Frames 1, 10, 20 and 30 show zero to
                        // three dots. At 40 the counter resets, so the next frame shows no dots
                        // again.
                        _initCount++;
                        if (_initCount == 1)
                        {
                            _preDownloadText.text = "初期化中";
                        }
                        else if (_initCount == 10)
                        {
                            _preDownloadText.text = "初期化中.";
                        }
                        else if (_initCount == 20)
                        {
                            _preDownloadText.text = "初期化中..";
                        }
                        else if (_initCount == 30)
                        {
                            _preDownloadText.text = "初期化中...";
                        }
                        else if (_initCount >= 40)
                        {
                            _initCount = 0;
                        }

                        break;
                }

            }
        }

        /// <summary>
        /// シーン終了時の処理.
        /// </summary>
        public override void OnSceneEnd()
        {
            base.OnSceneEnd();

            // When the title menu has cleared the cache, the BGM fade and stop are skipped;
            // otherwise BGM 1 fades out and stops as the scene ends.
            if (!_titleMenuPanel.IsCacheClear)
            {
                AudioManager.Instance.SetFadeOutBGM(1, 3000);
                AudioManager.Instance.StopBGM(1);
            }
        }
        #region Event Handler.

        /// <summary>
        /// STARTボタンをタッチしたときの処理.
        /// </summary>
        public void OnClickStartButton()
        {
            AudioManager.Instance.PlaySE(1);
            // Starts the full consent, download and scene-change chain as a coroutine on this
            // scene.
            StartCoroutine(TitleToClubroomCoroutine());
        }

        /// <summary>
        /// タイトルメニューボタンを押した時の処理.
        /// </summary>
        public void OnClickTitleMenuButton()
        {
            AudioManager.Instance.PlaySE(1);
            _titleMenuPanel.gameObject.SetActive(true);
        }
        #endregion


        #region Private Method.

        /// <summary>
        /// 総数総合した結果がこれ差そう.
        /// </summary>
        /// <param name="downlaodManager"></param>
        private PreDownloadManager.State GetTotalState(PreDownloadManager downlaodManager)
        {
            // With no ADV load, the downloader's state passes through unchanged. With one, a
            // COMPLETE downloader is reported as FILE_DOWNLOADING until IsLoadEnd is true. For
            // example, downloader COMPLETE with the ADV load pending yields FILE_DOWNLOADING.
            if (_advDataLoad != null)
            {
                if (downlaodManager.ExecuteState == PreDownloadManager.State.COMPLETE)
                {
                    if (_advDataLoad.IsLoadEnd)
                    {
                        return PreDownloadManager.State.COMPLETE;
                    }
                    else
                    {
                        return PreDownloadManager.State.FILE_DOWNLOADING;
                    }
                }
            }
            return downlaodManager.ExecuteState;
        }

        private IEnumerator TitleToClubroomCoroutine()
        {
            // With no stored "UserId", the policy view opens and is polled each frame until its
            // button is clicked. Declining ends the chain and leaves the title screen as it is.
            if (!PlayerPrefs.HasKey("UserId"))
            {
                _titleUserPolicyView.gameObject.SetActive(true);
                _titleUserPolicyView.OpenWebViewWindow();
                while (!_titleUserPolicyView.IsClickUserPolicyButton())
                {
                    yield return null;
                }
                _titleUserPolicyView.gameObject.SetActive(false);

                if (!_titleUserPolicyView.IsAgreeUserPolicy())
                {
                    yield break;
                }
            }
            // The app-state request is awaited by polling IsCompleted; this chain does not use its
            // response.
            yield return StartCoroutine(AppliStateAPICoroutine());

            // A stored purchase receipt makes the chain wait for IAP initialization before any
            // download starts.
            if (PlayerPrefs.HasKey("PURCHASE_RECEIPT"))
            {
                yield return StartCoroutine(UnityIAPCoroutine());
            }

            _downloadScreen.StartDownload();
            // The movie download runs on its own; DownloadingMovieFile polls the shared
            // PreDownloadManager until COMPLETE before the chain goes on.
            StartCoroutine(BootLoader.Instance.MovieDonwloadCoroutine());

            yield return DownloadingMovieFile();


            // First-run users see the opening movie. The BGM stops first, and EndAction hides the
            // view and continues in CallbackMovieEnd. Returning users go straight to
            // CallbackMovieEnd.
            if (!PlayerPrefs.HasKey("UserId"))
            {
                AudioManager.Instance.SetFadeOutBGM(1, 1000);
                AudioManager.Instance.StopBGM(1);
                _openingView.EndAction = () =>
                {
                    _openingView.SetActive(false);
                    StartCoroutine(CallbackMovieEnd());
                };

                _openingView.Initialize();
                _openingView.PlayOpeningMovie(string.Empty);
            }
            else
            {
                StartCoroutine(CallbackMovieEnd());
            }
        }

        private IEnumerator CallbackMovieEnd()
        {
            if (!PlayerPrefs.HasKey("UserId"))
            {
                // For first-run users, the opening ADV data loads in parallel with the main
                // download. Assigning _advDataLoad makes GetTotalState and the counts include it.
                _advDataLoad = new AdvDataLoad(this);
                StartCoroutine(_advDataLoad.StartDataLoad(Define.OPENING_ADV_ID));
            }

            // DownloadingFile polls until both this download and any ADV load report COMPLETE.
            StartCoroutine(BootLoader.Instance.DownloadCoroutine());

            yield return DownloadingFile();

            // DownloadingMovieFile leaves the text empty, so it is non-empty here only if
            // DownloadingFile showed progress. Only then are the completion text and
            // MasterDataManager.Cleanup applied.
            if (_downloadScreen.GetProgressText() != string.Empty)
            {
                _downloadScreen.SetProgressText("ダウンロード完了");

                Singleton<MasterDataManager>.Instance.Cleanup();
            }

            // Registration is awaited before UserTutorial is read below.
            yield return StartCoroutine(BootLoader.Instance.UserRegister());

            bool isPopUp = false;
            // At tutorial progress 99, stored keys for an interrupted match, practice match or
            // scenario each set up a resume pop-up. At any other value, only an interrupted
            // match's ids are restored, and no pop-up appears.
            if (GlobalData.Instance.UserTutorial.Progress == 99)
            {
                // Story, team and result ids are set before the choice. Declining clears both
                // match keys and sets the result id to -1. Accepting passes the stored strategy to
                // SoccerLoad2 as a scene argument.
                if (PlayerPrefs.HasKey("GAME_SOCCER_RESULT_ID"))
                {
                    _popUpWindow.SetWindowText("試合中です。\n試合に戻りますか？");
                    
                    _popUpWindow.SetFalseOnClickCallback(() =>
                    {
                        PlayerPrefs.DeleteKey("GAME_SOCCER_RESULT_ID");
                        PlayerPrefs.DeleteKey("GAME_SOCCER_STRATEGY");
                        GlobalData.Instance.StoryUser.UpdateNowSoccerResultId(-1);
                        AllavoSceneManager.Instance.LoadScene("Clubroom");
                    });

                    GlobalData.Instance.StoryUser.UpdateNowStoryId(0);
                    GlobalData.Instance.StoryUser.UpdateSelectTeamId(1);
                    GlobalData.Instance.StoryUser.UpdateNowSoccerResultId(PlayerPrefs.GetInt("GAME_SOCCER_RESULT_ID"));
                    _popUpWindow.SetTrueOnClickCallback(() =>
                    {
                        int strategy = PlayerPrefs.GetInt("GAME_SOCCER_STRATEGY");
                        AllavoSceneManager.Instance.AddSceneArg(SceneArg.SoccerLoad_Strategy, strategy);
                        AllavoSceneManager.Instance.LoadScene("SoccerLoad2");
                    });

                    isPopUp = true;
                }
                // The checks are independent. When several keys exist, each later block overwrites
                // the text and callbacks, so scenario beats practice and practice beats match.
                if (PlayerPrefs.HasKey("MINI_GAME_SOCCER_RESULT_ID"))
                {
                    _popUpWindow.SetWindowText("練習試合中です。\n試合に戻りますか？");
                    
                    _popUpWindow.SetFalseOnClickCallback(() =>
                    {
                        PlayerPrefs.DeleteKey("MINI_GAME_SOCCER_RESULT_ID");
                        AllavoSceneManager.Instance.LoadScene("Clubroom");
                    });

                    _popUpWindow.SetTrueOnClickCallback(() =>
                    {
                        AllavoSceneManager.Instance.LoadScene("SoccerGame");
                    });

                    isPopUp = true;
                }
                if (PlayerPrefs.HasKey("READING_SCENARIO_ID"))
                {
                    _popUpWindow.SetWindowText("シナリオ再生中です。\nシナリオに戻りますか？");
                    _popUpWindow.SetFalseOnClickCallback(() =>
                    {
                        PlayerPrefs.DeleteKey("READING_SCENARIO_ID");
                        AllavoSceneManager.Instance.LoadScene("Clubroom");
                    });

                    // The scenario id and return scene are written to GlobalData before the
                    // pop-up, so the Adv scene finds them after Accept.
                    int advId = PlayerPrefs.GetInt("READING_SCENARIO_ID");
                    GlobalData.Instance.Adv.SetAdvId(advId);
                    GlobalData.Instance.Adv.SetNextSceneName("Clubroom");
                    _popUpWindow.SetTrueOnClickCallback(() =>
                    {
                        AllavoSceneManager.Instance.LoadScene("Adv");
                    });

                    isPopUp = true;
                }
            }
            else
            {
                if (PlayerPrefs.HasKey("GAME_SOCCER_RESULT_ID"))
                {
                    GlobalData.Instance.StoryUser.UpdateNowStoryId(Define.OPENING_STORY_ID);
                    GlobalData.Instance.StoryUser.UpdateSelectTeamId(1);
                    GlobalData.Instance.StoryUser.UpdateNowSoccerResultId(PlayerPrefs.GetInt("GAME_SOCCER_RESULT_ID"));
                }
            }

            // With a pop-up, the scene change waits for the user's choice inside its callbacks;
            // otherwise Clubroom loads at once.
            if (isPopUp)
            {
                _popUpWindow.SetCloseButtonText("OK");
                _popUpWindow.UpdatePopUp(true);
            }
            else
            {
                AllavoSceneManager.Instance.LoadScene("Clubroom");
            }
        }

        private void PlayTitleCall()
        {
            List<int> possessionCharaList = new List<int>();
            // The stored list is comma-separated ints, e.g. "2,5" gives [2,5]; without it, ids 1
            // and 4 are used. Id 18 is always appended, so with "2,5" Random.Range(0, 3) picks 2,
            // 5 or 18 with equal chance.
            if (PlayerPrefs.HasKey("POSSESSION_CHARA_LIST"))
            {
                string possessionChara = PlayerPrefs.GetString("POSSESSION_CHARA_LIST");
                string[] possessionCharaArray = possessionChara.Split(',');
                for (int i = 0; i < possessionCharaArray.Length; ++i)
                {
                    int charaId = int.Parse(possessionCharaArray[i]);
                    possessionCharaList.Add(charaId);
                }
            }
            else
            {
                possessionCharaList.Add(1);//魁人
                possessionCharaList.Add(4);//暁良
            }
            possessionCharaList.Add(18);//神蔵先輩

            int count = possessionCharaList.Count;
            int selectIndex = Random.Range(0, count);
            int selectCharaId = possessionCharaList[selectIndex];

            AudioManager.Instance.PlayVOICE(selectCharaId, "000000", this, CallbackTitle);
        }

        private void CallbackTitle()
        {
            // Runs as the voice callback from Start and PlayTitleCall, starting title BGM 1.
            AudioManager.Instance.PlayBGM(1);
        }
        #endregion

        #region Downloading.

        /// <summary>
        /// ダウンロードを開始.
        /// </summary>
        public void StartDownload()
        {
            // Resets the dot counter so the animation starts at its first frame. The label starts
            // empty and the bar hidden until Update fills them.
            _initCount = 0;
            this._isDownloading = true;
            _startButtonObject.SetActive(false);
            _titleMenuButtonObject.SetActive(false);

            _preDownloadText.gameObject.SetActive(true);
            _preDownloadText.text = string.Empty;
            _preDownloadProgress.gameObject.SetActive(false);
        }

        /// <summary>
        /// ダウンロード処理完了.
        /// </summary>
        public void EndDownload()
        {
            // Reverses StartDownload: Update stops drawing progress, and START and the menu button
            // come back.
            this._isDownloading = false;
           _startButtonObject.SetActive(true);
           _titleMenuButtonObject.SetActive(true);

           _preDownloadText.gameObject.SetActive(false);
           _preDownloadProgress.gameObject.SetActive(false);
        }
        #endregion


        #region WebAPI

        private IEnumerator AppliStateAPICoroutine()
        {
            AppliStateAPIRequest requestParam = new AppliStateAPIRequest();

            AppliStateAPI api = new AppliStateAPI();
            api.Request(requestParam, (AppliStateAPIResponse response) =>
            {

            });

            // Polled each frame until the request reports completion, whatever its callback does.
            while(!api.IsCompleted)
            {
                yield return null;
            }
        }

        private IEnumerator UnityIAPCoroutine()
        {
            // Skipped when IAP is already initialized. Otherwise the Initialize coroutine is
            // awaited, and IsInitialized is then polled until true.
            if(!SingletonMonoBehaviour<UnityIAPManager>.Instance.IsInitialized)
            {
                yield return SingletonMonoBehaviour<UnityIAPManager>.Instance.Initialize();

                while(!SingletonMonoBehaviour<UnityIAPManager>.Instance.IsInitialized)
                {
                    yield return null;
                }
            }
        }

        #endregion


        #region Download File

        /// <summary>
        /// Downloading.
        /// </summary>
        /// <returns></returns>
        protected IEnumerator DownloadingMovieFile()
        {
            // During the file-list phase the bar is hidden. During the file phase, the bar and
            // percentage follow RequestProgress, e.g. 0.42 shows "42%".
            while (SingletonMonoBehaviour<PreDownloadManager>.Instance.ExecuteState != PreDownloadManager.State.COMPLETE)
            {
                switch (SingletonMonoBehaviour<PreDownloadManager>.Instance.ExecuteState)
                {
                    case PreDownloadManager.State.FILELIST_DOWNLOADING:
                        _downloadScreen.SetProgressActive(false);
                        break;

                    case PreDownloadManager.State.FILE_DOWNLOADING:
                        _downloadScreen.SetProgress(NetworkManager.Instance.RequestProgress, 0f, 1f);
                        _downloadScreen.SetProgressText(string.Format("ダウンロード中... {0:F0}%", NetworkManager.Instance.RequestProgress * 100f));
                        break;
                }
                yield return 0;
            }

            // Leaves the text empty, which CallbackMovieEnd later checks.
            _downloadScreen.SetProgressActive(false);
            _downloadScreen.SetProgressText(string.Empty);
        }

        public IEnumerator DownloadingFile()
        {
            Allavo.Core.PreDownloadManager downlaodManager = SingletonMonoBehaviour<PreDownloadManager>.Instance;
            // Uses the same counting as Update but draws on the download screen, e.g. 3 of 8 files
            // plus a pending ADV load shows 3/9. The state is recomputed after drawing, so the
            // loop ends on the first frame GetTotalState reports COMPLETE.
            PreDownloadManager.State state = GetTotalState(downlaodManager);
            while (state != PreDownloadManager.State.COMPLETE)
            {
                int max = downlaodManager.GetMax();
                int now = downlaodManager.GetNow();
                if(_advDataLoad != null)
                {
                    max++;
                    if (_advDataLoad.IsLoadEnd)
                    {
                        now++;
                    }
                }

                _downloadScreen.SetProgress(now, 0f, max);

                if (now != _prevNow)
                {
                    _downloadScreen.SetProgressText(string.Format("ダウンロード中... {0}/{1}", now, max));
                }

                state = GetTotalState(downlaodManager);

                yield return 0;
            }
        }

        #endregion

        /// <summary>
        /// WEBデータ移行コールバック.
        /// </summary>
        public void ExecuteMigrationCallback()
        {
            // Refreshes the ID label from the stored "ViewId" with the same check as Start, hiding
            // it when none is stored, without playing a voice.
            _userIdText.gameObject.SetActive(true);
            if (PlayerPrefs.HasKey("ViewId"))
            {
                int prevViewId = PlayerPrefs.GetInt("ViewId");
                _userIdText.SetText("ID:{0}", prevViewId);
            }
            else
            {
                _userIdText.gameObject.SetActive(false);
            }
        }
    } // class TitleScene
}
