/*
 * Drives the team-editing screen. Start shows the loading overlay, initializes the footer, the
 * pop-ups and a LocalTeamEdit instance, starts the background and audio loads, and sets up the
 * tutorial when its progress matches; InitializeEditScene then preloads team assets and opens the
 * team list. TransitionTeamEditType swaps sub-views: it hides every edit view, initializes the
 * chosen one with a copy of the current team and points the shared back delegate at that view's
 * OnBack. The overlay is hidden only after three things: the background has loaded, the active
 * view has called SetReady, and the overlay fade-out has ended. Leaving goes through EndTeamEdit,
 * which sends every team to the server only when the local change flag is set, then either
 * advances the tutorial or returns to a stored scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Amazing.Audio;
using Amazing.Unity;

using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Allavo.Domain.TeamEdit;
using Allavo.Domain.Tutorial;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Infrastructure.WebAPI.TeamEdit;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.View.Chara;
using Allavo.View.Common;
using Allavo.View.Gadget;
using Allavo.View.TeamEdit;
using Allavo.View.Tutorial;

namespace Allavo.Scene
{
    /// <summary>
    /// Holds which edit view is showing, the team being edited, and the readiness flags that decide
    /// when the loading overlay may be hidden.
    /// </summary>
    public class TeamEditScene : SceneBase
    {
        [SerializeField] private Image _bgImage = default;
        [SerializeField] private TeamView _teamPrefab = default;
        [SerializeField] private TeamListView _teamListView = default;
        [SerializeField] private PositionEditView _positionEditView = default;
        [SerializeField] private LeaderEditView _leaderEditView = default;
        [SerializeField] private FormationEditView _formationEditView = default;
        [SerializeField] private AutoEditView _autoEditView = default;
        [SerializeField] private PopUpWindow _popUpWindow = default;

        [SerializeField] private CharaDetailPopUpView _popUpCharaDetail = default;
        [SerializeField] private FormationDetailPopUpView _popUpFormationDetail = default;
        [SerializeField] private FooterInfoBar _footerInfoBar = default;

        private delegate void DelegateOnBack();
        /// <summary>
        /// Assigned by TransitionTeamEditType to the active view's OnBack. It stays unassigned
        /// until InitializeEditScene finishes its preloads and opens the team list.
        /// </summary>
        private DelegateOnBack _delegateOnBack = default;

        /// <summary>
        /// Set through SetNowTeam. TransitionTeamEditType hands views a copy built from it, never
        /// this instance itself.
        /// </summary>
        private Team _nowEditTeam = default;
        /// <summary>
        /// View that TransitionPrevEditType returns to. Until SetPrevType is called it holds the
        /// enum's default value.
        /// </summary>
        private TeamEditStateType _prevType = default;
        private TeamEditStateType _nowType = default;
        private TeamAssetPreLoad _teamPreLoad = default;
        /// <summary>
        /// Set by LoadAsset once the background sprite has loaded, and never cleared, so later
        /// transitions wait only on SetReady and the fade-out.
        /// </summary>
        private bool _isReadyScene = default;
        /// <summary>
        /// Set by SetReady and cleared by DelayHide after hiding, so each transition waits for a
        /// fresh SetReady from its view.
        /// </summary>
        private bool _isReadyEditType = default;
        /// <summary>
        /// Latched by EndTeamEdit so repeated calls cannot send a second request or load the next
        /// scene twice.
        /// </summary>
        private bool _isEscape = default;

        /// <summary>
        /// Returned by IsFormationButton. It stays true until the tutorial sequence reaches its
        /// last step.
        /// </summary>
        private bool _formationActive = true;
        /// <summary>
        /// Starts at 1, and GetNextMessage post-increments it, so the tutorial reads messages 1, 2,
        /// 3 and so on for its progress value.
        /// </summary>
        private int _tutorialProgressMessageIndex = 1;
        /// <summary>
        /// Supplied through SetFormationButtonPosition; ShowSupportIconFormation places the pointer
        /// icon at an offset from it.
        /// </summary>
        private Vector3 _transformButtonPosition = Vector3.zero;

        /// <summary>
        /// チュートリアル表示用
        /// </summary>
        [SerializeField] private Camera _mainCamera = null;
        /// <summary>
        /// These four buttons are locked by SetButtonState when the tutorial starts; only
        /// _backButton is unlocked again at the end of the sequence.
        /// </summary>
        [SerializeField] private Button _audoEditButton = null;
        [SerializeField] private Button _nextTeamButton = null;
        [SerializeField] private Button _prevTeamButton = null;
        [SerializeField] private Button _backButton = null;
        /// <summary>
        /// Copied from the user's tutorial progress when it matches, and sent back to the server by
        /// StartTutorialNext.
        /// </summary>
        private int _progress = 1;
        /// <summary>
        /// IsTutorial returns this flag, so every tutorial path is active only if
        /// InitializetTutorial passed its progress check.
        /// </summary>
        private bool _tutorialInitialized = default;
        private TutorialCharaView _tutorialCharaView = null;
        /// <summary>
        /// Set by EndWaitTouch and reset by WaitTouchCoroutine, so one touch releases exactly one
        /// wait.
        /// </summary>
        private bool _isTouch = default;

        private IEnumerator Start()
		{
            // The background ready flag is cleared before anything loads, so DelayHide cannot hide
            // the overlay early.
            _isReadyScene = false;
			Loading.Instance.Show(0f);
            yield return Initialize();

            _footerInfoBar.Initialize(AllavoSceneManager.Instance.GetSceneName());

            // Not awaited; its completion is tracked through _isReadyScene.
            StartCoroutine(LoadAsset());

            // BGM is loaded only when nothing is playing, so music from the previous scene keeps
            // going; InitializeEditScene makes the same check before PlayBGM.
            if (!AudioManager.Instance.IsPlayingAllBGM())
            {
                StartCoroutine(
                    CriAudioAssetManager.Instance.LoadBGM(
                        2
                    )
                );
            }

            // Loads in the background; InitializeEditScene waits on the audio manager's IsLoaded
            // before playing BGM.
            StartCoroutine(
                CriAudioAssetManager.Instance.LoadSEFromSheetNames(
                    new string[] { "TeamEdit" }
                )
            );

            MasterDataManager master = MasterDataManager.Instance;
            master.LoadMasterFormation();

            _popUpWindow.Initialize();
            _popUpCharaDetail.Initialize();
            _popUpFormationDetail.Initialize();
            // The singleton created here carries the change flag read by EndTeamEdit;
            // EscapeEditScene destroys it.
            LocalTeamEdit.CreateInstance();

            // Awaited so that IsTutorial already reflects the tutorial state before the edit scene
            // starts opening views.
            yield return InitializetTutorial();

            StartCoroutine(InitializeEditScene());
		}

		// デリゲート処理されるのでpublic
		public void OnBack()
		{
            // Forwards to the back handler of whichever view TransitionTeamEditType activated
            // last, then plays the sound effect.
            _delegateOnBack();

            AudioManager.Instance.PlaySE(2);
        }

		/// <summary>
		/// 選択中のチーム設定
		/// </summary>
		/// <param name="teamResponse"></param>
        public void SetNowTeam(TeamResponse teamResponse)
        {
            // 選択コストに合わせる処理があるので、勝手に更新できない
            if (_nowEditTeam == null || _nowEditTeam.Response == teamResponse)
            {
                // No team yet, or the same response as the current one: wrap it in a fresh Team
                // without touching the global list or the change flag.
                Team team = new Team(teamResponse);
                _nowEditTeam = team;
            }
            else if (_nowEditTeam.Response != teamResponse)
            {
                // A different response is written into the global team list. The current team then
                // becomes the list's entry for that teamId, and the change flag makes EndTeamEdit
                // call the API.
                GlobalData globalData = GlobalData.Instance;
                globalData.TeamList.UpdateTeam(teamResponse);
                Team nowTeam = globalData.TeamList.GetTeamByTeamId(
                                        teamResponse.teamId);

                _nowEditTeam = nowTeam;

                // 変更したか
                LocalTeamEdit.Instance.SetChangeFlag(true);
            }
        }

		/// <summary>
		/// 次画面に飛ばす前のしばらく表示される画面を設定 (共通はリストのはず)
		/// </summary>
		/// <param name="type"></param>
		public void SetPrevType(TeamEditStateType type)
        {
            // Only stored here; TransitionPrevEditType consumes it.
            _prevType = type;
        }
        /// <summary>
        /// 指定したタイプで初期化をして、表示する
        /// </summary>
        /// <param name="loadType"></param>
        public void TransitionTeamEditType(TeamEditStateType loadType)
        {
            // Views receive a copy made by the Team copy constructor. nowTeam stays null if no
            // team is selected yet; the list view does not take a team at all.
            Team nowTeam = null;
            if (_nowEditTeam != null)
            {
                // コピー
                nowTeam = new Team(_nowEditTeam);
            }

            // All five views are deactivated first, so only the view initialized below can remain
            // visible.
            RestEditType();

            switch (loadType)
            {
                // リストビュー
                case TeamEditStateType.TeamList:
                    _teamListView.Initialize(_teamPrefab, _popUpCharaDetail);
                    _delegateOnBack = _teamListView.OnBack;
                    _footerInfoBar.SetInfoText("アイコン長押しでステータス詳細");
                    break;
                // ポジション変更
                case TeamEditStateType.PositionEdit:
                    _positionEditView.Initialize(
                        nowTeam, _popUpWindow, _popUpCharaDetail);
                    _delegateOnBack = _positionEditView.OnBack;

                    _footerInfoBar.SetInfoText("アイコンをドラッグしてキャラを配置");
                    break;
                // リーダー変更
                case TeamEditStateType.LeaderEdit:
                    _leaderEditView.Initialize(nowTeam);
                    _delegateOnBack = _leaderEditView.OnBack;

                    _footerInfoBar.SetInfoText("この編成でのリーダーを選択");
                    break;
                // フォーメーション変更
                case TeamEditStateType.FormationEdit:
                    _formationEditView.Initialize(nowTeam);
                    _delegateOnBack = _formationEditView.OnBack;

                    _footerInfoBar.SetInfoText("フォーメーションカードを選択");
                    break;
                // 自動編集
                case TeamEditStateType.AutoEdit:
                    _autoEditView.Initialize(nowTeam);
                    _delegateOnBack = _autoEditView.OnBack;
                    _footerInfoBar.SetInfoText("編成の方針を選択");
                    break;
                // For any other value every view stays hidden and the back delegate keeps its
                // previous handler.
                default:
                    break;
            }

            // Recorded before DelayHide. The tutorial coroutine polls this value to detect that
            // the formation editor was opened.
            _nowType = loadType;

            // （画面のロードが終わったら、チームのロードが終わったら、）消す
            StartCoroutine(DelayHide());
        }

        /// <summary>
        /// 1つ前の画面へ
        /// </summary>
        public void TransitionPrevEditType()
        {
            // Re-runs a full transition, so the view is initialized again with a fresh copy of the
            // current team.
            TransitionTeamEditType(_prevType);
        }

        /// <summary>
        /// 初期化が終わったことを通知
        /// </summary>
        public void SetReady()
        {
            // Releases the wait in DelayHide for the transition in progress.
            _isReadyEditType = true;
        }

        /// <summary>
        /// 編成シーンから抜ける
        /// </summary>
        public void EndTeamEdit()
        {
            // Only the first call proceeds; later calls return at once.
            if (_isEscape)
            {
                return;
            }

            _isEscape = true;

            // 変更なしならAPIコールせず終わる
            if (!LocalTeamEdit.Instance.ChangeFlag)
            {
                EscapeEditScene();
                return;
            }

            RequestTeamEditAPI();
        }

        /// <summary>
        /// PreLoadしたアセットを渡す
        /// </summary>
        public TeamAssetPreLoad GetTeamAssetLoad()
        {
            // Returns null until InitializeEditScene has created the preloader.
            return _teamPreLoad;
        }

        /// <summary>
        /// 編成画面を表示準備させる
        /// </summary>
        /// <returns></returns>
        private IEnumerator InitializeEditScene()
        {
            // The preload finishes before any view is opened, so views can read it through
            // GetTeamAssetLoad.
            _teamPreLoad = new TeamAssetPreLoad();
            yield return StartCoroutine(_teamPreLoad.PreLoadAsset());

            // ポップアップが準備できるまで待機
            while (!_popUpWindow.IsLoaded ||
                    !_popUpCharaDetail.IsLoaded ||
                    !_popUpFormationDetail.IsLoaded)
            {
                yield return null;
            }

            // ぶち込む前にBGMがロード済みか確認
            while (!CriAudioAssetManager.Instance.IsLoaded())
            {
                yield return null;
            }

            // Plays BGM only if nothing is playing, mirroring the check in Start.
            if (!AudioManager.Instance.IsPlayingAllBGM())
            {
                AudioManager.Instance.PlayBGM(
                    2
                );
            }

            // リストへ
            TransitionTeamEditType(TeamEditStateType.TeamList);
        }

        private void RestEditType()
        {
            // Each view is deactivated only if it is currently active.
            if (_teamListView.gameObject.activeSelf)
            {
                _teamListView.gameObject.SetActive(false);
            }
            if (_positionEditView.gameObject.activeSelf)
            {
                _positionEditView.gameObject.SetActive(false);
            }
            if (_leaderEditView.gameObject.activeSelf)
            {
                _leaderEditView.gameObject.SetActive(false);
            }
            if (_formationEditView.gameObject.activeSelf)
            {
                _formationEditView.gameObject.SetActive(false);
            }
            if (_autoEditView.gameObject.activeSelf)
            {
                _autoEditView.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ちょっと待ってから、ローディングを消す
        /// </summary>
        /// <returns></returns>
        private IEnumerator DelayHide()
        {
            // All three conditions must hold. For example, if the background is loaded but the new
            // view has not yet called SetReady, the loop keeps yielding each frame.
            while (!_isReadyScene || !_isReadyEditType ||
                            !Loading.Instance.IsFadeOutEnd)
            {
                yield return null;
            }

            // 仕方ないのでここに
            Loading.Instance.Hide(0.5f);

            // Cleared so the next transition waits for its own SetReady.
            _isReadyEditType = false;
            
        }
        /// <summary>
        /// アセットロード
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadAsset()
        {
            // Looks up the Ground background id, assigns the loaded sprite in the callback, then
            // marks the scene ready once the load coroutine returns.
            int bgId = BgAssetManager.Instance.GetBgId(BgBaseId.Ground);
            yield return BgAssetManager.Instance.LoadAsset(bgId,
                (Sprite asset) =>
            {
                _bgImage.sprite = asset;
            });

            _isReadyScene = true;
        }

        /// <summary>
        /// 通信
        /// </summary>
        private void RequestTeamEditAPI()
        {
            // The overlay is shown again here, since DelayHide had hidden it; it is not hidden in
            // this class afterwards, as a scene load follows.
            Loading.Instance.Show(0f);
            TeamEditAPIRequest request =
                        new TeamEditAPIRequest();

            // Builds a JSON array by hand, because JsonUtility serializes single objects. With
            // teams A and B the string grows to "A,B,", is trimmed to "A,B" and wrapped as
            // "[A,B]"; with no teams it becomes "[]".
            string teamJson = string.Empty;
            var teamInfos = GlobalData.Instance.TeamList.GetTeams();
            for (int i = 0; i < teamInfos.Count; i++)
            {
                teamJson += JsonUtility.ToJson(teamInfos[i].Response);
                teamJson += ",";
            }

            // 最後にできる,を消す
            teamJson = teamJson.TrimEnd(',');

            request.teams = "[" + teamJson + "]";

            TeamEditAPI api = new TeamEditAPI();
            api.Request(request, CallbackTeamEditAPI);
        }

        /// <summary>
        /// 通信結果
        /// </summary>
        /// <param name="response"></param>
        private void CallbackTeamEditAPI(TeamEditResponse response)
        {
            // APIから届いたレスポンスから取得
            var teamResponses = response.teamResponses;

            // 現状は全部送ってくるから全リストを更新
            GlobalData.Instance.UpdateTeams(teamResponses);
            
            // Leaves only after the global team list has been replaced with the server's response.
            EscapeEditScene();
        }

        /// <summary>
        /// 編成シーンから抜ける
        /// </summary>
        private void EscapeEditScene()
        {
            // Destroying the singleton drops the change flag before the next scene loads.
            if (LocalTeamEdit.Instance != null)
            {
                LocalTeamEdit.Instance.DestroyInstance();
            }

            // The tutorial path lets StartTutorialNext choose the next scene. Otherwise the return
            // scene is read from SceneArg.TeamEdit_BackScene, falling back to "Clubroom".
            if (IsTutorial())
            {
                StartTutorialNext();
            }else
            {
                // 前の画面がどこなのか知らないと次には行けない
                AllavoSceneManager scene = AllavoSceneManager.Instance;
                var beforeSceneName = scene.GetSceneArgAndDelete<string>(SceneArg.TeamEdit_BackScene, "Clubroom");
                scene.LoadScene(beforeSceneName);
            }
        }

        #region Tutorial
        /// <summary>
        /// Does nothing without a user tutorial or with a progress value other than 22.
        /// _tutorialInitialized keeps a second call from creating another character view.
        /// </summary>
        public IEnumerator InitializetTutorial()
        {
            UserTutorial userTutorial = GlobalData.Instance.UserTutorial;

            if (userTutorial == null)
            {
                yield break;
            }

            if (userTutorial.Progress != 22)
            {
                yield break;
            }
            _progress = userTutorial.Progress;
            if (!_tutorialInitialized)
            {
                _tutorialCharaView = TutorialCharaView.Show("");
                // Touches on the character view feed EndWaitTouch, which drives every
                // WaitTouchCoroutine below.
                _tutorialCharaView.SetTouchCallback(EndWaitTouch);
                _tutorialCharaView.ChangeCanvasSetting(_mainCamera);
                SetButtonState();
                if (userTutorial.Progress == 22)
                {
                    // Started, not awaited, so Start can go on to InitializeEditScene while the
                    // messages play.
                    StartCoroutine(UpdateSoccerTutorialCoroutine());
                }
                _tutorialInitialized = true;
            }
        }

        public bool IsTutorial()
        {
            return _tutorialInitialized;
        }

        public bool IsFormationButton()
        {
            return _formationActive;
        }

        public void UpdateTutorial()
        {
            UserTutorial userTutorial = GlobalData.Instance.UserTutorial;

            if (userTutorial == null)
            {
                return;
            }
        }

        /// <summary>
        /// Checks only the stored progress value, independent of whether InitializetTutorial ran.
        /// </summary>
        public bool IsLateUpdateTutorial()
        {
            UserTutorial userTutorial = GlobalData.Instance.UserTutorial;

            if (userTutorial == null)
            {
                return false;
            }

            if (userTutorial.Progress != 22)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Shows six messages, each waiting for a touch. It then points at the formation button
        /// until the player opens FormationEdit, shows three more messages, and finally unlocks the
        /// back button and points at it.
        /// </summary>
        public IEnumerator UpdateSoccerTutorialCoroutine()
        {
            if(_progress == 22)
            {
                string message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message, true);
                yield return StartCoroutine(WaitTouchCoroutine());

                message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message, true);
                yield return StartCoroutine(WaitTouchCoroutine());

                message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message, true);
                yield return StartCoroutine(WaitTouchCoroutine());

                message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message, true);
                yield return StartCoroutine(WaitTouchCoroutine());

                message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message, true);
                yield return StartCoroutine(WaitTouchCoroutine());

                message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message, true);
                yield return StartCoroutine(WaitTouchCoroutine());

                // While disabled, EndWaitTouch ignores touches, so taps during the pointer phase
                // do not pre-release the next wait.
                _tutorialCharaView.Disable();
                ShowSupportIconFormation();
                while (_nowType != TeamEditStateType.FormationEdit)
                {
                    yield return null;
                }
                HideSupportIcon();
                _tutorialCharaView.Enable();
                message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message, true);
                yield return StartCoroutine(WaitTouchCoroutine());

                message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message, true);
                yield return StartCoroutine(WaitTouchCoroutine());

                message = GetNextMessage(_progress);
                _tutorialCharaView.UpdateMessage(message, true);
                yield return StartCoroutine(WaitTouchCoroutine());

                // Ends the sequence: IsFormationButton now returns false and only the back button
                // is usable.
                _formationActive = false;
                _backButton.interactable = true;
                ShowSupportIconBackButton();
                _tutorialCharaView.Disable();
            }
        }

        public void StartTutorialNext()
        {
            if (!IsTutorial())
            {
                return;
            }
            TutorialUpdateAPIRequest request = new TutorialUpdateAPIRequest();

            // Sends the progress captured at init. In the callback, the updated progress selects
            // the master record whose scene_name is loaded next.
            request.progress = _progress;

            TutorialUpdateAPI api = new TutorialUpdateAPI();

            api.Request(request,
                (TutorialUpdateAPIResponse response) =>
                {
                    GlobalData globalData = GlobalData.Instance;

                    globalData.UpdateUserTutorial(response.tutorial);
                    AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_team_edit", 1);


                    MasterTutorialProgressRecord record = MasterDataManager.Instance.MasterTutorialProgress.Find(globalData.UserTutorial.Progress);

                    AllavoSceneManager scene = AllavoSceneManager.Instance;
                    scene.LoadScene(record.scene_name);
                });
        }

        private IEnumerator WaitTouchCoroutine()
        {
            while (!_isTouch)
            {
                yield return null;
            }

            _isTouch = false;
        }

        /// <summary>
        /// Counts a touch only while the character view is enabled.
        /// </summary>
        private void EndWaitTouch()
        {
            if (_tutorialCharaView.IsEnable)
            {
                _isTouch = true;
            }
        }

        private string GetNextMessage(int progress)
        {
            // Post-increment: the first call reads message 1 and leaves the index at 2.
            string message = MasterDataManager.Instance.MasterTutorialMessage.FindMessage(progress, _tutorialProgressMessageIndex++);
            return message;
        }

        private void SetButtonState()
        {
            // Locks navigation while the tutorial runs; the footer back handler is unaffected.
            _audoEditButton.interactable      = false;
            _nextTeamButton.interactable      = false;
            _prevTeamButton.interactable      = false;
            _backButton.interactable          = false;

        }

        public void SetFormationButtonPosition(Vector3 position)
        {
            // Must be set before the sixth tutorial touch, or the pointer is placed relative to
            // Vector3.zero.
            _transformButtonPosition = position;
        }

        public void ShowSupportIconFormation()
        {
            if (!IsTutorial())
            {
                return;
            }

            // Offset up and left and rotated -45 degrees; a button at (2, 1, 0) puts the icon at
            // (1.45, 1.55, 0).
            Vector3 iconPosition = _transformButtonPosition;
            iconPosition.x -= 0.55f;
            iconPosition.y += 0.55f;

            _tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -45f));
            _tutorialCharaView.ShowSupportIcon(iconPosition);
        }

        private void ShowSupportIconBackButton()
        {
            if (!IsTutorial())
            {
                return;
            }

            // Offset up and to the right and rotated -90 degrees; a back button at (0, -3, 0) puts
            // the icon at (0.2, -2, 0).
            Vector3 iconPosition = _backButton.gameObject.transform.position;
            iconPosition.x += 0.2f;
            iconPosition.y += 1.0f;

            _tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -90f));
            _tutorialCharaView.ShowSupportIcon(iconPosition);
        }

        private void HideSupportIcon()
        {
            // Outside the tutorial no character view exists, so the call is skipped.
            if (IsTutorial())
            {
                _tutorialCharaView.HideSupportIcon();
            }
        }
        #endregion Tutorial
    }
}
