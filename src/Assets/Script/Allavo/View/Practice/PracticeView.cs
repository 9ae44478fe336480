/*
 * Runs the practice screen. It checks the member count and CP, sends the practice request, slides
 * the scene aside and plays a Script_SpriteStudio_Root practice animation textured with the
 * members' bust-ups, then walks the player through the status, Allavo, encounter and scenario
 * steps before sliding back. Most steps are coroutines that poll shared flags (_isPracticePlaying,
 * _isPracticeLoadEnd, _isPracticeAnimationStart, _isPracticeCutInAnimationStart,
 * _isPracticeAnimationWaitStart) and the GlobalPracticeExecute singleton. The required order is:
 * request, result data, animation assets, bust-up loads, then the player's taps on the end, status
 * and Allavo buttons. Animation markers handled in UserDataCallBack move playback between labelled
 * sections and trigger the cut-in, sounds and voices. The same view also runs the little-present
 * item flow, the change-member list and the CP recovery popup, and sets button interactability for
 * each tutorial state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Amazing.Unity;
using Allavo.Core;
using Allavo.View.Common;
using Allavo.Domain.Core;
using Allavo.Domain.Practice;
using Allavo.Domain.Chara;
using Allavo.Domain.Scenario;
using Allavo.Domain.Tutorial;
using Allavo.Infrastructure.WebAPI.SoccerGameEncounter;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.View;
using Allavo.View.Practice;
using Allavo.View.Practice.LittlePresent;
using Allavo.View.SdChara;
using Allavo.View.SdCharaRoom;
using Allavo.Data.Master;

namespace Allavo.View.Practice
{
    /// <summary>
    /// Serialized references are wired in the scene. Init must run before any practice starts,
    /// because it creates the collections and the layer mask and starts the loads that the
    /// animation waits for.
    /// </summary>
    public class PracticeView : MonoBehaviour
    {
        // 練習タイプ
        private enum PracticeType
        {
            Shoot1 = 1,
            Shoot2 = 7,
            Dribble1 = 4,
            Dribble2 = 5,
            Pass1 = 3,
            Pass2 = 6,
            Defense1 = 2,
            Defense2 = 8
        }
        // 練習UI表示アニメーションモード
        private enum PracticeAnimationMode
        {
            None = 0,
            Start = 1,
            End = 2,
            Wait = 3
        }

        /// <summary>
        /// Values 1 to 4 are sent with the practice request and cast to int for the state message
        /// lookup. OnPracticeStart maps select button numbers 0 to 3 onto them.
        /// </summary>
        public enum PracticeStatus
        {
            Shoot = 1,
            Dribble = 2,
            Pass = 3,
            Defense = 4,
        }

        [SerializeField] private PracticeButtonView _practiceButtonView;
        [SerializeField] private Allavo.Scene.PracticeScene _practiceScene;
        [SerializeField] private GameObject _practiceMaskGroup;
        [SerializeField] private Transform _practiceAnimationParent;
        [SerializeField] private PracticeStatusController _practiceStatusController;
        [SerializeField] private PracticeStatusView _charaStatusView;
        [SerializeField] private PracticeBgView _practiceBgView;
        [SerializeField] private Transform _sdCharaParent; 
        [SerializeField] private PracticeInfomationView _infomationView;
        [SerializeField] private PracticeStatusAllavoPopupView _statusAllavoPopUpView;
        [SerializeField] private PracticeLittlePresentView _littlePresentView;
        /// <summary>
        /// Indexed by person slot in a little-present result. The one-member flow uses entry 0; the
        /// two-member flow uses entries 0 and 1.
        /// </summary>
        [SerializeField] private PlacticeLittlePresentResultParamView[] _littlePresentResultParamView;
        [SerializeField] private PracticeSelectPopupView _practiceSelectPopUpView;
        [SerializeField] private PracticeDirectorRankView _directorRankView;
        [SerializeField] private PracticeStatusAllavoResultController _allavoResultController;
        [SerializeField] private PracticeCharaListView _charaListView;
        [SerializeField] private GameObject _changeMemberListViewPrefab;
        [SerializeField] private Transform _changeMemberListViewParent;
        [SerializeField] private PracticeEncountPopupView _encountPopupView;

        /// <summary>
        /// Instantiated from _changeMemberListViewPrefab on the first change-member tap and reused
        /// afterwards; null until then.
        /// </summary>
        private PracticeChangeMemberListView _changeMemberListView;

        /// <summary>
        /// Stays true while the Allavo result panel is open even when _isPracticePlaying is false,
        /// for example when OnPracticeMemberAllavoStatus opened the panel outside a practice.
        /// </summary>
        public bool IsPracticePlaying {
            get { return _isPracticePlaying || _allavoResultController.IsActive; }
        }
        public bool IsLittlePresentMode {
            // True while the item list is shown, or while an item is held after a successful probe
            // in CheckItemSelect.
            get { return _littlePresentView.IsShowItemList || _selectItemLayoutView != null; }
        }
        public bool IsChangeMemberMode {
            get { return _changeMemberListView != null && _changeMemberListView.IsShowCharaList; }
        }
        public bool IsEncountDisplay {
            get { return _encountPopupView.IsDisplay; }
        }
        public bool IsCpRecoveryPopupDisplay {
            get { return _cpRecoveryPopupWindowView != null && _cpRecoveryPopupWindowView.IsOpenPopUp; }
        }

        /// <summary>
        /// Combines the states that block touch so callers check a single property. Little-present
        /// mode is not part of it.
        /// </summary>
        public bool IsCanNotTouch {
            get {
                return IsPracticePlaying || IsChangeMemberMode
                || IsEncountDisplay || IsCpRecoveryPopupDisplay;
            }
        }

        private CPRecoveryPopupWindowView _cpRecoveryPopupWindowView;
        
        /// <summary>
        /// Created on first use by ShowPracticeAreatPopUp and reused for every later message.
        /// </summary>
        private Allavo.View.Gadget.PopUpWindow _areatPopUpWindow;
        
        /// <summary>
        /// Cache of instantiated practice animation roots, keyed by kind, type and variation. A
        /// repeated practice of the same type and variation reuses its root instead of loading the
        /// bundle again.
        /// </summary>
        private Dictionary<string, Script_SpriteStudio_Root> _rootPracticeDic;
        /// <summary>
        /// Root of the current practice animation. It is null between practices; the object itself
        /// stays alive in _rootPracticeDic.
        /// </summary>
        private Script_SpriteStudio_Root _rootPractice;
        /// <summary>
        /// Loaded once from Init and kept for the life of the view.
        /// </summary>
        private Script_SpriteStudio_Root _rootCutIn;
        /// <summary>
        /// Loaded on the first practice and kept, so later practices skip the texture load.
        /// </summary>
        private Texture2D _practiceTexture;
        /// <summary>
        /// For each participant, in the order of the result's CharaIdList, the slot in
        /// _practiceCharaViewArray that shows that member. StartParacticeAnimation uses it to fetch
        /// textures and ids in result order.
        /// </summary>
        private List<int> _practiceCharaIndex;
        /// <summary>
        /// Ground-area member views taken when the practice starts. Any slot may be null.
        /// </summary>
        private SdCharaView[] _practiceCharaViewArray;

        private PracticeExecute _practiceExecute;
        /// <summary>
        /// Members in result order, filled by LoadPracriceAssetBundle. It feeds the state messages
        /// and the Adv member parameter, and is cleared after the results.
        /// </summary>
        private List<Domain.Chara.Chara> _charaList;

        /// <summary>
        /// Raised once per bust-up completion callback. OnPracticeResultStart requires it to reach
        /// NumberPeople.
        /// </summary>
        private int _charaBustUpLoadNum;
        private DataLoadingViewController _dataLoadingViewController;

        /// <summary>
        /// Set when the type-select popup opens; cleared on cancel or when OnPracticeAllavo ends
        /// the practice.
        /// </summary>
        private bool _isPracticePlaying;
        /// <summary>
        /// True from the start of playback until the player taps through to the results. LateUpdate
        /// ticks animations only while it is set, and the running coroutines stop at their next
        /// check once it is false.
        /// </summary>
        private bool _isPracticeAnimationStart;
        /// <summary>
        /// Set when all bust-ups are loaded. It gates the practice end section, the forced wait on
        /// timeout, and the result tap.
        /// </summary>
        private bool _isPracticeLoadEnd;
        /// <summary>
        /// True between the script-cutin and script-cutinend markers. While set, the practice
        /// section keeps looping and the state messages switch to their cut-in form.
        /// </summary>
        private bool _isPracticeCutInAnimationStart;
        /// <summary>
        /// Set once playback reaches the wait section, either by marker or by timeout. It ends the
        /// state message loop.
        /// </summary>
        private bool _isPracticeAnimationWaitStart;
        /// <summary>
        /// One-slot buffer for OverlapPointNonAlloc, so each probe reads at most one item collider
        /// and no array is allocated per touch.
        /// </summary>
        private Collider2D [] _collider2DArray = new Collider2D[1];
        
        /// <summary>
        /// Counts CheckItemSelect calls since the last probe or cancel.
        /// </summary>
        private int _itemSelectTimeCnt;
        /// <summary>
        /// Records which animation section was last started, so repeated markers do not restart the
        /// end or wait section.
        /// </summary>
        private PracticeAnimationMode _practiceAnimationMode;
        private PracticeStatus _practiceState = PracticeStatus.Shoot;

        /// <summary>
        /// Kept so the loop can be stopped once the wait section starts; the loop also clears it
        /// when it exits.
        /// </summary>
        private IEnumerator _loopCreateInfomationStateMessage;
        /// <summary>
        /// The result message enumerator currently being yielded on, kept so OnPracticeResultStart
        /// can stop it.
        /// </summary>
        private IEnumerator _createInfomationResultMessage;

        private CriAudioAssetManager _criAssetManager;

        /// <summary>
        /// Layer mask that selects only the Item layer for the hold-to-pick probe.
        /// </summary>
        private int _overlapPointItemMask;
        private PracticeItemListLayoutView _selectItemLayoutView;

        /// <summary>
        /// Parsed from the downloaded tsv once the async read finishes. StartParacticeAnimation
        /// waits until it is set.
        /// </summary>
        private MasterPracticeMessage _practiceMesssageData;

        [SerializeField] private Button _practiceSelectShootButton;
        [SerializeField] private Button _practiceSelectDribbleButton;
        [SerializeField] private Button _practiceSelectPassButton;
        [SerializeField] private Button _practiceSelectDefenseButton;


        /// <summary>
        /// Clears collections and drops references. It destroys no objects itself.
        /// </summary>
        private void OnDestroy()
        {
            if (_rootPracticeDic != null) {
                _rootPracticeDic.Clear();
                _rootPracticeDic = null;
            }
            _rootPractice = null;
            _rootCutIn = null;
            _practiceTexture = null;
            if (_practiceCharaIndex != null) {
                _practiceCharaIndex.Clear();
            }
            _practiceCharaIndex = null;
            _practiceCharaViewArray = null;
            if (_charaList != null) {
                _charaList.Clear();
            }
            _charaList = null;
            _dataLoadingViewController = null;
            _collider2DArray = null;
        }

        /// <summary>
        /// Creates the collections and mask that later calls depend on, and starts two loads that
        /// StartParacticeAnimation waits for: the cut-in animation and the practice message table.
        /// Neither is awaited here, so a practice started right away simply waits at the top of the
        /// animation coroutine.
        /// </summary>
        public void Init()
        {
            _criAssetManager = CriAudioAssetManager.Instance;
            _practiceCharaIndex = new List<int>(3);
            _overlapPointItemMask = 1<<LayerMask.NameToLayer("Item");
            _rootPracticeDic = new Dictionary<string, Script_SpriteStudio_Root>();
            _directorRankView.Setup();
            

            // Returns at once if the cut-in root already exists, so calling Init again loads it
            // only once.
            StartCoroutine(LoadPracriceCutInAssetBundle());

            var localFileMgr = Amazing.Singleton<Amazing.LocalFileManager>.CreateInstance();
            var path = "LocalData/Download/master/m_practice_message.tsv";
            // The callback receives the file text in task.commonParam.
            localFileMgr.readAsyncFileString(path, this, onEndLoadPracticeMessage);
        }

        private void onEndLoadPracticeMessage(ThreadTask task)
        {
            // The as-cast gives null if commonParam is not a string.
            string tsvText = task.commonParam as string;
            _practiceMesssageData = new Data.Master.MasterPracticeMessage(tsvText);
        }

        public void SetActiveChangeMemberButton()
        {
            // Enables only the change-member button. InteractableChangeButton turns it off in
            // every tutorial state, including None.
            _practiceButtonView.SetInteractableChangeMember(true);
        }

        public void SetItemList()
        {
            _littlePresentView.SetItemList();
        }

        public void SetCharaList()
        {
            _charaListView.SetCharaList();
        }

        /// <summary>
        /// Returns a held item: resets the probe counter, tells the held layout its item is back in
        /// character selection, and shows the list and its close button again. The counter is reset
        /// even when nothing is held, so the next probe needs 15 more calls.
        /// </summary>
        public void CancelItemSelect()
        {
            _itemSelectTimeCnt = 0;
            
            if (_selectItemLayoutView != null) {
                _selectItemLayoutView.OnSelectChara();
                _littlePresentView.DisplayWindow();
                _practiceButtonView.SetActiveLittlePresentCloseButton(true);
                _selectItemLayoutView = null;
            }
        }

        /// <summary>
        /// Acts only when nothing is held. In that case CancelItemSelect does no more than zero
        /// _itemSelectTimeCnt, so moving before the hold completes restarts the count, while a held
        /// item stays held.
        /// </summary>
        public void MoveCancelItemSelect()
        {
            if( _selectItemLayoutView == null ) {
                CancelItemSelect();
            }
        }

        /// <summary>
        /// Works as a hold. The first 15 calls after a reset only count; the 16th probes pos for an
        /// Item-layer collider, and the counter returns to 0 whether or not anything was hit. For
        /// example, starting from 0, calls 1 to 15 raise it to 15 and call 16 probes.
        /// </summary>
        public void CheckItemSelect(Vector2 pos)
        {
            if ( _itemSelectTimeCnt < 15 ) {
                _itemSelectTimeCnt++;
            }
            else {
                // Only one hit fits in the one-slot buffer. The returned count is not used; the
                // loop checks the slot for null instead.
                Physics2D.OverlapPointNonAlloc(pos, _collider2DArray, _overlapPointItemMask);

                int count = _collider2DArray.Length;
                
                for ( int i = 0; i < count; i++ ) {
                    if ( _collider2DArray[i] != null ) {
                        _selectItemLayoutView = _collider2DArray[i].gameObject.GetComponent<PracticeItemListLayoutView>();
                        _selectItemLayoutView.OnSelectItem();
                        _littlePresentView.HideWindow();
                        _practiceButtonView.SetActiveLittlePresentCloseButton(false);
                        // Clearing the slot matters because the NonAlloc call does not clear
                        // entries it did not fill, so a later miss would otherwise pick this
                        // collider up again.
                        _collider2DArray[i] = null;
                        break;
                    }
                }
                
                _itemSelectTimeCnt = 0;
            }
        }

        public void ShowCharaStatus( int charaId )
        {
            _charaStatusView.ShowFadeView(charaId, null);
        }

        public void HideCharaStatus()
        {
            _charaStatusView.HideFadeView();
        }

        public bool IsShowCharaStatus()
        {
            return _charaStatusView.IsShow();
        }

        /// <summary>
        /// Plays the cancel sound and loads the scene stored under Practice_BackScene, removing
        /// that argument, or Clubroom if none was stored.
        /// </summary>
        public void OnClubRoomButton()
        {
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SE_ID.SE_1_2_CANCEL);
            string afterLoadSceneName = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete<string>(SceneArg.Practice_BackScene, "Clubroom");
            SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(afterLoadSceneName);
        }

        /// <summary>
        /// Disables TouchManager while a popup blocks the screen; OnPointerUp turns it back on.
        /// ShowPracticeAreatPopUp calls this pair around its popup.
        /// </summary>
        public void OnPointerDown()
        {
            TouchManager.Instance.enabled = false;
        }

        public void OnPointerUp()
        {
            TouchManager.Instance.enabled = true;
        }

        /// <summary>
        /// Checks conditions before showing the type-select popup. One to three ground members cost
        /// that many CP; more than three shows the limit popup; too little CP opens the recovery
        /// popup. For example, 2 members with 1 CP gives requiredCp 2 &gt; 1 and opens recovery,
        /// while 2 members with 5 CP opens the select popup.
        /// </summary>
        public void OnPracticeSelect()
        {
            int charaNum = _practiceScene.GetCharaNumInGroundArea();
            int myCp = GlobalData.Instance.User.GetCP();
            bool isEnableCp = true;
            // 999 is kept for every count outside 1 to 3, including 0, so with no members the
            // recovery popup opens unless the user holds at least 999.
            int requiredCp = 999;

            switch ( charaNum ) {
            case 1: requiredCp = 1; break;
            case 2: requiredCp = 2; break;
            case 3: requiredCp = 3; break;
            }

            if ( _practiceScene.IsShowCharaStatus() == true ) {
                _practiceScene.HideCharaStatus();
            }

            if ( myCp < requiredCp || charaNum > 3 ) {
                isEnableCp = false;
            }
            
            if ( isEnableCp == false ) {
                // Four or more members also leave requiredCp at 999, so this branch must be tested
                // first to show the limit message rather than the CP recovery popup.
                if ( charaNum > 3 ) {
                    // The message is built from 3+1 and 3, giving the smallest refused count (4)
                    // and the allowed range of 1 to 3.
                    string text = "" + (3+1) + "人以上は同時に練習できません。\n\n練習が可能なのは1～" + 3 + "人までです。";
                    ShowPracticeAreatPopUp(text, 
                        () => {
                            // Runs from the popup's close callback, which itself also hides the
                            // popup.
                            _areatPopUpWindow.UpdatePopUp(false);
                        });
                }
                else {
                    // The recovery popup is created once. Its callback refreshes the CP and SStar
                    // views after a recovery.
                    if ( _cpRecoveryPopupWindowView == null ) {
                        _cpRecoveryPopupWindowView = new CPRecoveryPopupWindowView(this);
                        _cpRecoveryPopupWindowView.SetCallbackUserRecoveryCpAPI(CallbackUserRecoveryCpAPI);
                    }
                    _cpRecoveryPopupWindowView.Show();
                }
            }
            else {
                // Marks practice as playing already at this point, so IsCanNotTouch blocks input
                // while the select popup is open. OnPracticeSelectCancel clears it.
                _isPracticePlaying = true;

                _practiceSelectPopUpView.DisplayPopup(IsTutorial(), charaNum);

                OnPracticeStartTutorial();
            }
        }

        public void OnPracticeSelectCancel()
        {
            _practiceSelectPopUpView.HidePopUp();

            _isPracticePlaying = false;
        }

        /// <summary>
        /// Maps the select button number to a PracticeStatus: 0 Shoot, 1 Dribble, 2 Pass, 3
        /// Defense. Any other number falls back to Shoot. The result is kept in _practiceState for
        /// the state messages.
        /// </summary>
        public void OnPracticeStart(int no)
        {
            _practiceState = PracticeStatus.Shoot;
            switch ( no ) {
            case 0: _practiceState = PracticeStatus.Shoot; break;
            case 1: _practiceState = PracticeStatus.Dribble; break;
            case 2: _practiceState = PracticeStatus.Pass; break;
            case 3: _practiceState = PracticeStatus.Defense; break;
            }
            _practiceSelectPopUpView.HidePopUp();
            
            PracticeStart(_practiceState);

            OnPracticeSelectTutorial();
        }

        /// <summary>
        /// Sends the request through the GlobalPracticeExecute singleton, then runs two coroutines
        /// side by side. BgMove slides the scene and then starts the animation; WaitPracticeExecute
        /// waits for the response and loads the assets. The loading indicator stays up until
        /// StartParacticeAnimation has finished the bust-up loads.
        /// </summary>
        public void PracticeStart(PracticeStatus state)
        {
            _practiceButtonView.SetActivePracticeButton(false);

            // A null array means no members are on the ground, and nothing is requested.
            _practiceCharaViewArray = _practiceScene.GetCharaIdArrayInGroundArea();
            if ( _practiceCharaViewArray == null ) {
                return;
            }
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SE_ID.SE_1_1_DECIDE);

            _charaList = new List<Domain.Chara.Chara>();

            var globalPracticeExecute = Amazing.Singleton<GlobalPracticeExecute>.CreateInstance();

            // Slots 0 to 2 supply the three ids sent with the request; an empty slot sends 0.
            int charaIdA = 0;
            int charaIdB = 0;
            int charaIdC = 0;
            if ( _practiceCharaViewArray[0] != null ) {
                charaIdA = _practiceCharaViewArray[0].CharaId;
            }
            if ( _practiceCharaViewArray[1] != null ) {
                charaIdB = _practiceCharaViewArray[1].CharaId;
            }
            if ( _practiceCharaViewArray[2] != null ) {
                charaIdC = _practiceCharaViewArray[2].CharaId;
            }

            globalPracticeExecute.RequestPracticeExecute2API(charaIdA, charaIdB, charaIdC, state);

            StartCoroutine(BgMove());
            // StartParacticeAnimation, launched at the end of BgMove, waits on its own for
            // whatever WaitPracticeExecute has not yet loaded.
            StartCoroutine(WaitPracticeExecute());
            _practiceScene.HideUserCpAndSStar(false);

            _practiceScene.HideSupportIcon();

            ShowDataLoading();
        }

        /// <summary>
        /// Tap handler that skips to the results. It is ignored until loading is done, every
        /// bust-up callback has been counted and playback has started. It then stops the animation,
        /// shows the status panel, and cancels the result messages. Clearing
        /// _isPracticeAnimationStart also makes StartParacticeAnimation and the state message loop
        /// quit at their next check.
        /// </summary>
        public void OnPracticeResultStart()
        {
            if ( _isPracticeLoadEnd == false ) {
                return;
            }

            if ( _charaBustUpLoadNum < _practiceExecute.NumberPeople ) {
                return;
            }

            if ( _isPracticeAnimationStart == false) {
                return;
            }

            // Stops any sound still playing from the animation markers before the decide sound
            // plays.
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.StopAllSE();
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SE_ID.SE_1_1_DECIDE);

            _isPracticeAnimationStart = false;

            _rootPractice.AnimationStop();

            _practiceStatusController.ShowView(_practiceExecute.CharaIdList, _practiceExecute);

            // The enumerator StartParacticeAnimation is yielding on is passed to StopCoroutine and
            // dropped.
            if ( _createInfomationResultMessage != null ) {
                StopCoroutine(_createInfomationResultMessage);
            }
            _createInfomationResultMessage = null;

            _infomationView.gameObject.SetActive(false);

            _practiceButtonView.SetActivePracticeEndButton(false);
            // The status button appears with a 0.8 argument; OnPracticeStatus uses the same value
            // for the Allavo button and panel.
            _practiceButtonView.SetActiveStatusButton(true, 0.8f);

            _practiceMaskGroup.SetActive(false);

            startPracticeResultTutorial();

            _practiceScene.ShowSupportIconOnButton();
        }

        /// <summary>
        /// Second step after the result tap. It applies the result through UpdateGlobal, replaces
        /// the status panel with the Allavo result panel and its popup, and replaces the status
        /// button with the Allavo button.
        /// </summary>
        public void OnPracticeStatus()
        {
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SE_ID.SE_1_1_DECIDE);

            _practiceExecute.UpdateGlobal();

            _infomationView.gameObject.SetActive(false);

            _practiceStatusController.HideView();
            _practiceButtonView.SetActiveStatusButton(false, 0.0f);
            _practiceButtonView.SetActiveAllavoButton(true, 0.8f);

            _allavoResultController.Display(_practiceExecute, this, true, 0.8f);
            _statusAllavoPopUpView.UpdateView(_practiceExecute, _practiceExecute.CharaIdList);
        }

        /// <summary>
        /// Ends the practice: resets the flags, slides the scene back, hides the animation, and
        /// runs PracticeAllavoResult for the notices and scene changes that follow. The root is
        /// deactivated and dropped from _rootPractice but stays in _rootPracticeDic, so the same
        /// type and variation reuse it next time.
        /// </summary>
        public void OnPracticeAllavo()
        {
            _allavoResultController.Hide();

            _practiceScene.HideSupportIcon();

            _isPracticePlaying = false;
            _isPracticeLoadEnd = false;
            _isPracticeCutInAnimationStart = false;
            _isPracticeAnimationWaitStart = false;

            StartCoroutine(BgReturn());

            _practiceButtonView.SetActiveAllavoButton(false, 0.0f);

            _rootPractice.gameObject.SetActive(false);
            _rootPractice = null;
            // Resetting the mode to None lets the end and wait sections in UserDataCallBack fire
            // again during the next practice.
            _practiceAnimationMode = PracticeAnimationMode.None;

            _practiceExecute.UpdateGlobal();

            StartCoroutine(PracticeAllavoResult());
        }

        /// <summary>
        /// Runs after a practice, in this order: emblem notice; an encounter popup if the result
        /// has one; then either a move to the Adv scene on success or the Allavo map notice
        /// otherwise; finally cleanup and a switch back to the club room music. The encounter wait
        /// polls a local flag that either popup button sets.
        /// </summary>
        private IEnumerator PracticeAllavoResult()
        {
            yield return StartCoroutine(_practiceScene.ShowEmblemNotice());
            if (_practiceExecute.IsEncount)
            {
                GlobalData.Instance.EncounterList.UpdateEncounters(_practiceExecute.Encounters);
                var encounter = _practiceExecute.Encounter;
                var enemyTeamData = MasterDataManager.Instance.MasterSoccerGameEnemyTeam.Find(encounter.encounterEnemyId);
                var isEndEncounter = false;
                _encountPopupView.Display(
                    encounter.encounterEnemyId,
                    () =>
                    {
                        // Choosing to play stores the encounter's manId for SoccerGameConfirm and
                        // loads that scene.
                        SingletonMonoBehaviour<AllavoSceneManager>.Instance.AddSceneArg<int>(SceneArg.SoccerGameConfirm_EncounterManId, _practiceExecute.Encounter.manId);
                        SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("SoccerGameConfirm");
                        isEndEncounter = true;
                    },
                    () =>
                    {
                        isEndEncounter = true;
                    }
                    );
                while (isEndEncounter != true)
                {
                    yield return null;
                }
            }
            if (_practiceExecute.IsSuccess)
            {
                var scenarioId = _practiceExecute.GetScenarioId();
                var adv = GlobalData.Instance.Adv;
                adv.Reset();
                adv.SetAdvId(scenarioId);
                adv.SetNextSceneName("Practice");

                // Member list for the Adv scene: a leading '|', then one 'id,x,y' entry per
                // member, each followed by '|'. For example, ids 12 and 40 at (100, -20) and (250,
                // 30) give '|12,100,-20|40,250,30|'.
                string charaParam = "|";
                var memberNum = _charaList.Count;
                for (int memberIndex = 0; memberIndex < memberNum; ++memberIndex)
                {
                    var charaId = _charaList[memberIndex].CharaId;
                    // Positions are the local positions of each member's SD character on this
                    // screen, looked up by character id.
                    var sdCharaIndex = _practiceScene.SdController.GetCharaIndex(charaId);
                    var pos = _practiceScene.SdController.GetCharaTransform(sdCharaIndex).localPosition;
                    charaParam += string.Format("{0},{1},{2}|", charaId, pos.x, pos.y);
                }
                SingletonMonoBehaviour<AllavoSceneManager>.Instance.AddSceneArg<string>(SceneArg.Practice_Member, charaParam);

                SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Adv");
            }
            if (!_practiceExecute.IsSuccess)
            {
                yield return StartCoroutine(_practiceScene.ShowAllavoMapNotice(_practiceExecute.AllavoMapCharas, _practiceExecute.AllavoMapCostumes));
            }

            // On success with an auto-open Allavo map, the GlobalPracticeExecute singleton is left
            // alive; in every other case it is destroyed. This view drops its own reference either
            // way.
            if (_practiceExecute.IsSuccess && _practiceExecute.IsAllavoMapAutoOpen())
            {
                _practiceExecute = null;
            }
            else
            {
                _practiceExecute = null;
                Amazing.Singleton<GlobalPracticeExecute>.Instance.DestroyInstance();
            }

            _practiceCharaViewArray = null;

            _charaList.Clear();
            _charaList = null;

            _practiceScene.HideUserCpAndSStar(true);

            OnPracticeStatusTutorial();

            // Switches from the practice BGM back to the club room BGM with a 1000 fade-in.
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.StopBGM((int)Sound.AssetBundles.BGM_ID.BGM_1_9_PRACTICE);
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.SetFadeInBGM((int)Sound.AssetBundles.BGM_ID.BGM_1_2_CLUBROOM, 1000);
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlayBGM((int)Sound.AssetBundles.BGM_ID.BGM_1_2_CLUBROOM);
        }

        /// <summary>
        /// Fills the item and member lists first, because IsCanShowItemList is read afterwards.
        /// With nothing to show, it opens the no-items popup instead. While the list is open,
        /// SetReserveInvalid(true) is set on the scene and the practice button is hidden.
        /// </summary>
        public void OnLittlePresent()
        {
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SE_ID.SE_1_1_DECIDE);

            SetItemList();
            SetCharaList();

            if ( _littlePresentView.IsCanShowItemList == true ) {
                _practiceScene.SetReserveInvalid(true);
                _practiceButtonView.SetActivePracticeButton(false);
                _practiceButtonView.SetActiveLittlePresentCloseButton(true);
                _littlePresentView.DisplayWindow();

                OnLittlePresentButtonTutorial();
            }
            else {
                string text = "差し入れアイテムを持っていません。\n\n差し入れアイテムは\nチャレンジ、ガチャ、一度クリアした試合の報酬\nなどから手に入ります。";
                ShowPracticeAreatPopUp(text);
            }
        }

        /// <summary>
        /// Reverses OnLittlePresent and drops any held item without notifying its layout.
        /// </summary>
        public void OnLittlePresentClose()
        {
            _littlePresentView.HideWindow();
            _practiceButtonView.SetActivePracticeButton(true);
            _practiceButtonView.SetActiveLittlePresentCloseButton(false);
            _practiceScene.SetReserveInvalid(false);
            _selectItemLayoutView = null;
        }

        public void OnParade()
        {
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SE_ID.SE_1_10_PARADE);
            _practiceScene.SdController.MoveAlignment();
        }

        public void OnChangeMember()
        {
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SE_ID.SE_1_1_DECIDE);
            StartCoroutine(InstantiateChangeMemberListView());
        }

        /// <summary>
        /// Creates the change-member list once, parented under _changeMemberListViewParent with
        /// scale 1 and a zero sizeDelta so its size comes from its anchors within the parent. It
        /// waits one frame before the first fill; later calls reuse the list and skip the wait.
        /// </summary>
        private IEnumerator InstantiateChangeMemberListView()
        {
            if (_changeMemberListView == null)
            {
                var changeMemberListViewObj = Instantiate(_changeMemberListViewPrefab) as GameObject;
                changeMemberListViewObj.transform.SetParent(_changeMemberListViewParent);
                var rectTransform = changeMemberListViewObj.GetComponent<RectTransform>();
                rectTransform.localScale = Vector3.one;
                rectTransform.sizeDelta = Vector2.zero;
                _changeMemberListView = changeMemberListViewObj.GetComponent<PracticeChangeMemberListView>();
                yield return null;
            }
            _changeMemberListView.SetCharaList(_practiceScene);
            _practiceScene.HideCharaStatus();
            yield break;
        }

        /// <summary>
        /// Shared button. During a practice with the Allavo result open, it performs the Allavo
        /// step. Otherwise it toggles the Allavo result panel for one to three ground members, and
        /// shows a popup when there are more than three or none.
        /// </summary>
        public void OnPracticeMemberAllavoStatus()
        {
            if ( _isPracticePlaying == true && _allavoResultController.IsActive == true ) {
                OnPracticeAllavo();
                return;
            }

            int charaNum = _practiceScene.SdController.GetCharaNumInGroundArea();

            if ( charaNum > 3 ) {
                // Built the same way as the limit message in OnPracticeSelect, from 3+1 and 3.
                string text = "" + (3+1) + "人以上はキズナ値の確認はできません。\n\nキズナ値の確認は練習が可能な1～" + 3 + "人までです。";
                ShowPracticeAreatPopUp(text);
                return;
            }

            var sdCharaViewArray = _practiceScene.SdController.GetCharaViewArrayInGroundArea();

            if ( sdCharaViewArray == null ) {
                string cannotConfirmText = "グラウンドに部員が居ません。\n部員をグラウンドに移動させてください。\n\nキズナ値の確認は\nグラウンドに居る部員のみ確認できます。";
                ShowPracticeAreatPopUp(cannotConfirmText);
                return;
            }

            if ( _allavoResultController.IsActive == false ) {
                _allavoResultController.Display(sdCharaViewArray, this, true, 0.0f);
            }
            else {
                _allavoResultController.Hide();
            }
        }

        /// <summary>
        /// Only one loading indicator is tracked. HideDataLoading does nothing when none is shown.
        /// </summary>
        private void ShowDataLoading()
        {
            _dataLoadingViewController = DataLoadingViewController.Show();
        }

        private void HideDataLoading()
        {
            if(_dataLoadingViewController != null)
            {
                _dataLoadingViewController.Hide();
                _dataLoadingViewController = null;
            }
        }

        /// <summary>
        /// Fades out the club room BGM and starts the practice texture load. It then polls the
        /// request for up to 12000 frames, which is 200 seconds at the 60 frames per second assumed
        /// by the 600-frame wait in StartParacticeAnimation; on timeout it loads Clubroom directly
        /// through Unity's SceneManager. After the response it waits for the texture, takes the
        /// result data, and starts loading the animation for the result's type and variation.
        /// </summary>
        private IEnumerator WaitPracticeExecute()
        {
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.SetFadeOutBGM((int)Sound.AssetBundles.BGM_ID.BGM_1_2_CLUBROOM, 1000);
            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.StopBGM((int)Sound.AssetBundles.BGM_ID.BGM_1_2_CLUBROOM);

            StartCoroutine(LoadPracriceTextureAssetBundle());

            int timeout = 12000;
            while(Amazing.Singleton<GlobalPracticeExecute>.Instance.IsEndAPI == false)
            {
                timeout--;
                if (timeout <= 0)
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene(@"Clubroom");
                    yield break;
                }
                yield return null;
            }

            // No time limit here; the texture loader retries through its error alert until it
            // succeeds.
            while(_practiceTexture == null)
            {
                yield return null;
            }

            _practiceExecute = Amazing.Singleton<GlobalPracticeExecute>.Instance.PracticeResultData;

            StartCoroutine(LoadPracriceAssetBundle());

            Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlayBGM((int)Sound.AssetBundles.BGM_ID.BGM_1_9_PRACTICE);
        }

        /// <summary>
        /// Matches each id in the result's CharaIdList to its ground slot, filling
        /// _practiceCharaIndex and _charaList in result order. It then takes the practice animation
        /// root for the result's type and variation from the cache, or loads and instantiates it.
        /// For example, CharaIdList [40, 12] with slots [12, 40, null] gives indexes [1, 0].
        /// </summary>
        private IEnumerator LoadPracriceAssetBundle()
        {
            _practiceCharaIndex.Clear();

            for ( int i = 0; i < _practiceExecute.NumberPeople; i++ ) {
                int charaId = _practiceExecute.CharaIdList[i];
                for ( int j = 0; j < _practiceCharaViewArray.Length; j++ ) {
                    if ( _practiceCharaViewArray[j] == null ) {
                        continue;
                    }
                    if ( charaId == _practiceCharaViewArray[j].CharaId ) {
                        _practiceCharaIndex.Add(j);
                        var chara = GlobalData.Instance.CharaList.GetChara(charaId);
                        _charaList.Add(chara);
                    }
                }
            }

            GameObject prefab = null;

            // Cache key from kind 0, type and variation. For example, type 3 and variation 2 give
            // '0-3-2'.
            string rootPracticeKey = "" + 0 + "-" + _practiceExecute.PracticeType + "-" + _practiceExecute.Variation;

            if ( _rootPracticeDic.ContainsKey(rootPracticeKey) == true ) {
                _rootPractice = _rootPracticeDic[rootPracticeKey];
                // Kept inactive until StartParacticeAnimation has set its textures.
                _rootPractice.gameObject.SetActive(false);
            }else {

                yield return LoadPracticeAnimationAsset(0, _practiceExecute.PracticeType, _practiceExecute.Variation, (obj) =>
                {
                    prefab = obj;
                });

                if (prefab != null)
                {
                    Script_SpriteStudio_Root practiceRootBase = prefab.GetComponent<Script_SpriteStudio_Root>();
                    Script_SpriteStudio_Root practiceRoot = Instantiate(practiceRootBase);
                    
                    yield return null;

                    practiceRoot.transform.SetParent(_practiceAnimationParent);
                    practiceRoot.transform.localScale = Vector3.one;
                    Vector3 pos = Vector3.zero;
                    // z of -400 under the animation parent, the same as the cut-in root.
                    pos.z = -400.0f;
                    practiceRoot.transform.localPosition = pos;
                    _rootPractice = practiceRoot;
                    // Routes the animation's user data markers to UserDataCallBack.
                    _rootPractice.FunctionUserData = UserDataCallBack;
                    _rootPractice.gameObject.SetActive(false);

                    _rootPracticeDic.Add(rootPracticeKey, _rootPractice);
                }

                // Only the loading path resets the mode here. The cached path keeps the None set
                // by OnPracticeAllavo.
                _practiceAnimationMode = PracticeAnimationMode.None;
            }
        }

        /// <summary>
        /// Loaded once; later calls return at once because _rootCutIn stays set for the life of the
        /// view. Unlike the practice root, it is left active, and it advances only when LateUpdate
        /// ticks it.
        /// </summary>
        private IEnumerator LoadPracriceCutInAssetBundle()
        {
            if ( _rootCutIn != null ) {
                yield break;
            }

            GameObject prefab = null;
            yield return LoadCutInAnimationAsset((obj) =>
            {
                prefab = obj;
            });

            if (prefab != null)
            {
                Script_SpriteStudio_Root practiceRootBase = prefab.GetComponent<Script_SpriteStudio_Root>();
                Script_SpriteStudio_Root practiceRoot = Instantiate(practiceRootBase);
                practiceRoot.transform.SetParent(_practiceAnimationParent);
                practiceRoot.transform.localScale = Vector3.one;
                Vector3 pos = Vector3.zero;
                pos.z = -400.0f;
                practiceRoot.transform.localPosition = pos;
                _rootCutIn = practiceRoot;
                _rootCutIn.FunctionUserData = UserDataCallBack;
            }
        }

        /// <summary>
        /// Loads the practice texture only while none is kept.
        /// </summary>
        private IEnumerator LoadPracriceTextureAssetBundle()
        {
            if (_practiceTexture == null)
            {
                yield return LoadSdAssetAsync<Texture2D, string>("sd-practice.unity3d", "practice", "", (asset, assePath) =>
                {
                    _practiceTexture = asset;
                });
            }
        }

        /// <summary>
        /// Loads bust-ups one after another in result order, counting each completion callback, and
        /// then sets _isPracticeLoadEnd. It also starts WaitActivePracticeEndButton, which waits
        /// for that flag.
        /// </summary>
        private IEnumerator LoadCharaBustUp()
        {
            StartCoroutine(WaitActivePracticeEndButton());

            _charaBustUpLoadNum = 0;
            for ( int i = 0; i < _practiceExecute.NumberPeople; i++ ) {
                yield return _practiceStatusController.LoadCharaBustUp( i, _practiceExecute.CharaIdList[i], () =>
                {
                    _charaBustUpLoadNum++;
                });
            }

            _isPracticeLoadEnd = true;
        }

        /// <summary>
        /// Shows the practice end button no sooner than half a second after bust-up loading starts.
        /// While the user tutorial is not complete, it also waits for the PracticeResult tutorial
        /// state.
        /// </summary>
        private IEnumerator WaitActivePracticeEndButton()
        {
            yield return new WaitForSeconds(0.5f);

            var userTutorial = GlobalData.Instance.UserTutorial;
            if ( userTutorial.Progress != (int)UserTutorial.Status.完了 ) {
                while ( _practiceScene.TutorialState != Scene.PracticeScene.TutorialPracticeState.PracticeResult ) {
                    yield return null;
                }
            }

            while ( _isPracticeLoadEnd == false ) {
                yield return null;
            }

            startPracticeAnimationEndTutorial();

            _practiceButtonView.SetActivePracticeEndButton(true);
        }

        /// <summary>
        /// Each frame once the scene and SD textures are loaded: ticks the practice and cut-in
        /// animations while a practice plays, shows the CP cost for the current ground count, and,
        /// outside the tutorial, enables the start button only when at least one member is on the
        /// ground.
        /// </summary>
        private void LateUpdate()
        {
            if ( _practiceScene.IsLoaded == false ) {
                return;
            }

            if ( _practiceScene.IsLoadEndAllSdTexture == false ) {
                return;
            }
            
            if (_isPracticeAnimationStart == true) {
                // The practice root is ticked only while _isPracticeAnimationStart is set, and the
                // cut-in only between its markers.
                _rootPractice.animationLateUpdate();
                if ( _isPracticeCutInAnimationStart == true ) {
                    _rootCutIn.animationLateUpdate();
                }
            }
            
            int charaNum = _practiceScene.GetCharaNumInGroundArea();
            var isPlayStart = true;
            if (charaNum <= 0)
            {
                isPlayStart = false;
            }

            _practiceButtonView.SetPracticeConsumeCpText(charaNum);

            if ( IsTutorial() == true ) {
                return;
            }

            _practiceButtonView.SetInteractablePracticeStartButton(isPlayStart);
        }

        /// <summary>
        /// Eases the background 1024 units to the left over 22 frames and moves the SD characters
        /// 1.5 times as far, then blacks out the background and starts the animation. Each frame
        /// adds posAddRate and then shrinks it by a factor of 0.78, so posRate runs 0.221, 0.393,
        /// 0.528 and so on. Because the steps sum to about 1.0045, posRate crosses 1 on frame 22
        /// and is clamped there, giving x values of -1024 and -1536.
        /// </summary>
        private IEnumerator BgMove()
        {
            var bgViewPos = _practiceBgView.transform.localPosition;
            var sdViewPos = _sdCharaParent.localPosition;
            var posRate = 0.0f;
            var posAddRate = 0.221f;
            while(posRate < 1.0f)
            {
                posRate += posAddRate;
                posAddRate *= 0.78f;
                if ( posRate > 1.0f ) {
                    posRate = 1.0f;
                }

                var posX = -1024.0f * posRate;
                bgViewPos.x = posX;
                _practiceBgView.transform.localPosition = bgViewPos;

                // Characters move 1.5 times as far as the background. For example, -226.3 for the
                // background on the first frame gives -339.5 for the characters.
                sdViewPos.x = posX * 3.0f * 0.5f;
                _sdCharaParent.localPosition = sdViewPos;

                yield return null;
            }
            yield return _practiceBgView.BlackoutBg();

            // The animation coroutine itself waits for any asset still missing.
            StartCoroutine(StartParacticeAnimation());

            yield break;
        }

        /// <summary>
        /// Mirror of BgMove. It starts from rate 1 regardless of the current position, reaches 0
        /// after 22 frames, then resets the blackout and shows the practice button again.
        /// </summary>
        private IEnumerator BgReturn()
        {
            var bgViewPos = _practiceBgView.transform.localPosition;
            var sdViewPos = _sdCharaParent.localPosition;
            var posRate = 1.0f;
            var posAddRate = 0.221f;
            while(posRate > 0.0f)
            {
                posRate -= posAddRate;
                posAddRate *= 0.78f;
                if ( posRate < 0.0f ) {
                    posRate = 0.0f;
                }

                var posX = -1024.0f * posRate;
                bgViewPos.x = posX;
                _practiceBgView.transform.localPosition = bgViewPos;

                sdViewPos.x = posX * 3.0f * 0.5f;
                _sdCharaParent.localPosition = sdViewPos;

                yield return null;
            }
            yield return _practiceBgView.BlackoutResetBg();

            _practiceButtonView.SetActivePracticeButton(true);

            yield break;
        }

        /// <summary>
        /// Core of playback. It waits for the practice root, cut-in root, practice texture and
        /// message table, then gives both roots their own material copies, with member bust-ups in
        /// slots 0 to NumberPeople-1 and the practice texture in slot 4, and plays the start
        /// section. After that it runs the state messages, loads bust-ups, waits for the wait
        /// section and shows the result messages, leaving early whenever _isPracticeAnimationStart
        /// is cleared.
        /// </summary>
        private IEnumerator StartParacticeAnimation()
        {
            // Polls every frame with no limit.
            while ( _rootPractice == null || _rootCutIn == null || 
                _practiceTexture == null || _practiceMesssageData == null ) {
                string log = "startParacticeAnimation() Wait Null\n";
                log += "_rootPractice = " + _rootPractice + "\n";
                log += "_rootCutIn = " + _rootCutIn + "\n";
                log += "_practiceTexture = " + _practiceTexture + "\n";
                log += "_practiceMesssageData = " + _practiceMesssageData + "\n";
                yield return null;
            }

            //各テーブルがそれぞれ1枚のテクスチャを使用するので、専用の使用テーブルマテリアルを生成する
            Material[] practiceTableMaterial = _rootPractice.TableMaterialCopy();
            _rootPractice.TableMaterialChange(practiceTableMaterial, true,//table1
                practiceTableMaterial, true,//table2
                practiceTableMaterial);//table3
            Material[] cutinTableMaterial = _rootCutIn.TableMaterialCopy();
            _rootCutIn.TableMaterialChange(cutinTableMaterial, true,//table1
                cutinTableMaterial, true,//table2
                cutinTableMaterial);//table3

            for ( int i = 0; i < _practiceExecute.NumberPeople; i++ ) {
                // Slot i receives the texture of the i-th member in result order, through
                // _practiceCharaIndex.
                var bustupTexture = (Texture2D)_practiceCharaViewArray[_practiceCharaIndex[i]].GetCharaTexture();
                _rootPractice.TextureChangeTableMaterial(i, bustupTexture);
                _rootCutIn.TextureChangeTableMaterial(i, bustupTexture);
            }
            _rootPractice.TextureChangeTableMaterial(4, _practiceTexture);
            _rootCutIn.TextureChangeTableMaterial(4, _practiceTexture);
            

            _rootPractice.gameObject.SetActive(true);
            // Animation index is NumberPeople - 1, so one member plays index 0 and three play
            // index 2. Every later AnimationPlay uses the same index.
            _rootPractice.AnimationPlay(_practiceExecute.NumberPeople-1, 1, -1, 0, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                            "_start", 0, "_end", int.MaxValue);
            _practiceAnimationMode = PracticeAnimationMode.Start;

            _practiceMaskGroup.SetActive(true);
            _infomationView.gameObject.SetActive(true);
            _infomationView.init();

            _isPracticeAnimationStart = true;

            // Waits one frame after playback starts before the message loop begins.
            yield return null;

            _loopCreateInfomationStateMessage = LoopCreateInfomationStateMessage();
            StartCoroutine(_loopCreateInfomationStateMessage);

            yield return StartCoroutine(LoadCharaBustUp());

            HideDataLoading();

            int timeOut = 600; // 10秒
            // Waits for the wait section, normally started by the script-wait-start marker. After
            // 600 frames, if the bust-ups are loaded, it jumps to the wait section itself;
            // otherwise it allows another 300 frames and checks again, so the checks fall at 600,
            // 900, 1200 and so on until loading ends.
            while ( _isPracticeAnimationWaitStart == false ) {
                timeOut--;
                if ( timeOut == 0 ) {
                    if ( _isPracticeLoadEnd == true ) {
                        _rootPractice.AnimationPlay(_practiceExecute.NumberPeople-1, -1, -1, 0, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                                        "label_wait_start", 0, "_end", int.MaxValue);
                        _rootPractice.RateSpeed = 1.0f;
                        _practiceAnimationMode = PracticeAnimationMode.Wait;
                        _isPracticeAnimationWaitStart = true;
                    }
                    else {
                        timeOut = 300;//5秒待つ
                    }
                }
                yield return null;

                // Leaves if the player has skipped to the results.
                if ( _isPracticeAnimationStart == false ) {
                    yield break;
                }
            }

            if ( _loopCreateInfomationStateMessage != null ) {
                StopCoroutine(_loopCreateInfomationStateMessage);
                _loopCreateInfomationStateMessage = null;
            }

            //カメラにある子階層(各キャラクターが表示される場所)を用意
            Transform charaDisplayParent = _rootPractice.transform.FindChild("Camera_1");
            int charaId1 = 0;
            int charaId2 = 0;
            int charaId3 = 0;
            Transform charaTarget1 = null;
            Transform charaTarget2 = null;
            Transform charaTarget3 = null;
            // Ids and display targets are filled only for members present; the rest stay 0 and
            // null.
            if( _practiceExecute.NumberPeople >= 1 ) {
                charaId1 = _practiceCharaViewArray[_practiceCharaIndex[0]].CharaId;
                charaTarget1 = charaDisplayParent.FindChild("character1_display");
            }
            if( _practiceExecute.NumberPeople >= 2 ) {
                charaId2 = _practiceCharaViewArray[_practiceCharaIndex[1]].CharaId;
                charaTarget2 = charaDisplayParent.FindChild("character2_display");
            }
            if( _practiceExecute.NumberPeople >= 3 ) {
                charaId3 = _practiceCharaViewArray[_practiceCharaIndex[2]].CharaId;
                charaTarget3 = charaDisplayParent.FindChild("character3_display");
            }

            _createInfomationResultMessage = _infomationView.CreateInfomationResultMessage(_practiceExecute, charaId1, charaId2, charaId3, charaTarget1, charaTarget2, charaTarget3);
            // Kept in the field while it is yielded on, so OnPracticeResultStart can stop it.
            yield return _createInfomationResultMessage;

            if ( _isPracticeAnimationStart == false ) {
                yield break;
            }

            // Null here if OnPracticeResultStart cleared it; the per-member messages are then
            // skipped.
            if ( _createInfomationResultMessage != null ) {
                for ( int charaIndex = 0; charaIndex < _practiceExecute.NumberPeople; charaIndex++ ) {
                    var charaId = _practiceCharaViewArray[_practiceCharaIndex[charaIndex]].CharaId;
                    Transform charaTarget = null;
                    if(charaIndex == 0)
                    {
                        charaTarget = charaTarget1;
                    }else if(charaIndex == 1)
                    {
                        charaTarget = charaTarget2;
                    }else if(charaIndex == 2)
                    {
                        charaTarget = charaTarget3;
                    }
                    // One parameter message per member, each anchored at that member's display
                    // target.
                    _createInfomationResultMessage = _infomationView.CreateInfomationResultMessageParam(charaId, _practiceExecute, charaTarget);
                    yield return _createInfomationResultMessage;

                    if ( _isPracticeAnimationStart == false ) {
                        yield break;
                    }
                }

                _createInfomationResultMessage = null;
            }
        }

        /// <summary>
        /// Repeats the state message for the chosen practice state until the wait section starts or
        /// the practice is skipped. When a cut-in is running, it adds the cut-in form of the
        /// message and holds until the cut-in ends, so each cut-in adds one extra message. It
        /// clears its own field when it exits.
        /// </summary>
        private IEnumerator LoopCreateInfomationStateMessage()
        {
            while ( _isPracticeAnimationStart == true && _isPracticeAnimationWaitStart == false ) {
                yield return _infomationView.CreateInfomationStateMessage(_practiceMesssageData, (int)_practiceState, _charaList, false);

                if ( _isPracticeCutInAnimationStart == true ) {
                    yield return _infomationView.CreateInfomationStateMessage(_practiceMesssageData, (int)_practiceState, _charaList, true);
                    while ( _isPracticeCutInAnimationStart == true ) {
                        yield return null;
                    }
                }
            }

            _loopCreateInfomationStateMessage = null;
        }

        /// <summary>
        /// One-member present. It sends the member and item to the GlobalPracticeLittlePresent
        /// singleton, which is re-initialized on each call, and waits for the reply in
        /// WaitLittlePresent, passing the member's SD index so the result can be placed over that
        /// member.
        /// </summary>
        public void RequestPracticeLittlePresentAPI(PracticeItemListLayoutView.ItemData itemData, int itemUseNum)
        {
            var globalPracticeLittlePresent = Amazing.Singleton<GlobalPracticeLittlePresent>.CreateInstance();

            globalPracticeLittlePresent.Init();
            
            int charaId = itemData.onePersonCharaId;
            int itemId = itemData.itemId;

            globalPracticeLittlePresent.RequestPracticeLittlePresentAPI(charaId, itemId, itemUseNum);

            StartCoroutine(WaitLittlePresent(globalPracticeLittlePresent, itemData.onePersonCharaIndex));
        }

        /// <summary>
        /// Polls without a time limit. It then updates the held count of the returned item and
        /// shows the result over the member using result view 0.
        /// </summary>
        private IEnumerator WaitLittlePresent(GlobalPracticeLittlePresent littlePresent, int charaIndex)
        {
            while ( littlePresent.IsEndAPI == false ) {
                yield return null;
            }

            PracticeLittlePresent resultData = littlePresent.PracticeResultData;
            ItemResponse item = resultData.Item;
            
            _littlePresentView.UpdateItemList(item.itemId, item.itemNum);
            
            SdCharaController sdController = _practiceScene.SdController;

            Transform charaTransform = sdController.GetCharaTransform(charaIndex);
            _littlePresentResultParamView[0].SetLittlePresentResult(resultData, charaTransform);
            
            EndLittlePresentTutorial();
        }

        /// <summary>
        /// Two-member form. Both ids and both SD indexes come from the item data.
        /// </summary>
        public void RequestPracticeLittlePresent2API(PracticeItemListLayoutView.ItemData itemData, int itemUseNum)
        {
            var globalPracticeLittlePresent = Amazing.Singleton<GlobalPracticeLittlePresent>.CreateInstance();

            globalPracticeLittlePresent.Init();
            
            int charaIdA = itemData.onePersonCharaId;
            int charaIdB = itemData.twoPersonCharaId;
            int itemId = itemData.itemId;

            globalPracticeLittlePresent.RequestPracticeLittlePresent2API(charaIdA, charaIdB, itemId, itemUseNum);

            StartCoroutine(WaitLittlePresent2(globalPracticeLittlePresent, itemData.onePersonCharaIndex, itemData.twoPersonCharaIndex));
        }

        /// <summary>
        /// After updating the item count, shows one result per person returned: person 0 at
        /// charaIndex1 and person 1 at charaIndex2, using result views 0 and 1. The emblem and
        /// Allavo map notices then run before the tutorial hook.
        /// </summary>
        private IEnumerator WaitLittlePresent2(GlobalPracticeLittlePresent littlePresent, int charaIndex1, int charaIndex2)
        {
            while ( littlePresent.IsEndAPI == false ) {
                yield return null;
            }

            Allavo.Domain.Practice.PracticeLittlePresent2 resultData = littlePresent.PracticeResult2Data;
            ItemResponse item = resultData.Item;
            
            _littlePresentView.UpdateItemList(item.itemId, item.itemNum);
            

            SdCharaController sdController = _practiceScene.SdController;

            int loopCount = resultData.PersonNum;
            for ( int i = 0; i < loopCount; i++ ) {
                int charaIndex = (i==0)? charaIndex1 : charaIndex2;
                Transform charaTransform = sdController.GetCharaTransform(charaIndex);
                _littlePresentResultParamView[i].SetLittlePresent2Result(i, resultData, charaTransform);
            }
            yield return StartCoroutine(_practiceScene.ShowEmblemNotice());
            yield return StartCoroutine(_practiceScene.ShowAllavoMapNotice(littlePresent.PracticeResult2Data.AllavoMapCharas, littlePresent.PracticeResult2Data.AllavoMapCostumes));
                
            EndLittlePresentTutorial();
        }

        /// <summary>
        /// Handles text markers from the practice and cut-in animations. Practice markers loop the
        /// practice section until the bust-ups are loaded and no cut-in is running, then play the
        /// end section once. The wait marker switches to the wait section once. On a successful
        /// result, the cut-in markers start and end the cut-in. Sound markers load and play the SE
        /// or voice numbered by the marker.
        /// </summary>
        private void UserDataCallBack(Script_SpriteStudio_Root InstanceRoot,
        string PartsName,
        int PartsID,
        int AnimationNo,
        int FrameNoDecode,
        int FrameNoKeyData,
        Library_SpriteStudio.Data.AttributeUserData Data,
        bool FlagWayBack)
        {
            string log = "【UserDataCallBack】";
            log += "InstanceRoot = " + InstanceRoot + "\n";
            log += "PartsName = " + PartsName + "\n";
            log += "PartsID = " + PartsID + "\n";
            log += "AnimationNo = " + AnimationNo + "\n";
            log += "FrameNoDecode = " + FrameNoDecode + "\n";
            log += "FrameNoKeyData = " + FrameNoKeyData + "\n";
            log += "Data = " + Data + "\n";
            log += "Data.Text = " + Data.Text + "\n";
            log += "Data.NumberInt = " + Data.NumberInt + "\n";
            log += "FlagWayBack = " + FlagWayBack + "\n";
            string text = Data.Text;
            // Entry point into the looping practice section.
            if ( text == "script-practice-start" ) {
                _rootPractice.AnimationPlay(_practiceExecute.NumberPeople-1, -1, -1, 0, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                                "label_practice_start", 0, "label_practice_end", int.MaxValue);
            }else
            if ( text == "script-practice-end" ) {
                // Leaves the loop only once, because mode End stops a second end marker from
                // restarting the end section. While loading or a cut-in continues, the section
                // repeats; for example, if a cut-in is still running at the end marker, the loop
                // plays one more time.
                if ( _isPracticeLoadEnd == true &&
                    _isPracticeCutInAnimationStart == false &&
                    _practiceAnimationMode != PracticeAnimationMode.End ) {
                    _rootPractice.AnimationPlay(_practiceExecute.NumberPeople-1, -1, -1, 0, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                                    "label_practice_end", 0, "_end", int.MaxValue);
                    _practiceAnimationMode = PracticeAnimationMode.End;
                }
                else {
                    _rootPractice.AnimationPlay(_practiceExecute.NumberPeople-1, -1, -1, 0, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                                    "label_practice_start", 0, "label_practice_end", int.MaxValue);
                }
            }else
            if ( text == "script-wait-start" ) {
                // Sets the same state as the timeout in StartParacticeAnimation, and is guarded so
                // that only the first of the two takes effect.
                if ( _practiceAnimationMode != PracticeAnimationMode.Wait ) {
                    _rootPractice.AnimationPlay(_practiceExecute.NumberPeople-1, -1, -1, 0, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                                    "label_wait_start", 0, "_end", int.MaxValue);
                    _rootPractice.RateSpeed = 1.0f;
                    _practiceAnimationMode = PracticeAnimationMode.Wait;
                    _isPracticeAnimationWaitStart = true;
                }
            }

            // Cut-in markers are acted on only for successful results, and only while a result
            // exists.
            if ( _practiceExecute != null && _practiceExecute.IsSuccess == true ) {
                if ( text == "script-cutin" ) {
                    _isPracticeCutInAnimationStart = true;
                    // Uses the same animation index as the practice root.
                    _rootCutIn.AnimationPlay(_practiceExecute.NumberPeople-1, 1, -1, 0, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                                "", int.MinValue, "", int.MaxValue);
                }
                else if ( text == "script-cutinend" ) {
                    _isPracticeCutInAnimationStart = false;
                }
            }
            if ( text == "play-se" ) {
                // The SE or voice id comes from the marker's NumberInt.
                StartCoroutine(_criAssetManager.LoadSE(Data.NumberInt, true));
            }
            else if ( text == "play-voice" ) {
                StartCoroutine(_criAssetManager.LoadVOICE(Data.NumberInt, true));
            }
        }

        /// <summary>
        /// Loads one asset from an SD asset bundle and passes it to the callback together with path
        /// cast to T2. On a null request or an error, it shows an alert whose retry is a fresh call
        /// of this method, so the whole load runs again and the callback fires only from a
        /// successful run; the failed call ends without calling back.
        /// </summary>
        private IEnumerator LoadSdAssetAsync<T1, T2>(string assetBundleName, string assetName, string path, System.Action<T1, T2> callback) where T1 : UnityEngine.Object
        {
            var request = AssetBundles.SdAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T1));
            
            if(request == null)
            {
                var retryCallBack = LoadSdAssetAsync<T1, T2>(assetBundleName, assetName, path, callback);
                yield return StartCoroutine(ErrorAlertViewController.ShowCoroutine(retryCallBack, 10000018, null));
                yield break;   
            }

            yield return StartCoroutine(request);

            if (request.IsError() == true )
            {
                var retryCallBack = LoadSdAssetAsync<T1, T2>(assetBundleName, assetName, path, callback);
                yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
                yield break;   
            }else
            {
                // path goes through object before the cast to T2, so the cast succeeds only when
                // T2 is string or object.
                callback(request.GetAsset<T1>(), (T2)(object)path);
            }
        }

        /// <summary>
        /// Builds the bundle name 'sd-animation-practice-' plus digits plus '.unity3d', and the
        /// asset name 'Practice-' plus the same digits, from kind, type and variation, each passed
        /// through fillZero with width 2. Loading and retries work as in LoadSdAssetAsync.
        /// </summary>
        private IEnumerator LoadPracticeAnimationAsset(int kind, int type, int variation, System.Action<GameObject> callback)
        {
            string practiceNoStr = "";
            practiceNoStr += Amazing.StringUtility.fillZero(kind, 2);
            practiceNoStr += Amazing.StringUtility.fillZero(type, 2);
            practiceNoStr += Amazing.StringUtility.fillZero(variation, 2);

            string assetBundleFileName = "sd-animation-practice-" + practiceNoStr + ".unity3d";
            string assetName = "Practice-" + practiceNoStr;

            var request = AssetBundles.SdAssetBundleManager.LoadAssetAsync(assetBundleFileName, assetName, typeof(GameObject));

            if(request == null)
            {
                var retryCallBack = LoadPracticeAnimationAsset(kind, type, variation, callback);
                yield return StartCoroutine(ErrorAlertViewController.ShowCoroutine(retryCallBack, 10000020, null));
                yield break;   
            }

            yield return StartCoroutine(request);

            if (request.IsError())
            {
                var retryCallBack = LoadPracticeAnimationAsset(kind, type, variation, callback);
                yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
                yield break;  
            }else
            {
                var asset = request.GetAsset<GameObject>();
                callback.Invoke(asset);
            }
        }

        /// <summary>
        /// Fixed bundle and asset for the cut-in, with the same retry pattern.
        /// </summary>
        private IEnumerator LoadCutInAnimationAsset(System.Action<GameObject> callback)
        {
            string assetBundleFileName = "sd-animation-cutin.unity3d";
            string assetName = "Cutin";

            var request = AssetBundles.SdAssetBundleManager.LoadAssetAsync(assetBundleFileName, assetName, typeof(GameObject));

            if(request == null)
            {
                var retryCallBack = LoadCutInAnimationAsset(callback);
                yield return StartCoroutine(ErrorAlertViewController.ShowCoroutine(retryCallBack, 10000020, null));
                yield break;   
            }

            yield return StartCoroutine(request);

            if (request.IsError())
            {
                var retryCallBack = LoadCutInAnimationAsset(callback);
                yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
                yield break;  
            }else
            {
                var asset = request.GetAsset<GameObject>();
                callback.Invoke(asset);
            }
        }

        /// <summary>
        /// Shows a one-button message popup, created once from Resources under the same parent as
        /// the Allavo status popup and then reused. Touch input is off while it is open; closing
        /// turns it back on, runs the optional callback, and hides the popup. Each call resets the
        /// text and the close callback.
        /// </summary>
        private void ShowPracticeAreatPopUp(string windowText, System.Action callback = null)
        {
            if ( _areatPopUpWindow == null ) {
                var parentTransform = _statusAllavoPopUpView.transform.parent;
                var popUp = Resources.Load("Prefabs/Gadget/PopUp") as GameObject;
                _areatPopUpWindow = (Instantiate(popUp) as GameObject).GetComponent<Allavo.View.Gadget.PopUpWindow>();
                _areatPopUpWindow.transform.SetParent(parentTransform, false);
                _areatPopUpWindow.transform.localScale = Vector3.one;
                _areatPopUpWindow.transform.localPosition = Vector3.zero;
            }

            // The message and the close button share one font size.
            int fontSize = 20;
            
            _areatPopUpWindow.Initialize();
            _areatPopUpWindow.SetButtonOne(true);
            _areatPopUpWindow.SetWindowText(windowText, fontSize);
            _areatPopUpWindow.SetCloseButtonText("閉じる", fontSize);
            _areatPopUpWindow.SetCloseOnClickCallback(
                () =>
            {
                OnPointerUp();
                if(callback != null) callback();   
                _areatPopUpWindow.UpdatePopUp(false);
            });
            _areatPopUpWindow.UpdatePopUp(true);

            OnPointerDown();
        }

        /// <summary>
        /// After a CP recovery, refreshes the CP and SStar views found in the scene. Views that are
        /// not present are skipped.
        /// </summary>
        private void CallbackUserRecoveryCpAPI()
        {
            UserCPView userCPView = FindObjectOfType<UserCPView>();
            if ( userCPView != null ) {
                userCPView.Refresh();
            }
            UserSStarView userSStarView = FindObjectOfType<UserSStarView>();
            if ( userSStarView != null ) {
                userSStarView.Refresh();
            }
        }

        #region チュートリアル制御     .

        public bool IsTutorial()
        {
            return _practiceScene.IsTutorial();
        }

        /// <summary>
        /// Sets button interactability from the scene's tutorial state. None enables everything
        /// except change member and member Allavo status; each tutorial step enables only what that
        /// step needs; unlisted states disable everything. The four type-select buttons are set
        /// only in None and the two select-wait states, and other states leave them as they were.
        /// </summary>
        public void InteractableChangeButton()
        {
            switch ( _practiceScene.TutorialState ) {
            case Scene.PracticeScene.TutorialPracticeState.None:
                _practiceButtonView.SetInteractableClubroom(true);
                _practiceButtonView.SetInteractablePracticeStart(true);
                _practiceButtonView.SetInteractablePracticeStatus(true);
                _practiceButtonView.SetInteractablePracticeAllavo(true);
                _practiceButtonView.SetInteractableLittlePresent(true);
                _practiceButtonView.SetInteractableLittlePresentClose(true);
                _practiceButtonView.SetInteractableParade(true);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                _practiceSelectShootButton.interactable = true;
                _practiceSelectDribbleButton.interactable = true;
                _practiceSelectPassButton.interactable = true;
                _practiceSelectDefenseButton.interactable = true;
                break;
            // While members are being placed, every main button is off.
            case Scene.PracticeScene.TutorialPracticeState.OneInGroundArea:
            case Scene.PracticeScene.TutorialPracticeState.TwoInGroundArea:
                _practiceButtonView.SetInteractableClubroom(false);
                _practiceButtonView.SetInteractablePracticeStart(false);
                _practiceButtonView.SetInteractablePracticeStatus(false);
                _practiceButtonView.SetInteractablePracticeAllavo(false);
                _practiceButtonView.SetInteractableLittlePresent(false);
                _practiceButtonView.SetInteractableLittlePresentClose(false);
                _practiceButtonView.SetInteractableParade(false);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                break;
            // Only the practice start button is on.
            case Scene.PracticeScene.TutorialPracticeState.PracticeStartWait:
                _practiceButtonView.SetInteractableClubroom(false);
                _practiceButtonView.SetInteractablePracticeStart(true);
                _practiceButtonView.SetInteractablePracticeStatus(false);
                _practiceButtonView.SetInteractablePracticeAllavo(false);
                _practiceButtonView.SetInteractableLittlePresent(false);
                _practiceButtonView.SetInteractableLittlePresentClose(false);
                _practiceButtonView.SetInteractableParade(false);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                break;
            // Only Shoot is selectable in the type-select popup.
            case Scene.PracticeScene.TutorialPracticeState.PracticeSelectShootWait:
                _practiceButtonView.SetInteractableClubroom(false);
                _practiceButtonView.SetInteractablePracticeStart(false);
                _practiceButtonView.SetInteractablePracticeStatus(false);
                _practiceButtonView.SetInteractablePracticeAllavo(false);
                _practiceButtonView.SetInteractableLittlePresent(false);
                _practiceButtonView.SetInteractableLittlePresentClose(false);
                _practiceButtonView.SetInteractableParade(false);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                _practiceSelectShootButton.interactable = true;
                _practiceSelectDribbleButton.interactable = false;
                _practiceSelectPassButton.interactable = false;
                _practiceSelectDefenseButton.interactable = false;
                break;
            // Only Defense is selectable in the type-select popup.
            case Scene.PracticeScene.TutorialPracticeState.PracticeSelectDefenseWait:
                _practiceButtonView.SetInteractableClubroom(false);
                _practiceButtonView.SetInteractablePracticeStart(false);
                _practiceButtonView.SetInteractablePracticeStatus(false);
                _practiceButtonView.SetInteractablePracticeAllavo(false);
                _practiceButtonView.SetInteractableLittlePresent(false);
                _practiceButtonView.SetInteractableLittlePresentClose(false);
                _practiceButtonView.SetInteractableParade(false);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                _practiceSelectShootButton.interactable = false;
                _practiceSelectDribbleButton.interactable = false;
                _practiceSelectPassButton.interactable = false;
                _practiceSelectDefenseButton.interactable = true;
                break;
            // Only the status and Allavo steps are on.
            case Scene.PracticeScene.TutorialPracticeState.PracticeResult:
                _practiceButtonView.SetInteractableClubroom(false);
                _practiceButtonView.SetInteractablePracticeStart(false);
                _practiceButtonView.SetInteractablePracticeStatus(true);
                _practiceButtonView.SetInteractablePracticeAllavo(true);
                _practiceButtonView.SetInteractableLittlePresent(false);
                _practiceButtonView.SetInteractableLittlePresentClose(false);
                _practiceButtonView.SetInteractableParade(false);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                break;
            case Scene.PracticeScene.TutorialPracticeState.PracticeTop:
                _practiceButtonView.SetInteractableClubroom(false);
                _practiceButtonView.SetInteractablePracticeStart(false);
                _practiceButtonView.SetInteractablePracticeStatus(true);
                _practiceButtonView.SetInteractablePracticeAllavo(true);
                _practiceButtonView.SetInteractableLittlePresent(false);
                _practiceButtonView.SetInteractableLittlePresentClose(false);
                _practiceButtonView.SetInteractableParade(false);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                break;
            // Only the little-present button is on.
            case Scene.PracticeScene.TutorialPracticeState.LittlePresentButton:
                _practiceButtonView.SetInteractableClubroom(false);
                _practiceButtonView.SetInteractablePracticeStart(false);
                _practiceButtonView.SetInteractablePracticeStatus(false);
                _practiceButtonView.SetInteractablePracticeAllavo(false);
                _practiceButtonView.SetInteractableLittlePresent(true);
                _practiceButtonView.SetInteractableLittlePresentClose(false);
                _practiceButtonView.SetInteractableParade(false);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                break;
            case Scene.PracticeScene.TutorialPracticeState.LittlePresentChara:
            case Scene.PracticeScene.TutorialPracticeState.LittlePresentChara2:
                _practiceButtonView.SetInteractableClubroom(false);
                _practiceButtonView.SetInteractablePracticeStart(false);
                _practiceButtonView.SetInteractablePracticeStatus(false);
                _practiceButtonView.SetInteractablePracticeAllavo(false);
                _practiceButtonView.SetInteractableLittlePresent(false);
                _practiceButtonView.SetInteractableLittlePresentClose(false);
                _practiceButtonView.SetInteractableParade(false);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                break;
            // The little-present button is on again, as in LittlePresentButton.
            case Scene.PracticeScene.TutorialPracticeState.LittlePresentEnd:
                _practiceButtonView.SetInteractableClubroom(false);
                _practiceButtonView.SetInteractablePracticeStart(false);
                _practiceButtonView.SetInteractablePracticeStatus(false);
                _practiceButtonView.SetInteractablePracticeAllavo(false);
                _practiceButtonView.SetInteractableLittlePresent(true);
                _practiceButtonView.SetInteractableLittlePresentClose(false);
                _practiceButtonView.SetInteractableParade(false);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                break;
            default:
                _practiceButtonView.SetInteractableClubroom(false);
                _practiceButtonView.SetInteractablePracticeStart(false);
                _practiceButtonView.SetInteractablePracticeStatus(false);
                _practiceButtonView.SetInteractablePracticeAllavo(false);
                _practiceButtonView.SetInteractableLittlePresent(false);
                _practiceButtonView.SetInteractableLittlePresentClose(false);
                _practiceButtonView.SetInteractableParade(false);
                _practiceButtonView.SetInteractableChangeMember(false);
                _practiceButtonView.SetInteractableMemberAllavoStatus(false);
                break;
            }
        }

        /// <summary>
        /// Tutorial hooks: each one moves the scene to Block only when it is in the state that the
        /// action completes, and does nothing in any other state.
        /// </summary>
        public void OnPracticeStartTutorial()
        {
            if ( _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.PracticeStartWait ) {
                _practiceScene.ChangeTutorialState(Scene.PracticeScene.TutorialPracticeState.Block);
            }
        }

        public void OnPracticeSelectTutorial()
        {
            if ( _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.PracticeSelectShootWait ||
                _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.PracticeSelectDefenseWait ) {
                _practiceScene.ChangeTutorialState(Scene.PracticeScene.TutorialPracticeState.Block);
            }
        }

        /// <summary>
        /// Both this hook and startPracticeResultTutorial advance from PracticeResult; whichever
        /// runs first moves it to Block, and the second then finds another state.
        /// </summary>
        public void startPracticeAnimationEndTutorial()
        {
            if ( _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.PracticeResult ) {
                _practiceScene.ChangeTutorialState(Scene.PracticeScene.TutorialPracticeState.Block);
            }
        }

        public void startPracticeResultTutorial()
        {
            if ( _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.PracticeResult ) {
                _practiceScene.ChangeTutorialState(Scene.PracticeScene.TutorialPracticeState.Block);
            }
        }

        public void OnPracticeStatusTutorial()
        {
            if ( _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.PracticeTop ) {
                _practiceScene.ChangeTutorialState(Scene.PracticeScene.TutorialPracticeState.Block);
            }
        }

        public void OnLittlePresentButtonTutorial()
        {
            if ( _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.LittlePresentButton ) {
                _practiceScene.ChangeTutorialState(Scene.PracticeScene.TutorialPracticeState.Block);
            }
        }

        /// <summary>
        /// Either member-selection state advances.
        /// </summary>
        public void OnLittlePresentCharaTutorial()
        {
            if ( _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.LittlePresentChara ||
                _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.LittlePresentChara2 ) {
                _practiceScene.ChangeTutorialState(Scene.PracticeScene.TutorialPracticeState.Block);
            }
        }

        public void OnLittlePresentNumTutorial()
        {
            if ( _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.LittlePresentNum ) {
                _practiceScene.ChangeTutorialState(Scene.PracticeScene.TutorialPracticeState.Block);
            }
        }

        public void EndLittlePresentTutorial()
        {
            if ( _practiceScene.TutorialState == Scene.PracticeScene.TutorialPracticeState.LittlePresentEnd ) {
                _practiceScene.ChangeTutorialState(Scene.PracticeScene.TutorialPracticeState.Block);
            }
        }

        #endregion

    }
}
