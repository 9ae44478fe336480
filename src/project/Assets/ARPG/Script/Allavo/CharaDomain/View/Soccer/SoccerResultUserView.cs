/*
 * Drives the player-rank part of the soccer result screen. Initialize reads the result stored in
 * the GlobalSoccerEnd singleton and builds the rank slider with its SliderLevelUp helper. It also
 * starts loading the leader cut-in as a coroutine, primes the level-up cut-in, and fills the
 * score, event point and skill panels. UpdateLevelDisplay is then called repeatedly: after a wait
 * it moves the slider, and the helper's callback raises the shown rank and plays the cut-in,
 * during which the slider pauses. When the slider stops with a level-up pending, or EndUserLvUp
 * forces the end, the strategy parameter pop-up opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using GadgetDomain = Allavo.Domain.Gadget;
using SoccerDomain = Allavo.Domain.Soccer;
using CoreDomain = Allavo.Domain.Core;
using CharaDomain = Allavo.Domain.Chara;
using TeamDomain = Allavo.Domain.Team;
using MasterData = Allavo.Data.Master;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;


namespace Allavo.View.Soccer
{
    public class SoccerResultUserView : ViewMonoBehaviour
    {
        #region Serialize Fields

        /// <summary>
        /// 結果画面.
        /// </summary>
        [SerializeField]
        private Scene.SoccerResultScene _resultScene = null;

        /// <summary>
        /// ユーザレベルスライダ.
        /// </summary>
        [SerializeField]
        private Slider _sliderUserLv = null;

        /// <summary>
        /// ユーザーレベル.
        /// </summary>
        [SerializeField]
        private GameObject _userLevel = null;

        /// <summary>
        /// ユーザーレベルText.
        /// </summary>
        [SerializeField]
        private Text _userLvText = null;

        /// <summary>
        /// ユーザーレベルカットインの管理クラス.
        /// </summary>
        [SerializeField]
        private SoccerResultUserLvCutIn _userLvCutInView = null;

        /// <summary>
        /// サッカー結果画面：リーダーチェンジ.
        /// </summary>
        [SerializeField]
        private LeaderCutInView _leaderCutInView = null;

        /// <summary>
        /// 詳細表示の経験値.
        /// </summary>
        [SerializeField]
        private Text _detailScoreExpText = null;

        /// <summary>
        /// 詳細表示MPスコア.
        /// </summary>
        [SerializeField]
        private Text _detailScoreMPText = null;

        /// <summary>
        /// 詳細表示EMPスコアオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _detailEMPObject = null;

        /// <summary>
        /// 詳細表示EMPスコア.
        /// </summary>
        [SerializeField]
        private Text _detailScoreEMPText = null;
        /// <summary>
        /// 所持スキル5つのボタン
        /// </summary>
        [SerializeField]
        private Button[] _skillButton = new Button[6];
        /// <summary>
        /// スキル説明文
        /// </summary>
        [SerializeField]
        private Text _skillDescriptionText = null;
        /// <summary>
        /// スキル説明文オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _skillDescription = null;
        /// <summary>
        /// 5つの口調アイコン(ボタン押したとき)
        /// </summary>
        [SerializeField]
        private GameObject[] _skillKutibashiFront = new GameObject[7];
        /// <summary>
        /// 5つの口調アイコン（常時）
        /// </summary>
        [SerializeField]
        private GameObject[] _skillKutibashiBack = new GameObject[7];
        /// <summary>
        /// ベンチ要員のスキル説明ボタン
        /// </summary>
        [SerializeField]
        private Button _benchSkillButton = null;

        /// <summary>
        /// ストラテジーパラメータポップアップビュー
        /// </summary>
        [SerializeField]
        private Common.StrategyParamPopUpView _strategyParamPopUpView = null;
        #endregion Serialize Fields

        #region Varidble

        /// <summary>
        /// サッカー結果データ(ここから各値更新する).
        /// </summary>
        private SoccerDomain.SoccerEnd _soccerResultData = null;

        /// <summary>
        /// ユーザーレベルスライダ.
        /// </summary>
        private Slider _userLvSlider = null;

        /// <summary>
        /// スライダ加工用ドメイン.
        /// </summary>
        private GadgetDomain.SliderLevelUp _sliderLevelUp = null;

        /// <summary>
        /// 現在のランク.
        /// </summary>
        private int _nowRank = 0;

        /// <summary>
        /// 初期化完了フラグ(リーダーチェンジカットイン).
        /// </summary>
        private bool _isLeaderCutIn = false;

        /// <summary>
        /// ユーザの結果演出開始まで.
        /// </summary>
        private float _userResultWaitTime = 30f;

        /// <summary>
        /// ユーザレベルアップフラグ
        /// </summary>
        private bool _isUserLvUp = false;
        #endregion Variable

        #region Property

        /// <summary>
        /// 初期化完了フラグ(リーダーチェンジカットイン)プロパティ.
        /// </summary>
        public bool IsLeaderCutIn
        {
            // Becomes true only after InitializeLeaderCutIn has loaded both the cut-in image and
            // the voice.
            get { return _isLeaderCutIn; }
        }

        /// <summary>
        /// ユーザレベルアップフラグプロパティ
        /// </summary>
        public bool IsUserLvUp
        {
            // Set in InitializeUserObject when the rank changed and at least one strategy point is
            // available. It is cleared as soon as the pop-up has been opened.
            get { return _isUserLvUp; }
        }

        #endregion Property
        #region Public Method

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void Initialize()
        {
            // The result must be in the singleton before Initialize runs, because every later step
            // reads it from _soccerResultData.
            _soccerResultData = Singleton<SoccerDomain.GlobalSoccerEnd>.Instance.SoccerResultData;
            _leaderCutInView.SetIsCutIn(false);

            // ユーザー情報初期化
            InitializeUserObject();

            // リーダーチェンジカットイン初期化
            StartCoroutine(InitializeLeaderCutIn());

            // ユーザーレベルカットイン初期化
            _userLvCutInView.Initialize(_soccerResultData.BeforeUserLv);

            // 今回のスコア詳細の設定
            SetDetail(_soccerResultData.AddExp, _soccerResultData.AddAllavo, _soccerResultData.AddMp);

            // The pop-up is switched on only for Init and is hidden again.
            // IsStrategyParamPopUpActive therefore reports false until UpdateLevelDisplay or
            // EndUserLvUp opens it.
            _strategyParamPopUpView.gameObject.SetActive(true);
            _strategyParamPopUpView.Init();
            _strategyParamPopUpView.gameObject.SetActive(false);

        }

        /// <summary>
        /// ユーザーリザルト開始演出.
        /// </summary>
        public void StartUserResult()
        {
            // リーダーのボイス再生
            _leaderCutInView.PlayVoice();
        }

        /// <summary>
        /// レベル表示更新.
        /// </summary>
        public void UpdateLevelDisplay()
        {
            // カウントが終わっていない場合はそのまま
            if (_userResultWaitTime >= 1f)
            {
                // _userResultWaitTime starts at 30 and drops by one per call. Values 30 down to 1
                // each return here and 0 falls through, so the slider first moves on the 31st
                // call.
                _userResultWaitTime--;
                return;
            }

            // ユーザレベルアップ演出中
            if (_userLvCutInView.IsUpdating)
            {
                // The slider is held still until the cut-in coroutine has reset IsUpdating, so the
                // rank text and the cut-in stay in step.
                return;
            }

            // スライダ更新
            float valueTemp = _sliderLevelUp.UpdateNowSliderValue();

            // 更新されていたら値を変更する
            if (_userLvSlider.value != valueTemp)
            {
                // The slider is written only when the value changes. An unchanged value is what
                // marks the slider animation as finished for the branch below.
                _userLvSlider.value = valueTemp;
            }
            // 最大以上にいって、かつ更新が終わっていたら
            else if (_isUserLvUp)
            {
                // Runs on the first call where the slider value no longer changes while a level-up
                // is pending. Clearing the flag afterwards means this branch runs only once.
                _resultScene.HideSupportIcon();
                // ユーザーレベルアップ時のチュートリアルステート更新
                _resultScene.UpdateTutorialStatePARAM();
                _strategyParamPopUpView.Open(true);
                _isUserLvUp = false;
            }
        }

        /// <summary>
        /// ユーザーレベルアップの終了強制処理.
        /// </summary>
        /// <remarks>
        /// UpdateLevelDisplayの中でユーザLevelUpの表示が終わっていない中で（スライダ移動中）
        /// 選手レベルの表示するドラッグが起こった場合の処理
        /// </remarks>
        public void EndUserLvUp()
        {
            // スライダを置く場所を更新
            _sliderLevelUp.SetSliderEnd();

            // ユーザーランクを更新する
            _nowRank = _sliderLevelUp.NowLv;
            // _nowRank is taken straight from the helper's NowLv rather than counted up one by one
            // through the callback. Unlike UpdateLevelDisplay, this method opens the pop-up
            // without checking _isUserLvUp.
            SetUserRankText(_nowRank);
            // ユーザーランクアップ時に下記のチュートリアルステートの時だけ稼働パラメータポップアップ処理
            _resultScene.UpdateTutorialStatePARAM();
            _strategyParamPopUpView.Open(true);
            _isUserLvUp = false;
        }

        /// <summary>
        /// ストラテジーパラメータポップアップが表示中か.
        /// </summary>
        /// <returns>表示中ならtrue</returns>
        public bool IsStrategyParamPopUpActive()
        {
            // activeSelf reflects only this object's own flag, not whether its parents are active.
            return _strategyParamPopUpView.gameObject.activeSelf;
        }
        #endregion Public Method

        #region Private Method

        /// <summary>
        /// ユーザー情報表示初期化処理.
        /// </summary>
        private void InitializeUserObject()
        {
            // The slider is cloned from the serialized prefab and parented with worldPositionStays
            // false, so it takes its layout from _userLevel.
            _userLvSlider = Instantiate(_sliderUserLv);
            _userLvSlider.transform.SetParent(_userLevel.transform, false); 

            // ユーザーランク更新処理を抽出
            SetUserRankText(_soccerResultData.BeforeUserLv);
            _nowRank = _soccerResultData.BeforeUserLv;

            CoreDomain.GlobalData globalData = CoreDomain.GlobalData.Instance;
            CoreDomain.MasterDataManager masterDataManager = Singleton<CoreDomain.MasterDataManager>.Instance;

            // 画像計算用のユーザレベルを計算
            int countLv = masterDataManager.MasterUserRank.GetCountRecords();
            int minExpNow = 0;
            int maxExpNow = 0;
            // Experience range of the rank the player has after the match, which the slider moves
            // toward.
            GetLevelExpMinAndMax(globalData.User.Rank, countLv, out minExpNow, out maxExpNow);

            // 初期座標設定
            int minExpBefore = 0;
            int maxExpBefore = 0;
            // Experience range of the rank before the match, where the slider starts.
            GetLevelExpMinAndMax(_soccerResultData.BeforeUserLv, countLv, out minExpBefore, out maxExpBefore);

            // スライダ加工ドメイン作成
            _sliderLevelUp = new GadgetDomain.SliderLevelUp(
                globalData.User.Rank,
                globalData.User.Exp,
                maxExpNow,
                minExpNow,
                _soccerResultData.BeforeUserLv,
                _soccerResultData.BeforeUserExp,
                maxExpBefore,
                minExpBefore,
                countLv,
                () => {
                    // Each call of this callback raises the shown rank by exactly one, starting
                    // from BeforeUserLv. For the text to end at the new rank, the helper must call
                    // it once per rank gained: going from rank 4 to 6 needs two calls, showing 5
                    // and then 6.
                    _nowRank++;
                    SetUserRankText(_nowRank);
                    StartCoroutine(_userLvCutInView.UpdateUserLvCutIn(_nowRank));
                });
			
			// ランクが上がっていて稼働パラメータポイントがあればレベルアップフラグを立てる
			if( globalData.User.Rank != _soccerResultData.BeforeUserLv && globalData.Strategy.StrategyPoint >= 1) _isUserLvUp = true;

            // ユーザー表示スライダ設定
            _userLvSlider.value = _sliderLevelUp.GetNowSliderValue();
        }
        /// <summary>
        /// リーダーチェンジカットイン初期化処理.
        /// </summary>
        private IEnumerator InitializeLeaderCutIn()
        {
            TeamDomain.Team team = _soccerResultData.SoccerPlayingTeam;
            // Cleared at the start so that callers polling IsLeaderCutIn wait for this run to
            // finish.
            _isLeaderCutIn = false;

            // 勝ち負け、リーダーIDのセット
            if (_soccerResultData.isWin())
            {
                // Both branches load the cut-in image the same way and differ only in whether the
                // win or the lose cut-in is set for the team leader.
                _leaderCutInView.SetWinCutIn(team.LeaderCharaId);
                // 画像読み込み
                yield return _leaderCutInView.SetCutInCharaView();
            }
            else
            {
                _leaderCutInView.SetLoseCutIn(team.LeaderCharaId);
                // 画像読み込み
                yield return _leaderCutInView.SetCutInCharaView();
            }

            // 声取得
            yield return _leaderCutInView.LoadVoice();
			
			// 終了
            _isLeaderCutIn = true;
        }

        /// <summary>
        /// ユーザーランクの更新
        /// </summary>
        /// <param name="rank">ユーザーランク</param>
        private void SetUserRankText(int rank)
        {
            // Every rank display, including the level-up callback and EndUserLvUp, goes through
            // this one format.
            _userLvText.SetText("監督ランク {0}", rank);
        }

        /// <summary>
        /// 詳細のスコアをセット.
        /// </summary>
        /// <param name="addExp">選手に加算される経験値</param>
        /// <param name="addAllavo">今回加算された絆</param>
        /// <param name="addMp">今回獲得したMP</param>
        private void SetDetail(int addExp = 0, int addAllavo = 0, int addMp = 0)
        {
            // 各スコアテキストを更新
            _detailScoreExpText.SetText("{0} Exp.",  addExp);
            _detailScoreMPText.SetText("{0} Pt.",addMp);
            // The event point row is hidden by default and is shown only in the two branches
            // below.
            _detailEMPObject.SetActive(false);

            // EMPスコアが存在していたら更新する
            List<Infrastructure.WebAPI.EventMap.EventMapPointResponse> empScoreList = _soccerResultData.EMPList;
            // When there are several event point entries, only the first one is shown.
            if (empScoreList.Count >= 1)
            {
                _detailEMPObject.SetActive(true);
                _detailScoreEMPText.SetText("{0} Pt.", empScoreList[0].eventPoint);
            }
            // スコアがなくて、イベントマップに必要なストーリーまで行っていたら0を表示する
            else if(CoreDomain.GlobalData.Instance.StoryUser.NowStoryId >= Core.Define.EVENT_STORY_ID)
            {
                // With no event point entries, the row shows 0 once the player's story has reached
                // Core.Define.EVENT_STORY_ID. Before that it stays hidden.
                _detailEMPObject.SetActive(true);
                _detailScoreEMPText.SetText("0 Pt.");
            }

            // 初期化
            _skillDescription.SetActive(false);
            // The loop runs over the length of the Front array and also indexes the Back array
            // with it, so the Back array must be at least as long.
            for (int i=0; i<_skillKutibashiFront.Length; i++)
            {
                _skillKutibashiFront[i].SetActive(false);
                _skillKutibashiBack[i].SetActive(false);
            }

            // Bench skills are set up before field skills. The first field skill therefore calls
            // OnSkillButton last, and when both kinds exist, the field skill's description and
            // icon are what is left showing.
            InitBenchSkill();
            InitFieldSkill();

        }

        /// <summary>
        /// ベンチ要員のスキル説明ボタンを初期化する
        /// </summary>
        private void InitBenchSkill()
        {
            _benchSkillButton.gameObject.SetActive(false);

            //発動情報があったらボタンの内容を更新する(複数設定されている場合は最初の1つ)
            if (_soccerResultData.InvokeBenchSkillIdList.Count > 0)
            {
                CoreDomain.GlobalData globalData = CoreDomain.GlobalData.Instance;
                // Only the first bench skill ID is used. That ID must resolve in SkillList,
                // because its description is read directly.
                CharaDomain.Skill skill = globalData.SkillList.GetSkill(_soccerResultData.InvokeBenchSkillIdList[0]);
                var text1 = skill.SkillDescription;

                _benchSkillButton.gameObject.SetActive(true);
                _skillDescription.SetActive(true);

                // AddListener appends, so the button keeps any listeners it already had.
                _benchSkillButton.onClick.AddListener(() =>
                {
                    // Slot 6 of the tone icon arrays is kept for the bench skill, while field
                    // skills use their list index.
                    OnSkillButton(text1, 6);
                    Singleton<AudioManager>.Instance.PlaySE(3);
                });

                OnSkillButton(text1, 6);
            }
        }

        /// <summary>
        /// フィールド上の選手のスキル説明ボタンを初期化する
        /// </summary>
        private void InitFieldSkill()
        {
            for (int i=0; i<_skillButton.Length; i++)
            {
                _skillButton[i].gameObject.SetActive(false);
            }

            // 発動スキルのボタンをリストの順番どおりの場所に配置する
            bool isScopeIn = false;
            // The list index i picks both the button and the tone icon slot, so the list must not
            // be longer than _skillButton. For example, the IDs [-1, 12, 0, 30] show buttons 1 and
            // 3, and button 1 is described first.
            for (int i=0; i<_soccerResultData.InvokeFieldSkillIdList.Count; i++)
            {
                // 0以下（＝-1とか）はスキル未発動を意味するのでスキップ
                if (_soccerResultData.InvokeFieldSkillIdList[i] <= 0)
                {
                    continue;
                }

                CoreDomain.GlobalData globalData = CoreDomain.GlobalData.Instance;
                CharaDomain.Skill skill = globalData.SkillList.GetSkill(_soccerResultData.InvokeFieldSkillIdList[i]);
                var text1 = skill.SkillDescription;
                // The index is copied into a loop-local variable so that each listener captures
                // its own value. A for-loop's variable is shared across all iterations.
                var kutibashiNumber = i;
                _skillButton[i].gameObject.SetActive(true);
                _skillDescription.SetActive(true);

                _skillButton[i].onClick.AddListener(() => {
                    OnSkillButton(text1, kutibashiNumber);
                    Singleton<AudioManager>.Instance.PlaySE(3);
                });

                // 最初に発動説明文を表示するスキルをセット
                if (!isScopeIn)
                {
                    // Only the first field skill that was used gets its description shown
                    // initially.
                    OnSkillButton(text1, kutibashiNumber);
                    isScopeIn = true;
                }
            }

        }

        private void OnSkillButton(string text,int onButtonKutibashiNumber)
        {
            // All tone icons are hidden, then only the pair at the given index is shown.
            _skillDescriptionText.SetText(text);
            for (int i = 0; i < _skillKutibashiFront.Length; i++)
            {
                _skillKutibashiFront[i].SetActive(false);
                _skillKutibashiBack[i].SetActive(false);
            }
            _skillKutibashiFront[onButtonKutibashiNumber].SetActive(true);
            _skillKutibashiBack[onButtonKutibashiNumber].SetActive(true);
        }

        /// <summary>
        /// 指定したレベルの最小経験値と最大経験値を取得する.
        /// </summary>
        /// <param name="rank">指定するランク</param>
        /// <param name="maxRank">最大ランク</param>
        /// <param name="minExp">最小経験値</param>
        /// <param name="maxExp">最大経験値</param>
        private void GetLevelExpMinAndMax(int rank, int maxRank, out int minExp, out int maxExp)
        {
            // 指定したランクの最小経験値を取得する.
            MasterData.MasterUserRankRecord rankData = Singleton<CoreDomain.MasterDataManager>.Instance.MasterUserRank.Find(rank);
            // minExp is the exp value stored on the given rank's own record.
            minExp = rankData.exp;

            // 次のランクの経験値が最大値
            int nextRank = Mathf.Min(rank + 1, maxRank);
            // At the top rank, nextRank is clamped to maxRank, so both values come from the same
            // record. With 100 ranks, rank 100 gets a maxExp equal to its minExp.
            MasterData.MasterUserRankRecord nextData = Singleton<CoreDomain.MasterDataManager>.Instance.MasterUserRank.Find(nextRank);
            maxExp = nextData.exp;
        }
        #endregion Private Method
    }
}
