/*
 * Drives the post-match result screen. Start shows the loading screen and sends the game-end
 * request if it has not already finished. It loads the result BGM, waits for the response, sets up
 * the views and footer text, then starts WaitReady. WaitReady waits for both result views, plays
 * the cut-in, and its callback starts the BGM, may show a one-time guide popup after a loss, and
 * then moves to the user result. Update refreshes whichever view is active, and the button
 * handlers either switch to the character result or leave the scene, clearing the shared game-end
 * instance.
 */
namespace Allavo.Scene
{
    using Amazing.Audio;
    using Amazing.Unity;
    using Allavo.Core;
    using Allavo.Domain.Core;
    using Allavo.Domain.SoccerGame;
    using Allavo.Infrastructure.WebAPI.User;
    using Allavo.View.Common;
    using Allavo.View.Gadget;
    using Allavo.View.SoccerGame;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class SoccerGameResultScene : SceneBase
    {
        /// <summary>
        /// リザルト背景反映
        /// </summary>
        [SerializeField]
        private Camera _mainCamera;

        /// <summary>
        /// Number of frames TransitionResult waits before starting the user result; one frame per
        /// count, so 120 means 120 yielded frames.
        /// </summary>
        [SerializeField]
        private int _userResultStartTime = 120;

        /// <summary>
        /// Frame delay before starting the character result, counted the same way as the user
        /// delay.
        /// </summary>
        [SerializeField]
        private int _charaResultStartTime = 120;

        [SerializeField]
        private FooterInfoBar _footerInfoBar;

        [SerializeField]
        private SoccerGameResultCutInView _resultCutinView;

        [SerializeField]
        private SoccerGameResultUserView _userResultView;

        [SerializeField]
        private SoccerGameResultCharacterView _characterResultView;

        /// <summary>
        /// Guide popup shown at most once, after a lost match whose guide flag is not yet saved.
        /// </summary>
        [SerializeField]
        private PopUpWindow _practiceGuidWindow;

        [SerializeField]
        private RectTransform _userResult;

        [SerializeField]
        private RectTransform _charaResult;

        [SerializeField]
        private Animator _soccerResultAnim;

        /// <summary>
        /// リザルト情報
        /// </summary>
        private SoccerGameEnd _soccerResultData;

        /// <summary>
        /// 現在のリザルトタイプ
        /// </summary>
        private ResultType _resultType;

        /// <summary>
        /// リザルト演出準備フラグ
        /// </summary>
        private bool _isReady;

        /// <summary>
        /// 連続押下防止フラグ
        /// </summary>
        private bool _isNextEnable = true;

        IEnumerator Start()
        {
            Loading.Instance.Show(0f);
            
            _footerInfoBar.Initialize(AllavoSceneManager.Instance.GetSceneName());
            // The animator stays stopped until WaitReady toggles it back on, so no result
            // animation plays during loading.
            _soccerResultAnim.Stop();

            yield return Initialize();

            // Both panels are activated while the views initialize, and WaitReady hides them again
            // once everything is ready.
            _userResult.gameObject.SetActive(true);
            _charaResult.gameObject.SetActive(true);

            PlayerPrefs.DeleteKey("MINI_GAME_SOCCER_RESULT_ID");

            //-- APIリクエスト
            var globalResultData = GlobalSoccerGameEnd.CreateInstance();

            // The request is skipped when the game-end call has already finished; the fixed
            // arguments are passed as they stand.
            if (!globalResultData.IsEndAPI)
            {
                globalResultData.RequestSoccerGameEndAPI(
                    1,
                    0,
                    0,
                    string.Empty
                    );
            }

            //-- リザルトBGM読み込み
            yield return CriAudioAssetManager.Instance.LoadBGM((int)BgmAssetType.BGM_Result, false);

            // Polled once per frame; if the request never completes, the scene stays behind the
            // loading screen.
            while (!globalResultData.IsEndAPI)
            {
                yield return null;
            }

			_practiceGuidWindow.Initialize();
			_practiceGuidWindow.SetButtonOne (true);

			// Closing only hides the popup, and CallbackResultCutIn waits for exactly this to
			// continue.
			_practiceGuidWindow.SetCloseOnClickCallback (() => {
				_practiceGuidWindow.UpdatePopUp (false);
			});

            // Read only after the wait above, because the views and footer text below depend on
            // the result data.
            _soccerResultData = globalResultData.SoccerResultData;

            // 各コンポーネント初期化
            _userResultView.Initialize();
            _characterResultView.Initialize();

            // カットイン演出初期化
            _resultCutinView.Initialize(_soccerResultData.GameResult);

            // 情報パネルのスコア情報設定
            SetInfomationScore();

            // Started without being yielded, so Start ends here while WaitReady runs on.
            StartCoroutine(WaitReady());
        }

        /// <summary>
        /// Does nothing until WaitReady sets _isReady and the cut-in view reports that it has
        /// ended, then updates only the view for the current result type.
        /// </summary>
        void Update()
        {
            if (!_isReady)
            {
                return;
            }

            if (!_resultCutinView.IsEnd)
            {
                return;
            }

            // 現在の状態でオブジェクトを更新
            switch (_resultType)
            {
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
            // Stops every BGM, including the result track started in CallbackResultCutIn.
            AudioManager.Instance.StopAllBGM();
        }

        private IEnumerator WaitReady()
        {
            // 選手取得演出終了まで待機
            while (!_userResultView.IsLeaderCutIn)
            {
                yield return null;
            }

            // キャラ獲得演出終了まで待機
            yield return _characterResultView.IsCharacterReady();

            // ユーザー経験値表示に切り替え
            _resultType = ResultType.USER;

            _isReady = true;

            _userResult.gameObject.SetActive(false);
            _charaResult.gameObject.SetActive(false);

            //見た目を一瞬動かす
            _soccerResultAnim.enabled = false;
            // Pairs with the Stop call in Start and re-activates the animator.
            _soccerResultAnim.enabled = true;

            // カットイン演出終了後、経験値ゲージ演出開始
            StartCoroutine(_resultCutinView.UpdateDisplay(() =>
            {
                StartCoroutine(CallbackResultCutIn());
            }));

            // Hidden only after the cut-in coroutine has been started, fading over 0.5.
            Loading.Instance.Hide(0.5f);
        }

        private IEnumerator TransitionResult(ResultType nextType, int startCounter)
        {
            // Clearing the flag blocks OnChangeCharacterResult for the whole frame delay.
            _isNextEnable = false;

            // With startCounter 3, the loop runs 3 times with one frame each; a value of 0 or less
            // skips the wait.
            while (startCounter >= 1)
            {
                startCounter--;
                yield return null;
            }

            // Changed only after the delay, so during the wait Update keeps refreshing the
            // previous view.
            _resultType = nextType;

            switch (nextType)
            {
                case ResultType.USER:
                    _userResultView.StartUserResult();
                    break;

                case ResultType.CHARACTER:
                    // Runs as its own coroutine, and _isNextEnable is restored right away without
                    // waiting for it to finish.
                    StartCoroutine(_characterResultView.StartCharacterResult());
                    break;

                default:
                    break;
            }

            _isNextEnable = true;
        }
		
        private IEnumerator CallbackResultCutIn()
        {
            // Sets a 1000 fade-in on the result BGM before playing it.
            AudioManager.Instance.SetFadeInBGM((int)BgmAssetType.BGM_Result, 1000);
            AudioManager.Instance.PlayBGM((int)BgmAssetType.BGM_Result);


            // The save request runs before the popup opens, so the guide is recorded as seen and
            // appears only once, and only on a loss.
            if ((!GlobalData.Instance.UserSaveList.isSave( SaveID.ResultAssistGuide )) &&
                ( (_soccerResultData.GameResult == SoccerGameResultType.Lose)
                ) )
            {
                yield return StartCoroutine(CoroutineRequestUserSaveAPI(SaveID.ResultAssistGuide));
            
                //ポップアップを出して終了可能
                _practiceGuidWindow.UpdatePopUp (true);

                // Waits until the popup's close callback deactivates it before the user result
                // starts.
                while ( _practiceGuidWindow.gameObject.activeSelf )
                {
                    yield return null;
                }
            }

			
            _soccerResultAnim.SetBool ("Comment_User", true);
            StartCoroutine(TransitionResult(ResultType.USER, _userResultStartTime));
        }

        /// <summary>
        /// Sends the save request and polls IsCompleted each frame; the response callback updates
        /// the local save list.
        /// </summary>
        private IEnumerator CoroutineRequestUserSaveAPI(int saveId)
        {
            var requestParam = new UserSaveIdAPIRequest();
            var api = new UserSaveIdAPI();

            requestParam.saveId = saveId;
            
            api.Request(requestParam, response =>
            {
                //セーブフラグ更新
                GlobalData.Instance.UserSaveList.UpdateUserSave(response.userSaveIdResponse);
            });

            while (!api.IsCompleted)
            {
                yield return null;
            }
        }


        /// <summary>
        /// Acts only while the user result is shown and no transition is running; if a level-up
        /// display is in progress, the press ends it instead of switching to the character result.
        /// </summary>
        public void OnChangeCharacterResult()
        {
            // 連続押下防止
            if (_resultType != ResultType.USER)
            {
                return;
            }

            if (!_isNextEnable)
            {
                return;
            }

            AudioManager.Instance.PlaySE((int)SeAssetType.SE_COM_BTN);

            if (_userResultView.IsUserLvUp)
            {
                _userResultView.EndUserLvUp();
            }
            else
            {
                _soccerResultAnim.SetBool("User_Chara", true);
                StartCoroutine(TransitionResult(ResultType.CHARACTER, _charaResultStartTime));
            }
        }

        /// <summary>
        /// Does not leave at once; EscapeResult is handed to the character view as its close
        /// callback, so the scene changes when that view closes.
        /// </summary>
        public void OnNextScene()
        {
            // サウンド
            AudioManager.Instance.PlaySE((int)SeAssetType.SE_COM_BTN);
            // シーン遷移
            _characterResultView.SetCloseCallback(EscapeResult);
        }

        private void EscapeResult()
        {
            // The return scene name is read before it is reset, and that order is needed to keep
            // the destination.
            var storyUser = GlobalData.Instance.StoryUser;
            var returnSceneName = storyUser.ReturnSceneName;
            storyUser.ResetReturnSceneName();

            // サッカー結果をクリア
            if (GlobalSoccerGameEnd.Instance != null)
            {
                // The shared game-end result is destroyed before the next scene loads.
                GlobalSoccerGameEnd.Instance.DestroyInstance();
            }

            AllavoSceneManager.Instance.LoadScene(returnSceneName);
        }

        public void OnNextPractice()
        {
            AudioManager.Instance.PlaySE((int)SeAssetType.SE_COM_BTN);

            // サッカー結果をクリア
            if (GlobalSoccerGameEnd.Instance != null)
            {
                GlobalSoccerGameEnd.Instance.DestroyInstance();
            }


            // When an event-map chapter argument is present, it is consumed and the displayed
            // story id is reset to -1 before going to Practice.
            if( AllavoSceneManager.Instance.IsSceneArg( Allavo.Core.SceneArg.EventMap_ChapterId ) )
            {
                AllavoSceneManager.Instance.GetSceneArgAndDelete<int>( Allavo.Core.SceneArg.EventMap_ChapterId );
                GlobalData.Instance.StoryUser.SetDisplayStoryId( -1 );
            }
            
            AllavoSceneManager.Instance.LoadScene("Practice");
			
        }

        /// <summary>
        /// 情報パネルのスコア情報を設定
        /// </summary>
        private void SetInfomationScore()
        {
            var gameResult = _soccerResultData.GameResult;

            var informationText = GetResultText(gameResult);
            if (gameResult != SoccerGameResultType.Draw)
            {
                informationText = "翼白高校の" + informationText;
            }
            var message = "練習試合が終了しました。" + informationText;

            _footerInfoBar.SetInfoText(message);
        }
        /// <summary>
        /// None and unknown values return an empty string.
        /// </summary>
        private string GetResultText(int gameResult)
        {
            var informationText = string.Empty;
            switch (gameResult)
            {
                case SoccerGameResultType.None:
                    break;
                case SoccerGameResultType.Lose:
                    informationText = "敗北。";
                    break;

                case SoccerGameResultType.Win:
                    informationText = "勝利。";
                    break;

                case SoccerGameResultType.Draw:
                    informationText = "引き分け。";
                    break;

                case SoccerGameResultType.WinLarge:
                    informationText = "大勝利。";
                    break;

                case SoccerGameResultType.WinAssurance:
                    informationText = "完全勝利。";
                    break;
                default:
                    break;
            }
            return informationText;
        }
    }
}
