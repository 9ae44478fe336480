/*
 * Runs the post-match result screen, which shows a comment panel, a user panel and a character
 * panel, in that order. Start waits for the shared match-end data, requesting it if it has not
 * been fetched, and for the result BGM. It then initializes the views, and WaitReady plays the
 * result cut-in, after which CallbackResultCutIn opens the comment panel. Button handlers advance
 * _resultType through TransitionResult after a frame delay, and Update drives per-frame display
 * for the current panel. Leaving goes through the character view's close callback into
 * EscapeResult. When tutorial progress is 25, a coroutine steps through master-data messages,
 * waiting for taps and for state flags set by the result buttons.
 */
namespace Allavo.Scene
{

    using Allavo.Core;
    using Allavo.Domain.Core;
    using Allavo.Domain.Soccer;
    using Allavo.Domain.Story;
    using Allavo.Domain.Tutorial;
    using Allavo.View.Common;
    using Allavo.View.Gadget;
    using Allavo.View.Soccer;
    using Allavo.View.Tutorial;
    using System;
    using System.Collections;
    using UnityEngine;
    using Allavo.Domain.Scenario;
    using Allavo.Data.Master;
    using Allavo.Infrastructure.WebAPI.User;
    using Allavo.Infrastructure.WebAPI.Tutorial;
    using UnityEngine.Events;
    using Amazing.Audio;

    public class SoccerResultScene : SceneBase
    {
        [SerializeField]
        private Camera _mainCamera;
        [SerializeField]
        private FooterInfoBar _footerInfoBar;
        [SerializeField]
        private ResultCutInView _resultCutinView;
        [SerializeField]
        private SoccerResultCommentView _commentResultView;
        [SerializeField]
        private SoccerResultUserView _userResultView;
        [SerializeField]
        private SoccerResultCharacterView _characterResultView;

        [SerializeField]
        private PopUpWindow _practiceGuidWindow;

        // 結果表示
        [SerializeField]
        private RectTransform _commentResult;
        [SerializeField]
        private RectTransform _userResult;
        [SerializeField]
        private RectTransform _charaResult;

        /// <summary>
        /// Number of frames TransitionResult waits before the user panel starts; 120 means 120
        /// rendered frames, not seconds.
        /// </summary>
        [SerializeField]
        private int _userResultStartTime = 120;
        [SerializeField]
        private int _charaResultStartTime = 120;

        [SerializeField]
        private Animator _soccerResultAnim;

        /// <summary>
        /// Match-end data copied from the GlobalSoccerEnd singleton in Start; it is null until that
        /// request has completed.
        /// </summary>
        private SoccerEnd _soccerResultData;
        /// <summary>
        /// Which panel is current; Update, OnChangeUserResult and OnChangeCharacterResult all
        /// branch on it, so it only ever moves forward COMMENT, USER, CHARACTER.
        /// </summary>
        private ResultType _resultType;

        /// <summary>
        /// Set by WaitReady once both the leader cut-in and the character view are ready; Update
        /// does nothing before that.
        /// </summary>
        private bool _isReady;

        // チュートリアル用
        [SerializeField]
        private Transform _tutorialTargetCommentButton;
        [SerializeField]
        private Transform _tutorialTargetPassPointButton;
        [SerializeField]
        private Transform _tutorialTargetParamUpdateButton;
        /// <summary>
        /// Set once by InitializetTutorial and read by IsTutorial; every tutorial helper checks it
        /// because _tutorialCharaView is only assigned on that path.
        /// </summary>
        private bool _tutorialInitialized = false;
        /// <summary>
        /// Cleared for the whole frame delay of TransitionResult so repeated button presses cannot
        /// start overlapping transitions.
        /// </summary>
        private bool _isNextEnable = true;
        /// <summary>
        /// Tutorial checkpoint that WaiteUpdateState polls; it starts at START,
        /// UpdateTutorialStatePARAM moves it to PARAM and OnChangeCharacterResult moves it to END.
        /// </summary>
        private ResultTutorialState _tutorialState = ResultTutorialState.START;
        /// <summary>
        /// Index passed to the master message lookup; GetNextMessage post-increments it, so the
        /// first message read is index 1, the next 2, and so on.
        /// </summary>
        private int _tutorialProgressMessageIndex = 1;
        private int _progress = 1;
        private TutorialCharaView _tutorialCharaView;
        /// <summary>
        /// Set by EndWaitTouch and consumed by WaitTouchCoroutine, which clears it again so each
        /// tap releases exactly one wait.
        /// </summary>
        private bool _isTouch;
        /// <summary>
        /// Icon position computed from the comment button and reused by the user and character
        /// support icons; it stays the zero vector until ShowSupportIconCommentButton has run.
        /// </summary>
        private Vector3 _supportIconPos;
        private enum ResultTutorialState
        {
            START = 1, // 開始基準点
            PARAM = 2, // 総合力変化チュートリアル
            END = 3, // ステータス遷移チュートリアル終了基準点
        }

        /// <summary>
        /// Unity runs this as a coroutine, so each yield spreads initialization over frames while
        /// the loading overlay stays up until WaitReady hides it.
        /// </summary>
        private IEnumerator Start()
        {
            Loading.Instance.Show();
            _footerInfoBar.Initialize(AllavoSceneManager.Instance.GetSceneName());
            _soccerResultAnim.Stop();
            yield return base.Initialize();

            // The three result roots are switched on for initialization and switched off again in
            // WaitReady before the animator is restarted.
            _commentResult.gameObject.SetActive(true);
            _userResult.gameObject.SetActive(true);
            _charaResult.gameObject.SetActive(true);

            // Must run before the IsTutorial check below, because IsTutorial only reads the flag
            // this call sets.
            InitializetTutorial();

            // Outside the tutorial the stored match keys are cleared here; inside it they are kept
            // until EndTutorialSoccer's response clears them.
            if (IsTutorial() == false)
            {
                PlayerPrefs.DeleteKey("GAME_SOCCER_RESULT_ID");
                PlayerPrefs.DeleteKey("GAME_SOCCER_STRATEGY");
            }

            GlobalSoccerEnd globalResultData = Amazing.Singleton<GlobalSoccerEnd>.CreateInstance();
            // The request is sent only if no earlier request has finished, and the loop below
            // polls the same flag each frame, so the scene stays on the loading overlay until the
            // response arrives.
            if (!globalResultData.IsEndAPI)
            {
                globalResultData.RequestSoccerEndAPI(1);
            }

            yield return CriAudioAssetManager.Instance.LoadBGM(AudioCue.RESULT_LOOP);
            while (globalResultData.IsEndAPI == false)
            {
                yield return null;
            }

            // プラクティスガイドはボタン一つのみ。OKボタンを押した際は指定ウィンドウを閉じるだけの動作
            _practiceGuidWindow.Initialize();
            _practiceGuidWindow.SetButtonOne(true);
            _practiceGuidWindow.SetCloseOnClickCallback(() =>
            {
                _practiceGuidWindow.UpdatePopUp(false);
            });

            // Read only after IsEndAPI is true, so the views below always receive completed match
            // data.
            _soccerResultData = globalResultData.SoccerResultData;

            // コメントサムネイルの設定があるため、Awakeで初期化できない、ここで初期化処理を行う
            yield return _commentResultView.Initialize();
            _userResultView.Initialize();
            _characterResultView.Initialize();
            // The cut-in gets the win flag and both scores; for example, a 2 to 1 match passes
            // true, 2, 1.
            _resultCutinView.Initialize(_soccerResultData.isWin(), _soccerResultData.UserScore, _soccerResultData.TargetScore);

            SetInfomationScore(_soccerResultData.UserScore, _soccerResultData.TargetScore);

            // Started rather than yielded, so Start finishes here and WaitReady keeps polling
            // readiness on its own.
            StartCoroutine(WaitReady());
        }

        private void Update()
        {

            if (_isReady == false)
            {
                return;
            }

            // No panel updates run until the result cut-in reports it has ended, even after
            // _isReady is set.
            if (_resultCutinView.IsEnd == false)
            {
                return;
            }

            // The COMMENT panel needs no per-frame work; USER and CHARACTER refresh their displays
            // every frame while current.
            switch (_resultType)
            {
                case ResultType.COMMENT:
                    break;
                case ResultType.USER:
                    _userResultView.UpdateLevelDisplay();
                    break;
                case ResultType.CHARACTER:
                    _characterResultView.UpdateResultCharacterDisplay();
                    break;
                default:
                    break;
            }
        }

        public override void OnSceneEnd()
        {
            base.OnSceneEnd();
            // All BGM is stopped when the scene ends, including the result loop started in
            // CallbackResultCutIn.
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.StopAllBGM();
        }

        //チュートリアルメッセージ欄押された時に呼ばれる
        public void OnChangeCharacterResult()
        {
            // Only accepted while the user panel is current and no transition is running, so stray
            // presses from other panels are ignored.
            if (_resultType != ResultType.USER)
            {
                return;
            }

            if (_isNextEnable == false)
            {
                return;
            }

            HideSupportIcon();

            // SE再生
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(SeCue.DECIDE_1);

            // トロフィーボタン押下直後のアニメーションが残る問題対応
            if (_userResultView.IsUserLvUp)
            {
                _userResultView.EndUserLvUp();
                return;
            }

            // Setting END here releases the tutorial coroutine's WaiteUpdateState(END) wait, so
            // the final tutorial message follows this press.
            UpdateTutorialStateEnd();

            _soccerResultAnim.SetBool("User_Chara", true);
            // The animator flag starts the visual transition now, while _resultType changes only
            // after _charaResultStartTime frames.
            StartCoroutine(TransitionResult(ResultType.CHARACTER, _charaResultStartTime));
        }

        public void OnChangeUserResult()
        {
            // Only accepted from the comment panel, so this press can move the screen only from
            // COMMENT to USER.
            if (_resultType != ResultType.COMMENT)
            {
                return;
            }

            if (_isNextEnable == false)
            {
                return;
            }

            HideSupportIcon();

            _soccerResultAnim.SetBool("Comment_User", true);
            StartCoroutine(TransitionResult(ResultType.USER, _userResultStartTime));

            // SE再生
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(SeCue.DECIDE_1);
        }

        public void OnNextScene()
        {
            // SE再生
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(SeCue.DECIDE_1);
            HideSupportIcon();

            // The scene change is not done here: EscapeResult runs only when the character result
            // view invokes the registered close callback.
            _characterResultView.SetCloseCallback(EscapeResult);
        }

        private void EscapeResult()
        {
            // In the tutorial, EndTutorialSoccer starts its own scene load from an API response,
            // so returning here keeps the two loads from competing.
            if (EndTutorialSoccer())
            {
                return;
            }

            // 帰る場所
            StoryUser storyUser = GlobalData.Instance.StoryUser;
            // The return scene is read before being reset, so it can still be used as the fallback
            // destination or as the story event's next scene.
            string sceneName = storyUser.ReturnSceneName;
            storyUser.ResetReturnSceneName();

            // ストーリー終了イベントを再生中かどうか
            bool isPlayingEndAdv = _soccerResultData.IsPlayingEndAdv;
            // On a win the PlayerPrefs read counter can force the story end event; the key is
            // deleted whether or not its value was above zero, so it only acts once.
            if (_soccerResultData.isWin())
            {
                // 勝った場合
                //サッカー終了イベント後ストーリー終了イベントが起動していた場合に起動させる(ストーリーはスキップせずに進行)
                //ここで playerpref を使っているのは、サッカー終了イベントが再生された後にアドベンチャーパートが再生されない
                //仕様のため、再生済みであれば再生フラグを消しストーリー終了イベントを起動する仕様となっているため
                //あまりよくないのは理解しているが、一旦この仕様で対応。
                if (PlayerPrefs.HasKey("MAIN_STORY_SCENARIO_READ"))
                {
                    int readCount = PlayerPrefs.GetInt("MAIN_STORY_SCENARIO_READ");
                    if (readCount > 0)
                    {
                        //サッカー終了イベント報酬が登録されていて、ストーリー終了イベントを読んでいなかった場合
                        isPlayingEndAdv = true;
                    }
                    PlayerPrefs.DeleteKey("MAIN_STORY_SCENARIO_READ");
                }
            }

            // 再生対象のストーリー
            if (isPlayingEndAdv)
            {
                // 次のストーリーの再生イベント
                int id = storyUser.GetNowStoryEndScenarioId();
                // An id of 0 or less means no end event, and the saved return scene is loaded
                // unchanged.
                if (id > 0)
                {
                    Adv adv = GlobalData.Instance.Adv;
                    adv.Reset();
                    adv.SetAdvId(id);
                    adv.SetNextSceneName(sceneName);
                    // The Adv scene is loaded in place of the return scene, with that return scene
                    // stored as its next scene; for example, id 12 with return scene "Top" loads
                    // "Adv", which is set to go on to "Top".
                    sceneName = "Adv";
                }
            }

            // Practiceとの同時起動の無理やり排除
            if (Amazing.Singleton<GlobalSoccerEnd>.Instance != null)
            {
                // The match-end singleton is destroyed before leaving, so the next scene cannot
                // reuse this match's finished data.
                Amazing.Singleton<GlobalSoccerEnd>.Instance.DestroyInstance();
            }

            AllavoSceneManager.Instance.LoadScene(sceneName);
        }

        // プラクティス推奨ダイアログからのプラクティスシーン遷移ボタン押下時
        public void OnNextPractice()
        {
            // SE再生
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(SeCue.DECIDE_1);

            // Practiceとの同時起動の無理やり排除
            if (Amazing.Singleton<GlobalSoccerEnd>.Instance != null)
            {
                Amazing.Singleton<GlobalSoccerEnd>.Instance.DestroyInstance();
            }

            // When a chapter id scene argument is present it is removed and the displayed story id
            // is set to -1 before the Practice scene loads.
            if (AllavoSceneManager.Instance.IsSceneArg(SceneArg.EventMap_ChapterId))
            {
                AllavoSceneManager.Instance.GetSceneArgAndDelete(SceneArg.EventMap_ChapterId, 0);
                GlobalData.Instance.StoryUser.SetDisplayStoryId(-1);
            }

            // プラクティスシーン遷移処理
            AllavoSceneManager.Instance.LoadScene("Practice");
        }

        private IEnumerator WaitReady()
        {
            // Waits for the leader cut-in on the user view, then yields on whatever the character
            // view returns for its readiness.
            while (_userResultView.IsLeaderCutIn == false)
            {
                yield return null;
            }

            yield return _characterResultView.IsCharacterReady();

            _resultType = ResultType.COMMENT;
            _isReady = true;

            _commentResult.gameObject.SetActive(false);
            _userResult.gameObject.SetActive(false);
            _charaResult.gameObject.SetActive(false);
            // Turning the Animator off and on restarts it from its default state before the cut-in
            // plays.
            _soccerResultAnim.enabled = false;
            _soccerResultAnim.enabled = true;

            // Starts the cut-in display with a callback that runs CallbackResultCutIn when the
            // display finishes; the loading overlay is hidden right away.
            StartCoroutine(_resultCutinView.UpdateDisplay(() =>
            {
                StartCoroutine(CallbackResultCutIn());
            }));

            Loading.Instance.Hide();
        }

        private IEnumerator CallbackResultCutIn()
        {
            // BGMを再生
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.SetFadeInBGM(AudioCue.RESULT_LOOP, 1000);
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlayBGM(AudioCue.RESULT_LOOP);

            // The practice guide is shown only after a loss and only if the user has not seen it
            // before; the saved flag is written first, so it is not shown again.
            if (!GlobalData.Instance.UserSaveList.isSave(UserSave.SOCCER_END_PRACTICE_RECOMENT_SEEN) && _soccerResultData.isLose())
            {
                yield return StartCoroutine(CoroutineRequestUserSaveAPI(UserSave.SOCCER_END_PRACTICE_RECOMENT_SEEN));

                // プラクティス案内ウィンドウ
                _practiceGuidWindow.UpdatePopUp(true);
                // The loop ends once the popup's GameObject goes inactive, which the OK callback
                // set in Start triggers through UpdatePopUp(false).
                while (_practiceGuidWindow.gameObject.activeSelf == true)
                {
                    yield return null;
                }
            }

            // The comment panel's entry animation starts only after any practice guide has been
            // closed.
            _soccerResultAnim.SetBool("In_Comment", true);

            ShowSupportIconCommentButton();
        }


        private IEnumerator CoroutineRequestUserSaveAPI(int saveId)
        {
            UserSaveIdAPIRequest requestParam = new UserSaveIdAPIRequest();
            UserSaveIdAPI api = new UserSaveIdAPI();

            requestParam.saveId = saveId;


            // The response callback updates the global save list, and the loop below blocks the
            // caller until the API reports completion.
            api.Request(requestParam, (response) =>
            {
                GlobalData.Instance.UserSaveList.UpdateUserSave(response.userSaveIdResponse);
            });

            while (api.IsCompleted == false)
            {
                yield return null;
            }
        }

        private IEnumerator TransitionResult(ResultType nextType, int startCounter)
        {
            _isNextEnable = false;
            // Counts down one per frame: a start value of 120 yields 120 times, and a value of 0
            // or less switches panels in the same frame.
            while (startCounter >= 1)
            {
                startCounter--;
                yield return null;
            }

            _resultType = nextType;
            switch (nextType)
            {
                case ResultType.COMMENT:
                    break;
                case ResultType.USER:
                    _userResultView.StartUserResult();
                    break;
                case ResultType.CHARACTER:
                    // The character result is started as its own coroutine, so _isNextEnable turns
                    // true again without waiting for it to finish.
                    StartCoroutine(_characterResultView.StartCharacterResult());
                    break;
                default:
                    break;
            }

            _isNextEnable = true;
        }

        private void SetInfomationScore(int userScore, int targetScore)
        {
            string score = GetResultText(userScore, targetScore);
            if (score != "引き分け")
            {
                score = "翼白高校の" + score;
            }
            // The footer always receives the fixed match-ended text, whatever the scores are.
            string infoMatchEnd = "試合が終了しました";
            _footerInfoBar.SetInfoText(infoMatchEnd);
        }

        private string GetResultText(int userScore, int targetScore)
        {
            // Exactly one of the three comparisons holds, so the empty initial value is always
            // replaced; for example, 1 against 3 returns the lose text.
            string score = string.Empty;
            if (userScore > targetScore)
            {
                score = "勝利";
            }
            if (userScore < targetScore)
            {
                score = "敗北";
            }
            if (userScore == targetScore)
            {
                score = "引き分け";
            }
            return score;
        }

        /**************************************************************************/
        // チュートリアル用

        public void InitializetTutorial()
        {
            UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
            if (userTutorial == null)
            {
                return;
            }

            // Tutorial setup happens only when the stored progress is exactly 25; for any other
            // value, or no tutorial data, the scene runs normally.
            if (userTutorial.Progress != 25)
            {
                return;
            }

            _progress = userTutorial.Progress;

            // The flag guards against creating a second tutorial character view if this method is
            // called again.
            if (_tutorialInitialized == false)
            {
                // キャラクター会話ビュー表示
                _tutorialCharaView = TutorialCharaView.Show(string.Empty);

                // サポート用タッチ監視
                _tutorialCharaView.SetTouchCallback(EndWaitTouch);
                _tutorialCharaView.ChangeCanvasSetting(_mainCamera);

                // シーン起動時から中央に向かってタッチを促すアイコンを表示させる場合はコールバック登録
                if (_progress == 25)
                {
                    StartCoroutine(UpdateSoccerEndTutorialCoroutine());
                }

                _tutorialInitialized = true;
            }
        }

        public bool IsTutorial()
        {
            return _tutorialInitialized;
        }

        public void UpdateTutorial()
        {
            UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
            if (userTutorial == null)
            {
                return;
            }
        }

        // LateUpdate では Update が更新された後なので、特定の状態で表示順を制御したい場合はチュートリアル ON に限り使用する
        public bool IsLateUpdateTutorial()
        {
            // Returns true under the same condition that InitializetTutorial uses to start the
            // tutorial: data present and progress exactly 25.
            UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
            if (userTutorial == null)
            {
                return false;
            }

            if (userTutorial.Progress != 25)
            {
                return false;
            }
            // プログレス処理チュートリアル開始時点
            return true;
        }

        /// <summary>
        /// Messages are fetched by an increasing index, so the order of the GetNextMessage calls
        /// below fixes which text appears where.
        /// </summary>
        public IEnumerator UpdateSoccerEndTutorialCoroutine()
        {
            if (_progress == 25)
            {
                // センターに向かっての導線開始
                string message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message);
                // 成績タッチ案内
                yield return StartCoroutine(WaitTouchCoroutine());

                message = GetNextMessage(_progress);//コメント部分
                _tutorialCharaView.UpdateMessage(message);
                // コメントタッチ案内
                yield return StartCoroutine(WaitTouchCoroutine());

                message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message);
                yield return StartCoroutine(WaitTouchCoroutine());

                // サッカープレイヤーのリーダー側のパラメータが向上する解説、ただし、リーダー側
                // の信頼度が上がらず、且つパラメータが更新しないケースもある為、判定
                if (_userResultView.IsUserLvUp)
                {
                    //パラメータ変化間の解説
                    yield return WaiteUpdateState(ResultTutorialState.PARAM);

                    message = GetNextMessage(_progress);
                    _tutorialCharaView.UpdateMessage(message);
                    yield return StartCoroutine(WaitTouchCoroutine());

                    message = GetNextMessage(_progress);
                    _tutorialCharaView.UpdateMessage(message);
                    yield return StartCoroutine(WaitTouchCoroutine());

                    message = GetNextMessage(_progress);
                    _tutorialCharaView.UpdateMessage(message);
                    yield return StartCoroutine(WaitTouchCoroutine());

                    message = GetNextMessage(_progress);
                    _tutorialCharaView.UpdateMessage(message);
                    yield return StartCoroutine(WaitTouchCoroutine());

                    message = GetNextMessage(_progress);
                    _tutorialCharaView.UpdateMessage(message);
                    yield return StartCoroutine(WaitTouchCoroutine());
                    _tutorialCharaView.Disable();
                    // After the last parameter message, the view stays hidden until the strategy
                    // parameter popup on the user view closes.
                    while (_userResultView.IsStrategyParamPopUpActive())
                    {
                        yield return null;
                    }
                }
                else
                {
                    // ポップアップしない場合省略
                    message = GetNextMessage(_progress);
                    message = GetNextMessage(_progress);
                    message = GetNextMessage(_progress);
                    message = GetNextMessage(_progress);
                    message = GetNextMessage(_progress);
                }

                ShowSupportIconUserResulButton();

                // Blocks until OnChangeCharacterResult sets END, then shows one more message and
                // points the icon at the character result button.
                yield return WaiteUpdateState(ResultTutorialState.END);

                message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message);
                yield return StartCoroutine(WaitTouchCoroutine());

                ShowSupportIconCharaResulButton();
                _tutorialCharaView.Disable();
            }
        }


        private IEnumerator WaiteUpdateState(ResultTutorialState state)
        {
            _tutorialCharaView.Disable();
            // While waiting, the tutorial view is disabled, so EndWaitTouch ignores taps and none
            // are carried over into the next message wait.
            while (_tutorialState != state)
            {
                yield return null;
            }
            _tutorialCharaView.Enable();
        }

        public void UpdateTutorialStatePARAM()
        {
            _tutorialState = ResultTutorialState.PARAM;
        }

        public void UpdateTutorialStateEnd()
        {
            _tutorialState = ResultTutorialState.END;
        }


        public bool EndTutorialSoccer()
        {
            if (!IsTutorial())
            {
                return false;
            }

            // 進行度更新して、TOPへ
            TutorialUpdateAPIRequest request = new TutorialUpdateAPIRequest();
            // The request sends the current progress, and the response's updated progress selects
            // the next scene from master data.
            request.progress = _progress;

            TutorialUpdateAPI api = new TutorialUpdateAPI();
            api.Request(request, (response) =>
            {
                GlobalData globalData = GlobalData.Instance;
                globalData.UpdateUserTutorial(response.tutorial);

                // tapjoyのトラッキング
                AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_soccer_end", 1);

                // 次のシーン
                MasterTutorialProgressRecord record = MasterDataManager.Instance.MasterTutorialProgress.Find(globalData.UserTutorial.Progress);

                PlayerPrefs.DeleteKey("GAME_SOCCER_RESULT_ID");
                PlayerPrefs.DeleteKey("GAME_SOCCER_STRATEGY");

                // The scene load happens only inside the response callback, while this method
                // already returned true to EscapeResult.
                AllavoSceneManager.Instance.LoadScene(record.scene_name);
            });
            return true;
        }

        private IEnumerator WaitTouchCoroutine()
        {
            // A tap that arrives before this wait begins leaves the flag set, so the wait then
            // ends at once.
            while (_isTouch == false)
            {
                yield return null;
            }
            _isTouch = false;
        }


        private void EndWaitTouch()
        {
            // Taps while the tutorial view is disabled are dropped instead of being stored for
            // later.
            if (!_tutorialCharaView.IsEnable)
            {
                return;
            }

            _isTouch = true;
        }
        private string GetNextMessage(int progress)
        {
            string message = MasterDataManager.Instance.MasterTutorialMessage.FindMessage(progress, _tutorialProgressMessageIndex++);
            return message;
        }

        private void ShowSupportIconCommentButton()
        {
            if (!IsTutorial())
            {
                return;
            }

            Vector3 supportIconPos = _tutorialTargetCommentButton.position;
            // Offsets from the comment button, for example a button at (3, 0, 0) gives (0.45,
            // 1.25, 0); the result is also stored for the user and character button icons.
            supportIconPos.x -= 2.55f;
            supportIconPos.y += 1.25f;
            _supportIconPos = supportIconPos;

            _tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -50f));
            _tutorialCharaView.ShowSupportIcon(supportIconPos, 1f, false);
        }

        public void ShowSupportIconUserResulButton()
        {
            if (!IsTutorial())
            {
                return;
            }

            _tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -50f));
            // Reuses the position computed for the comment button instead of reading a target
            // transform of its own.
            _tutorialCharaView.ShowSupportIcon(_supportIconPos, 1f, false);
        }

        private void ShowSupportIconCharaResulButton()
        {
            if (!IsTutorial())
            {
                return;
            }

            _tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -50f));
            _tutorialCharaView.ShowSupportIcon(_supportIconPos, 1f, false);
        }

        private void ShowSupportIconPassValueUpButton()
        {
            if (!IsTutorial())
            {
                return;
            }

            Vector3 supportIconPos = _tutorialTargetPassPointButton.position;
            // Offsets from the pass point button: a button at (1, 0, 0) places the icon at (0.45,
            // 1.25, 0).
            supportIconPos.x -= 0.55f;
            supportIconPos.y += 1.25f;
            _tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -50f));
            _tutorialCharaView.ShowSupportIcon(supportIconPos, 1f, false);
        }

        private void ShowSupportIconStrategyParamUpdateButton()
        {
            if (!IsTutorial())
            {
                return;
            }

            Vector3 supportIconPos = _tutorialTargetParamUpdateButton.position;
            // Offsets from the parameter update button: a button at (0, 0, 0) places the icon at
            // (7.55, 1.35, 0).
            supportIconPos.x += 7.55f;
            supportIconPos.y += 1.35f;
            _tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -50f));
            _tutorialCharaView.ShowSupportIcon(supportIconPos, 1f, false);
        }

        public void HideSupportIcon()
        {
            // Outside the tutorial _tutorialCharaView is never assigned, so the guard keeps button
            // handlers from calling into a missing view.
            if (IsTutorial())
            {
                _tutorialCharaView.HideSupportIcon();
            }
        }
    }
}
