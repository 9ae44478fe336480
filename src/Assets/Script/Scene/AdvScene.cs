/*
 * Runs one story scene, chosen by the ID in GlobalData.Instance.Adv. Start shows the loading
 * screen, waits for the base scene setup, and begins loading the data. WaitAllLoadEnd parses the
 * script, sets up the exit button from read state, runs the first step and creates the touch
 * manager. After that, Update and OnButton turn taps, buttons and auto-mode waits into calls on
 * _advController, all of which share the static AdvScriptState flags. When the script ends or the
 * exit button is pressed, RequestScenarioReadAPI reports the read, may advance the tutorial, and
 * then loads the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Amazing.Audio;
using Allavo.View.Adv;
using Allavo.Domain;
using Allavo.Domain.Core;
using Allavo.View.Adv;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Amazing.Unity;
using Allavo.Infrastructure.WebAPI.Scenario;
using Allavo.Core;
using Allavo.Domain.Scenario;
using Allavo.Domain.Tutorial;

namespace Allavo.Scene {

	public class AdvScene : SceneBase
    {
        //キャラグループ
        [SerializeField]
        public AdvCharaGroupController charaGroupController;

        //ウィンドウグループ
        [SerializeField]
        public AdvWindowGroupController windowGroupController;

        //背景
        [SerializeField]
        public AdvBgGroupController bgGroupController;

        //ボタン
        [SerializeField]
        public AdvButtonGroupController buttonGroupController;

        //フェード
        [SerializeField]
        public AdvFadeFlashGroupController fadeGroupController;

        //フラッシュ
        [SerializeField]
        public AdvFadeFlashGroupController flashGroupController;

        //CG
        [SerializeField]
        public AdvCgGroupController cgGroupController;

        //選択肢
        [SerializeField]
        public AdvSelectGroupController selectGroupController;

        //エフェクト
        [SerializeField]
        public AdvEffectGroupController effectGroupController;

        //ログ
        [SerializeField]
        public AdvLogGroupController logGroupController;

        //キャラSpriteDic
        public Dictionary<string, Sprite> charaSpriteDic
        {
            // Forwards to _advDataLoad, so this throws NullReferenceException before
            // StartAdvScript creates it and after EndAdvScript clears it; the same holds for the
            // other two sprite dictionaries.
            get
            {
                return _advDataLoad.charaSpriteDic;
            }
        }

        //背景SpriteDic
        public Dictionary<string, Sprite> bgSpriteDic
        {
            get
            {
                return _advDataLoad.bgSpriteDic;
            }
        }

        //UISpriteDic
        public Dictionary<string, Sprite> uiSpriteDic
        {
            get
            {
                return _advDataLoad.uiSpriteDic;
            }
        }

        //コントーラ
        private AdvController _advController;

        //Load
        private AdvDataLoad _advDataLoad;

        /// <summary>
        /// Stays null until WaitAllLoadEnd has run the first script step, and is set back to null
        /// on exit; Update and OnButton ignore all input while it is null.
        /// </summary>
        private Amazing.Unity.TouchManager _touchManager;
        [System.NonSerialized]
        public Core.CriAudioAssetManager criAudioManager;  //表示音声管理用

        [System.NonSerialized]
        public AudioManager audioManager;

        /// <summary>
        /// シーン進行
        /// </summary>
        public void ExeAdvScript()
        {
            // While skip mode is on, a call only turns skip mode off and returns, so the tap that
            // interrupts skipping does not also advance the script.
            if (StopSkipMode()) return; //既定処理

            StartCoroutine(_advController.ExeAdvScript());
        }

        /// <summary>
        /// OnButton sets this to false; Update then swallows the next ended touch by setting it
        /// back to true, so the tap that pressed a button is not also read as a tap to advance.
        /// </summary>
        [System.NonSerialized]
        public bool isTouchEnabled = true;

        /// <summary>
        /// ボタン入力
        /// </summary>
        public void OnButton(int type)
        {
            if (_touchManager == null)
            {
                return;
            }

            // While the window is hidden, any button only sends command 34, whatever its type, and
            // the button's own action is not taken.
            if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.WindowHide))
            {
                _advController.ForceExeAdvScript(34, this);
            }
            else
            {
                switch (type)
                {
                    case 0://戻る
                        if (StopSkipMode()) break; //既定処理

                        _advController.ForceExeAdvScript(38, this);
                        logGroupController.DisplayHideLog();
                        break;

                    case 1://次へ
                        if (StopSkipMode()) break; //既定処理

                        _advController.ForceExeAdvScript(35, this);
                        break;

                    case 2://Auto
                        if (StopSkipMode()) break; //既定処理

                        // The Auto button sends 37 when AutoMode is already set and 36 otherwise,
                        // so each press flips the mode.
                        if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.AutoMode))
                        {
                            _advController.ForceExeAdvScript(37, this);
                        }
                        else
                        {
                            _advController.ForceExeAdvScript(36, this);
                        }
                        break;

                    case 3://Skip
                        // Counts every Skip press, including presses that stop skip mode, and is
                        // sent to the server as skipCnt when the read is reported.
                        _skipCnt++;
                        if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.AutoMode))
                        {
                            //Autoモードオフ
                            _advController.ForceExeAdvScript(37, this);
                        }

                        //スキップモード中でなければ
                        if (!AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.SkipMode))
                        {
                            //スキップモードを開始
                            StartCoroutine(_advController.ExeAdvScriptSkipMode());
                        }
                        else
                        {
                            //スキップモード中なら停止
                            StopSkipMode();
                        }
                        break;

                    case 4://終了
                        // Exits the same way a finished script does, and clearing _touchManager
                        // stops Update from handling any more input while the request and the
                        // scene load run.
                        GlobalData.Instance.Adv.FinishAdv();
                        StartCoroutine(RequestScenarioReadAPI());
                         _touchManager = null;
                        break;
                }
            }
            // Reached for every button type, including after a break caused by stopping skip mode.
            isTouchEnabled = false;
        }

        /// <summary>
        /// スキップモード中かを取得
        /// </summary>
        public bool IsSkipMode()
        {
            if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.SkipMode))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// スキップモード中であれば終了させる
        /// </summary>
        public bool StopSkipMode()
        {
            // Returns true only when it actually cleared the flag, which is how ExeAdvScript and
            // OnButton know the input was spent on stopping the skip.
            if (IsSkipMode())
            {
                AdvController.AdvScriptState.SubStateFlg(AdvController.AdvScriptState.StateFlg.SkipMode);
                return true;
            }

            return false;
        }

        /// <summary>
        /// シナリオ読んだフラグを立てる
        /// </summary>
        private IEnumerator RequestScenarioReadAPI()
        {
            int scenarioId = GlobalData.Instance.Adv.AdvId;
            bool isScenarioReadAPIApi = true;

            // Usually already set by WaitAllLoadEnd; this covers an exit before that point.
            if(_scenarioIdClass == null)
            {
                _scenarioIdClass = new ScenarioId(scenarioId);
            }

            //既読か
            Scenario sinario = GlobalData.Instance.ScenarioList.GetScenario(scenarioId);
            // A request is skipped only for a scenario already marked read, and for the comment
            // type only once every choice has been picked, so unread scenarios always send one.
            if(sinario != null && sinario.ReadFlag != 0)
            {
                //コメント一言以外
                if(_scenarioIdClass.ScnearioType != ScenarioId.Type.MC_GENERAL_COMMENT)
                {
                    isScenarioReadAPIApi = false;
                }
                else  //コメント一言
                {
                    //総選択数
                    int selectNum = selectGroupController.SelectNum;
                    int cnt = 0;
                    // Counts which choices this scenario has on record as picked; for example,
                    // with SelectNum 2 and only choice 0 flagged, cnt is 1, so it differs from 2
                    // and the request is still sent.
                    for (int i = 0; i < selectNum; i++)
                    {
                        if (sinario.GetSelectedFlag(i))
                        {
                            cnt++;
                        }
                    }

                    //総選択数と同じならリクエストしない。足りないならリクエストを発行する
                    if(selectNum == cnt)
                    {
                        isScenarioReadAPIApi = false;
                    }
                }
            }

            if (isScenarioReadAPIApi)
            {
                ScenarioReadAPIRequest requestParam = new ScenarioReadAPIRequest();
                requestParam.scenarioId = scenarioId;
                if (_scenarioIdClass.ScnearioType != ScenarioId.Type.MC_GENERAL_COMMENT)
                {
                    requestParam.selectIndex = -1;
                }
                else
                {
                    // Maps the one-based SelectNo to a zero-based index while keeping -1 for
                    // "nothing chosen": SelectNo 2 becomes 1, and -1 stays -1.
                    requestParam.selectIndex = (selectGroupController.SelectNo == -1) ? -1 : selectGroupController.SelectNo - 1;
                }
                requestParam.skipCnt = _skipCnt;
                // Set to 1 when skip mode was still on when the scenario ended.
                requestParam.isSkipEnd = (IsSkipMode()) ? 1 : 0;

                ScenarioReadAPI api = new ScenarioReadAPI();
                // The callback writes the returned scenarios and unlocked CG IDs into the global
                // lists; for the comment type it also passes the reward flag to the next scene as
                // a scene argument.
                api.Request(requestParam, (ScenarioReadAPIResponse response) => {
                    GlobalData.Instance.ScenarioList.UpdateScenarios(response.scenarios);
                    GlobalData.Instance.CGList.UpdateCGs(response.releaseCGIds);

                    //コメント一言なら
                    if (_scenarioIdClass.ScnearioType == ScenarioId.Type.MC_GENERAL_COMMENT)
                    {
                        //報酬受け取りフラグを設定
                        AllavoSceneManager.Instance.AddSceneArg<int>(SceneArg.Practice_GeneralComentReward, response.selectRewardFlag);
                    }
                });
                // Polls once per frame so that the tutorial checks and the scene change below only
                // run after the response has been handled.
                while (!api.IsCompleted)
                {
                    yield return null;
                }
            }

            // Clears the key that Start set, which marks that no scenario is being read any more.
            PlayerPrefs.DeleteKey("READING_SCENARIO_ID");

            UserTutorial tutorial = GlobalData.Instance.UserTutorial;

            if(tutorial == null)
            {
                yield break;
            }

            //シナリオOP１
            if (tutorial.Progress == 1)
            {
                // At progress 1, the master record's param holds the scenario ID that completes
                // this tutorial step; int.Parse throws if that param is not an integer.
                Data.Master.MasterTutorialProgressRecord record = Amazing.Singleton<MasterDataManager>.Instance.MasterTutorialProgress.Find(tutorial.Progress);

                if (scenarioId == int.Parse(record.param))
                {
                    yield return RequestTutorialUpdateAPI_OP1();
                }
            }

            // Both tutorial updates send the progress value they were checked against, and each
            // waits for its response before the scene change.
            if (GlobalData.Instance.IsNewAllavoMap() && tutorial.Progress == 51)
            {
                yield return RequestTutorialUpdateAPI_AllavoMapOpen();
            }

            string nextScene = GlobalData.Instance.Adv.NextSceneName;

            // Reached after every path above except when there is no tutorial data, which ends the
            // coroutine without loading a scene.
            SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(nextScene, false);
        }

        /// <summary>
        /// チュートリアル進行度更新送信 OP１
        /// </summary>
        private IEnumerator RequestTutorialUpdateAPI_OP1()
        {
            TutorialUpdateAPIRequest requestParam = new TutorialUpdateAPIRequest();
            requestParam.progress = 1;

            TutorialUpdateAPI api = new TutorialUpdateAPI();
            api.Request(requestParam, (TutorialUpdateAPIResponse response) => {

                GlobalData.Instance.UpdateUserTutorial(response.tutorial);

                AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_scenario_op_1", 1);

            });
            while (!api.IsCompleted)
            {
                yield return null;
            }
        }

        /// <summary>
        /// チュートリアル進行度更新送信 絆マップ解放
        /// </summary>
        private IEnumerator RequestTutorialUpdateAPI_AllavoMapOpen()
        {
            TutorialUpdateAPIRequest requestParam = new TutorialUpdateAPIRequest();
            requestParam.progress = 51;

            TutorialUpdateAPI api = new TutorialUpdateAPI();
            api.Request(requestParam, (TutorialUpdateAPIResponse response) => {

                GlobalData.Instance.UpdateUserTutorial(response.tutorial);

            });
            while (!api.IsCompleted)
            {
                yield return null;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private IEnumerator Start()
        {
            //ロード表示
            SingletonMonoBehaviour<View.Common.Loading>.Instance.Show(0);

            // Waits for the base class to finish initializing before touching any global data.
            yield return Initialize();//基底側の初期化処理が終了後侵入

            yield return null;

            // Saved before loading starts and deleted only after the read is reported, so the key
            // is still set if the app stops in the middle of a scenario.
            PlayerPrefs.SetInt("READING_SCENARIO_ID", GlobalData.Instance.Adv.AdvId);

            // The audio managers are created here, before loading starts, so they exist when the
            // script is run.
            criAudioManager = SingletonMonoBehaviour<CriAudioAssetManager>.CreateInstance();
            audioManager = Amazing.Singleton<AudioManager>.CreateInstance();
            StartAdvScript(GlobalData.Instance.Adv.AdvId);
        }

        private void Update()
        {
            if(SingletonMonoBehaviour<View.Common.Loading>.Instance.IsFade())
            {
                return;
            }
            // EndAdvScript clears both objects, so this also stops all handling once the scenario
            // has finished.
            if (_advController == null || _advDataLoad == null)
            {
                return;
            }
            if (_touchManager == null)
            {
                return;
            }

            //Auto用ウエイトが完了したかどうか
            if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.AutoNext)
                && !AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.WindowHide))
            {
                // The flag is cleared before the end check so that a single auto wait leads to at
                // most one advance.
                AdvController.AdvScriptState.SubStateFlg(AdvController.AdvScriptState.StateFlg.AutoNext);
                if (EndAdvScript()) return;

                ExeAdvScript();
            }

            //入力無効中か
            bool isTouchInvalid = AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.TouchInvalid);

            TouchInfo touchInfo = _touchManager.GetTouchInfo();

            // Only a touch ending counts; other touch states do nothing here.
            if (touchInfo == TouchInfo.Ended)
            {
                if (!isTouchEnabled)
                {
                    isTouchEnabled = true;
                    return;
                }
                //次へ
                if (EndAdvScript()) return;

                bool isAdvScriptExecute = true;
                // A tap while the window is hidden sends 34 and does not advance; this happens
                // before the touch-invalid check, so it still works while input is marked invalid.
                if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.WindowHide))
                {
                    isAdvScriptExecute = false;
                    _advController.ForceExeAdvScript(34, this);
                }

                //入力無効中ならここで終了
                if (isTouchInvalid) return;

                // A tap in auto mode sends 37 instead of advancing, so it takes the place of a
                // normal step.
                if (isAdvScriptExecute && AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.AutoMode))
                {
                    isAdvScriptExecute = false;
                    _advController.ForceExeAdvScript(37, this);
                }

                if (isAdvScriptExecute)
                {
                    ExeAdvScript();
                }
            }
        }

        private void StartAdvScript(int scriptNo)
        {
            //シナリオ進行用クラス生成
            if (_advController == null)
            {
                // Created only once, so a repeat call reuses the same controller and loader.
                _advController = new AdvController(this);
            }

            //データロードクラス生成
            if (_advDataLoad == null)
            {
                _advDataLoad = new AdvDataLoad(this);
            }

            //データ読み込み開始
            StartCoroutine(_advDataLoad.StartDataLoad(scriptNo));

            // Runs next to the loading coroutine and polls it rather than being chained after it.
            StartCoroutine(WaitAllLoadEnd());
        }

        /// <summary>
        /// Built from the scenario ID in WaitAllLoadEnd; its type decides how read state and
        /// choices are treated.
        /// </summary>
        private ScenarioId _scenarioIdClass = null;
        private int _skipCnt = 0;

        //シナリオが終了したかどうか
        public bool EndAdvScript()
        {
            if (_advController == null || _advDataLoad == null)
            {
                return true;
            }

            // When the script has finished, this starts the read report and clears both objects.
            // Later calls then return true straight from the null check without starting the
            // report again.
            if (_advController.IsAdvScriptEnd())
            {
                
                GlobalData.Instance.Adv.FinishAdv();
                StartCoroutine(RequestScenarioReadAPI());

                _advController = null;
                _advDataLoad = null;
                
                return true;
            }
            return false;
        }

        private IEnumerator WaitAllLoadEnd()
        {
            // Waits for the loader to finish before the character group is set up.
            while (!_advDataLoad.IsLoadEnd)
            {
                yield return null;
            }

            //キャラ初期化
            charaGroupController.Init();

            // The script text may still be null or empty after IsLoadEnd becomes true, so this
            // waits for it separately before parsing.
            while (string.IsNullOrEmpty(_advDataLoad._advScript))
            {
                yield return null;
            }

            //スクリプトの解析,スクリプトの初期化
            _advController.parseAdvScript(_advDataLoad._advScript);

            int scenarioId = GlobalData.Instance.Adv.AdvId;
            _scenarioIdClass = new ScenarioId(scenarioId);
            //既読なら出力
            Scenario sinario = GlobalData.Instance.ScenarioList.GetScenario(scenarioId);
            // The exit button is shown only for a read scenario. For the comment type, every
            // choice must also have been picked; for example, with 2 choices and only 1 picked,
            // the button stays hidden.
            if(sinario != null)
            {
                //既読
                if (sinario.ReadFlag != 0)
                {
                    //コメント一言以外
                    if (_scenarioIdClass.ScnearioType != ScenarioId.Type.MC_GENERAL_COMMENT)
                    {
                        buttonGroupController.SetActiveExitButton(true);
                    }
                    else//コメント一言
                    {
                        //総選択数
                        int selectNum = _advController.SelectNum;
                        int cnt = 0;
                        // This uses the choice count from the parsed script, which is why it can
                        // only run after parseAdvScript.
                        for (int i = 0; i < selectNum; i++)
                        {
                            if (sinario.GetSelectedFlag(i))
                            {
                                cnt++;
                            }
                        }
                        //総選択数と同じなら出力
                        if (selectNum == cnt)
                        {
                            buttonGroupController.SetActiveExitButton(true);
                        }
                        else //それ以外（片方しか選択してない状態）
                        {
                            buttonGroupController.SetActiveExitButton(false);
                        }
                    }
                    
                }
                else
                {
                    buttonGroupController.SetActiveExitButton(false);
                }
            }
            else
            {
                buttonGroupController.SetActiveExitButton(false);
            }

            //初期化処理の完了を待つ
            while (!charaGroupController.IsInited)
            {
                yield return null;
            }

            //表情登録
            charaGroupController.SetEmotionImage(_advDataLoad.emotionTexture);
            // Runs after the character group reports IsInited, so the expression images reach a
            // group that is already set up.
            effectGroupController.SetImage(_advDataLoad.effectTexture);

            // Runs the first step before the touch manager exists, so no tap can be handled until
            // the opening step has started.
            ExeAdvScript();

            //タッチクラス生成
            _touchManager = SingletonMonoBehaviour<TouchManager>.CreateInstance();

            // Fades out the loading screen that Start showed; Update ignores input while the fade
            // is running.
            SingletonMonoBehaviour<View.Common.Loading>.Instance.Hide(0.5f);
        }
    }
}
