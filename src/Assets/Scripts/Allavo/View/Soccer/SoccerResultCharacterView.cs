/*
 * Builds and runs the character section of the soccer result screen. Initialize reads SoccerEnd
 * from GlobalSoccerEnd and creates a SoccerResultCharacter for each result character and a
 * SoccerResultMob for each mob id in the team. It also registers costume waza entries, fills the
 * reward pop-up and, when map data is present, creates the map pop-up. Callers then wait on
 * IsCharacterReady, which counts the CountingReady reports from the child objects, run
 * StartCharacterResult, and call UpdateResultCharacterDisplay every frame until all level
 * animations finish and the buttons unlock. SetCloseCallback chains the reward pop-up, the
 * optional map pop-up and the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Soccer;
using Allavo.View.Adv;
using Allavo.View.Common;
using Allavo.Data.Master;
using Allavo.View.Gadget;
using Allavo.View.Practice;
using Allavo.View.AllavoMap;

namespace Allavo.View.Soccer {
    public class SoccerResultCharacterView : ViewMonoBehaviour {
        [SerializeField] private SoccerResultCharacter _resultCharacterPrefab = null;
        [SerializeField] private SoccerResultMob _resultMobPrefab = null;
        [SerializeField] private BandInfoBar _bandInfobar = null;

        [SerializeField] private CostumeWazaUseLvPopUpControl _costumeWazaLvUpController;

        [SerializeField] private PracticeStatusAllavoResultView _practicesStatusAllavoResultView = null;
        [SerializeField] private ResultGetObjectPopUpWindowView _resultGetPopUpView = null;
        [SerializeField] private GameObject _resultTeam = null;
        [SerializeField] private GameObject _leaderIcon = null;
        [SerializeField] private GameObject _allavoMapAutoOpenPopUpWindowPrefab = null;

        [SerializeField] private GameObject _panelAllavoResult = null;
        [SerializeField] private Button _practiceButton = null;
        [SerializeField] private Button _soccerEndButton;
        [SerializeField] private Button _buttonAllavoResultNext;


        // 内部データ
        private SoccerEnd _soccerResultData = null;
        private List<SoccerResultCharacter> _resultCharacters = null;
        private List<SoccerResultMob> _resultMobCharacters = null;
        /// <summary>
        /// Ids collected by LoadCharaAllavoBustUpIcon and handed to the Allavo result view in
        /// StartCharacterResult.
        /// </summary>
        private List<int> _mangaCharaIdList = null;
        private AllavoMapAutoOpenPopUpWindow _allavoMapAutoOpenPopUpWindow = null;

        /// <summary>
        /// Set by StartCharacterResult; UpdateResultCharacterDisplay does nothing until then.
        /// </summary>
        private bool _isCharaResultStart = false;
        /// <summary>
        /// Latched once every character reports done, so the per-frame update stops and the
        /// end-of-result actions run only once.
        /// </summary>
        private bool _isCharaLvUpEnd = false;
        private int _resultCounter = 0;
        private int _resultWaitCounter = 0;
        /// <summary>
        /// Incremented by each child through CountingReady and compared against the total child
        /// count in IsCharacterReady.
        /// </summary>
        private int _readyCounter = 0;

        
        public void Initialize() {
            _soccerResultData = GlobalSoccerEnd.Instance.SoccerResultData;

            _panelAllavoResult.SetActive(false);
            _practiceButton.gameObject.SetActive(true);
            _practiceButton.interactable = false; // リザルト画面終了まで操作不可能にする
            _soccerEndButton.interactable = false;

            _resultCharacters = new List<SoccerResultCharacter>();
            _resultMobCharacters = new List<SoccerResultMob>();

            // 試合に負けた場合には練習ボタンを表示しない
            if (!_soccerResultData.isLose()) {
                // The practice button stays visible only when isLose() is true.
                _practiceButton.gameObject.SetActive(false);
            }

            // コスチュームわざLVUP
            _costumeWazaLvUpController.gameObject.SetActive(true);

            // Every id in ReleaseWazaCharaIdList is registered; IsEntry is checked later to decide
            // whether to wait for the waza pop-up and show it.
            for (int i = 0; i < _soccerResultData.ReleaseWazaCharaIdList.Count; i++) {
                _costumeWazaLvUpController.Entry(_soccerResultData.ReleaseWazaCharaIdList[i]);
            }

            // The child objects must exist before IsCharacterReady runs, because its target count
            // is the size of these lists.
            InitializeCharactersObject();
            LoadCharaAllavoBustUpIcon();
            // The number shown in the info bar comes from AddCharaAllavo.
            _bandInfobar.SetInfoText(string.Format("ふたりのキズナが{0}深まった！", _soccerResultData.AddCharaAllavo));

            // 獲得報酬表示の設定
            _resultGetPopUpView.Init();
            _resultGetPopUpView.SetCloseButtonText("試合結果をおわる", 20);
            for (int i = 0; i < _soccerResultData.AddRewardList.Count; i++) {
                var rewardObj = _soccerResultData.AddRewardList[i];

                _resultGetPopUpView.Add(rewardObj.objectType, rewardObj.objectId, rewardObj.objectNum);
            }

            string textMessage = string.Empty;
            // The message depends on whether any reward reached the pop-up, so it can only be
            // chosen after the Add loop.
            if (_resultGetPopUpView.IsAddedObject) {
                textMessage = "以下のものを取得しました　(所持数が限界を超えた場合ポストに送られます)";
            } else { // 0個
                textMessage = "取得した報酬はありません";
            }

            // 獲得報酬表示の値設定
            _resultGetPopUpView.SetPostData(this, textMessage);
            // The reward pop-up is configured now but stays hidden until SetCloseCallback calls
            // UpdatePopUp.
            _resultGetPopUpView.gameObject.SetActive(false);

            // キズナドロップ
            if(_soccerResultData.AllavoMapCharas.Length > 0 || _soccerResultData.AllavoMapCostumes.Length > 0) {
                // The map pop-up exists only when there are map characters or costumes;
                // SetCloseCallback checks it against null to pick the close chain.
                _allavoMapAutoOpenPopUpWindow = UIUtil.Instantiate<AllavoMapAutoOpenPopUpWindow>(_allavoMapAutoOpenPopUpWindowPrefab, transform.parent.transform, false);
                _allavoMapAutoOpenPopUpWindow.Init();
            }
        }

        /// <summary>
        /// Yields each frame until every character and mob has called CountingReady. If any waza
        /// entry exists, it then also waits until the waza controller finishes loading. Mobs
        /// skipped for a low id were never created, so they are not waited for.
        /// </summary>
        public IEnumerator IsCharacterReady() {
            // キャラクターのアイコンがロードしきったら
            while (_readyCounter < (_resultCharacters.Count + _resultMobCharacters.Count)) {
                yield return false;
            }
            // わざLVがある時は、その表示が終わるのも待つ
            if (_costumeWazaLvUpController.IsEntry) {
                while (!_costumeWazaLvUpController.IsLoadEnd) {
                    yield return false;
                }
            }
        }

        public void CountingReady() {
            _readyCounter++;
        }

        /// <summary>
        /// On anything but a win, goes straight to the level display. On a win, shows the Allavo
        /// panel and waits until its next button is pressed (which plays sound effect 1), then
        /// hides the panel and lets the level display start.
        /// </summary>
        public IEnumerator StartCharacterResult() {
            // 失敗時はスキップ
            if (!_soccerResultData.isWin()) {
                _isCharaResultStart = true;
                yield break;
            }

            // キズナアイコン読み込み
            _practicesStatusAllavoResultView.DisplaySoccerResult(_mangaCharaIdList);

            _bandInfobar.ShowBandInfoBar();
            var allavoResultEndFlag = false;
            _panelAllavoResult.SetActive(true);
            _buttonAllavoResultNext.onClick.AddListener(() => {
                Singleton<AudioManager>.Instance.PlaySE(1);
                allavoResultEndFlag = true;
            });
            while (!allavoResultEndFlag) {
                yield return null;
            }
            _panelAllavoResult.SetActive(false);
            _practicesStatusAllavoResultView.Hide();
            _isCharaResultStart = true;
        }

        /// <summary>
        /// Per-frame driver: on every call it recounts how many characters are done and how many
        /// are waiting on a scroll. Every character is updated before any is released, and scrolls
        /// start only when all are waiting, so the panels move in step. With an empty list both
        /// counts are 0 &gt;= 0, so the section ends on the first call.
        /// </summary>
        public void UpdateResultCharacterDisplay() {
            if (!_isCharaResultStart) {
                return;
            }

            if (!_isCharaLvUpEnd) {
                _resultCounter = 0;
                _resultWaitCounter = 0;

                for (int i = 0; i < _resultCharacters.Count; i++) {
                    _resultCounter += (_resultCharacters[i].UpdateCharacter()) ? 1 : 0;
                    _resultWaitCounter += (_resultCharacters[i].IsWaiting()) ? 1 : 0;
                }
                // 待ち状態が同じ数値であると保障できないため、こうする
                if (_resultWaitCounter >= _resultCharacters.Count) {
                    for (int i = 0; i < _resultCharacters.Count; i++) {
                        _resultCharacters[i].StartScroll();
                    }
                }

                // Runs once: shows the waza pop-up if any entries exist and unlocks both buttons.
                if (_resultCounter >= _resultCharacters.Count) {
                    if (_costumeWazaLvUpController.IsEntry) {
                        _costumeWazaLvUpController.ShowPopUp();
                    }

                    _soccerEndButton.interactable = true;
                    _practiceButton.interactable = true; // リザルト画面終了時に操作可能にする
                    _isCharaLvUpEnd = true;
                }
            }
        }

        /// <summary>
        /// With a map pop-up, closing the reward pop-up configures and shows the map pop-up, and
        /// only closing that one runs callback. Without a map pop-up, closing the reward pop-up
        /// runs callback directly. In both cases the reward pop-up is shown at once.
        /// </summary>
        public void SetCloseCallback(Action callback) {
            if(_allavoMapAutoOpenPopUpWindow != null) {
                _resultGetPopUpView.SetCloseOnClickCallback(() => {
                    _allavoMapAutoOpenPopUpWindow.SetOnClickAllavoMapButtonCallback(() => {
                        // Choosing the map button sets the displayed story id to -1 and clears the
                        // new-story flag.
                        GlobalData.Instance.StoryUser.SetDisplayStoryId(-1);
                        GlobalData.Instance.StoryUser.SetNewStoryFlag(false);
                    });
                    _allavoMapAutoOpenPopUpWindow.CreateAllavoMapChara(_soccerResultData.AllavoMapCharas);
                    _allavoMapAutoOpenPopUpWindow.CreateAllavoMapCostume(_soccerResultData.AllavoMapCostumes);
                    _allavoMapAutoOpenPopUpWindow.SetCloseOnClickCallback(() => {
                        callback();
                    });
                    // When IsPlayingEndAdv is set, every map button is deactivated before the
                    // window is shown.
                    if(_soccerResultData.IsPlayingEndAdv)
                        _allavoMapAutoOpenPopUpWindow.DeactiveAllAllavoMapButton();
                    _allavoMapAutoOpenPopUpWindow.Show();
                });
                _resultGetPopUpView.UpdatePopUp(true);
            } else {
                _resultGetPopUpView.SetCloseOnClickCallback(() => {
                    callback();
                });
                _resultGetPopUpView.UpdatePopUp(true);
            }
        }

        // キャラクター、モブの表示設定とお互いの画面表示位置とリスト生成
        private void InitializeCharactersObject() {
            // Each character is parented under _resultTeam before Initialize, which also starts
            // its icon load and its readiness report.
            for (int i = 0; i < _soccerResultData.ResultCharacters.Count; i++) {
                ResultCharacter resultCharacter = _soccerResultData.ResultCharacters[i];
                SoccerResultCharacter resultObject = Instantiate<SoccerResultCharacter>(_resultCharacterPrefab);
                resultObject.transform.SetParent(_resultTeam.transform, false);
                resultObject.Initialize(resultCharacter, this);

                _resultCharacters.Add(resultObject);

                // リーダーは一人のはず
                if (resultCharacter.CharaId == _soccerResultData.SoccerPlayingTeam.LeaderCharaId) {
                    // The single leader icon is reparented, not copied, so it ends up under the
                    // last character whose id matches.
                    _leaderIcon.transform.SetParent(resultObject.transform, false);
                    _leaderIcon.SetActive(true);
                }
            }

            // Mob panels come from member and bench ids together; only ids at or above
            // MOB_CHARACTER_START_ID get a panel, so only those count toward readiness.
            List<int> mobCharaIdList = new List<int>();
            mobCharaIdList.AddRange(_soccerResultData.SoccerPlayingTeam.MemberCharaIdList);
            mobCharaIdList.AddRange(_soccerResultData.SoccerPlayingTeam.BenchCharaIdList);
            for (int i = 0; i < mobCharaIdList.Count; i++) {
                if (mobCharaIdList[i] < Allavo.Core.Define.MOB_CHARACTER_START_ID) {
                    continue;
                }
                SoccerResultMob resultObject = Instantiate<SoccerResultMob>(_resultMobPrefab);
                resultObject.Initialize(mobCharaIdList[i], this);
                resultObject.transform.SetParent(_resultTeam.transform, false);
                _resultMobCharacters.Add(resultObject);
            }
        }

        private void LoadCharaAllavoBustUpIcon() {
            // Only builds _mangaCharaIdList, keeping ids whose affiliation is 1 and whose relation
            // is 1, 2 or 3; StartCharacterResult passes the list to DisplaySoccerResult.
            _mangaCharaIdList = new List<int>();
            for (int i = 0; i < _soccerResultData.SoccerMangaResponse.charaDataList.Count; i++) {
                var charaData = _soccerResultData.SoccerMangaResponse.charaDataList[i];
                if ((charaData.affiliation == 1 && charaData.relation == 1) || // 付き合ってる
                    (charaData.affiliation == 1 && charaData.relation == 2) || // 結婚してる
                    (charaData.affiliation == 1 && charaData.relation == 3)) { // 好感度マックス
                    _mangaCharaIdList.Add(charaData.charaId);
                }
            }
        }
    }
}
