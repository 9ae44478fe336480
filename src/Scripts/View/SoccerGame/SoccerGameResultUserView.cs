/*
 * Drives the user half of the match result screen from the match-end data stored in
 * GlobalSoccerGameEnd. Initialize builds the rank slider and its SliderLevelUp animator, starts
 * loading the leader cut-in for a loss, draw or win, fills the detail panel (experience, MP, EMP,
 * offense, defense, skill bubbles), and prepares the strategy-parameter popup hidden. Repeated
 * calls to UpdateLevelDisplay then move the slider toward the animator's value; a rank-up callback
 * raises the shown rank one step and plays the rank cut-in. When the slider stops after a
 * qualifying rank-up, the popup opens once, and EndUserLvUp jumps straight to that end state.
 * IsLeaderCutIn tells callers when the leader image and voice have both loaded.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Domain.SoccerGame;
using Allavo.Domain.Team;
using Allavo.Infrastructure.WebAPI.EventMap;
using Allavo.Scene;
using Allavo.View.Common;
using Allavo.View.Soccer;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    ///     試合結果 ユーザー編
    /// </summary>
    public class SoccerGameResultUserView : ViewMonoBehaviour
    {
        /// <summary>
        ///     シーン
        /// </summary>
        [SerializeField]
        private SoccerGameResultScene _resultScene;

        /// <summary>
        ///     ユーザーレベル
        /// </summary>
        [SerializeField]
        private Slider _sliderUserLv;

        /// <summary>
        ///     ユーザーレベルオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _userLevel;

        /// <summary>
        ///     ユーザーレベルテキスト
        /// </summary>
        [SerializeField]
        private Text _userLvText;

        /// <summary>
        ///     ユーザーレベルカットイン
        /// </summary>
        [SerializeField]
        private SoccerResultUserLvCutIn _userLvCutInView;

        /// <summary>
        ///     リーダーのカットイン
        /// </summary>
        [SerializeField]
        private LeaderCutInView _leaderCutInView;

        /// <summary>
        ///     詳細スコア取得経験値
        /// </summary>
        [SerializeField]
        private Text _detailScoreExpText = null;

        /// <summary>
        ///     詳細スコア取得MP数値
        /// </summary>
        [SerializeField]
        private Text _detailScoreMPText = null;

        /// <summary>
        ///     詳細スコア取得EMPオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _detailEMPObject = null;

        /// <summary>
        ///     詳細スコア取得EMP数値
        /// </summary>
        [SerializeField]
        private Text _detailScoreEMPText = null;

        /// <summary>
        ///     詳細スコア攻撃ポイント
        /// </summary>
        [SerializeField]
        private Text _detailScoreOffenseText = null;

        /// <summary>
        ///     詳細スコア攻撃ポイントオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _detailOffenseObject = null;

        /// <summary>
        ///     詳細スコア守備ポイント
        /// </summary>
        [SerializeField]
        private Text _detailScoreDefenseText = null;

        /// <summary>
        ///     詳細スコア守備ポイントオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _detailDefenseObject = null;

        /// <summary>
        ///     スキル説明文
        /// </summary>
        [SerializeField]
        private Text _skillDescriptionText = null;

        /// <summary>
        ///     スキル説明文オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _skillDescription = null;

        /// <summary>
        ///     スキルボタン配列
        /// </summary>
        [SerializeField]
        private Button[] _skillButton = new Button[6];

        /// <summary>
        ///     スキル説明文のふきだし配列 表面
        /// </summary>
        [SerializeField]
        private GameObject[] _skillKutibashiFront = new GameObject[7];

        /// <summary>
        ///     スキル説明文のふきだし配列 裏面
        /// </summary>
        [SerializeField]
        private GameObject[] _skillKutibashiBack = new GameObject[7];

        /// <summary>
        ///     ベンチスキルボタン
        /// </summary>
        [SerializeField]
        private Button _benchSkillButton = null;

        /// <summary>
        ///     戦略パラメータのポップアップ
        /// </summary>
        [SerializeField]
        private StrategyParamPopUpView _strategyParamPopUpView;

        /// <summary>
        ///     試合終了情報
        /// </summary>
        private SoccerGameEnd _soccerResultData = null;

        /// <summary>
        ///     ユーザーレベルスライダー
        /// </summary>
        private Slider _userLvSlider = null;

        /// <summary>
        ///     スライダーレベルアップ
        /// </summary>
        private SliderLevelUp _sliderLevelUp = null;

        /// <summary>
        ///     今のランク
        /// </summary>
        private int _nowRank;

        /// <summary>
        ///     リーダーカットインが演出中かどうか
        /// </summary>
        private Boolean _isLeaderCutIn = false;

        /// <summary>
        ///     ユーザーレベル 上がったかどうか
        /// </summary>
        private Boolean _isUserLvUp = false;

        /// <summary>
        ///     ユーザーリザルト遷移の待ち時間
        /// </summary>
        private float _userResultWaitTime = 30f;

        /// <summary>
        ///     リーダーカットインの準備が完了したかを取得します
        /// </summary>
        public bool IsLeaderCutIn
        {
            get
            {
                // False from the start of InitializeLeaderCutIn until both the cut-in image and
                // the voice have finished loading.
                return this._isLeaderCutIn;
            }
        }

        /// <summary>
        ///     ユーザーレベルが上がったか取得します
        /// </summary>
        public bool IsUserLvUp
        {
            get
            {
                // Set in InitializeUserObject only when the rank changed and at least one strategy
                // point exists. Cleared when the popup opens from UpdateLevelDisplay or
                // EndUserLvUp.
                return this._isUserLvUp;
            }
        }

        /// <summary>
        ///     初期化
        /// </summary>
        public void Initialize()
        {
            // 情報取得
            this._soccerResultData = Singleton<GlobalSoccerGameEnd>.Instance.SoccerResultData;

            // リーダーカットインの準備
            this._leaderCutInView.SetIsCutIn(false);

            // オブジェクト初期化
            this.InitializeUserObject();

            // リーダーカットインの初期化
            this.StartCoroutine(this.InitializeLeaderCutIn());

            // ユーザーレベルカットインの初期化
            this._userLvCutInView.Initialize(this._soccerResultData.BeforeUserLv);

            // 詳細情報
            this.SetDetail(this._soccerResultData.AddExp, this._soccerResultData.AddAllavo, this._soccerResultData.AddMp);

            // The popup is switched on only for Init and hidden again right after. It therefore
            // starts inactive, and IsStrategyParamPopUpActive reads false until Open is called.
            this._strategyParamPopUpView.gameObject.SetActive(true);
            this._strategyParamPopUpView.Init();
            this._strategyParamPopUpView.gameObject.SetActive(false);
        }

        /// <summary>
        ///     リーダーキャラのサウンドを再生する
        /// </summary>
        public void StartUserResult()
        {
            // リーダーボイス再生
            this._leaderCutInView.PlayVoice();
        }

        /// <summary>
        ///     レベルの表示を更新する
        /// </summary>
        public void UpdateLevelDisplay()
        {
            // 演出中はカット
            if (this._userResultWaitTime >= 1)
            {
                // _userResultWaitTime starts at 30 and drops by one per call. The first 30 calls
                // return here; the 31st finds it at 0 and goes on.
                this._userResultWaitTime--;
                return;
            }

            // The slider is held still while the rank cut-in plays. This keeps the bar and the
            // displayed rank from running ahead of the animation.
            if (this._userLvCutInView.IsUpdating)
            {
                return;
            }

            // Only once the slider already equals this value is the animation treated as finished
            // and the popup considered.
            float nowValue = this._sliderLevelUp.UpdateNowSliderValue();

            if (this._userLvSlider.value != nowValue)
            {
                this._userLvSlider.value = nowValue;
            }
            else if (this._isUserLvUp)
            {
                // Reached only when the slider shows the final value. Clearing the flag means the
                // popup opens at most once from this path.
                this._strategyParamPopUpView.Open(true);
                this._isUserLvUp = false;
            }
        }

        /// <summary>
        ///     ユーザーレベルを強制的に終了させる
        /// </summary>
        public void EndUserLvUp()
        {
            // アップ完了
            this._sliderLevelUp.SetSliderEnd();
            // After SetSliderEnd, the rank comes from NowLv instead of being counted up by the
            // callback. The text therefore shows the final rank even when the animation was cut
            // short.
            this._nowRank = this._sliderLevelUp.NowLv;
            this.SetUserRankText(this._nowRank);

            // Unlike UpdateLevelDisplay, this opens the popup without checking _isUserLvUp.
            this._strategyParamPopUpView.Open(true);

            this._isUserLvUp = false;
        }

        /// <summary>
        ///     戦略パラメータのポップアップが表示中かを取得します
        /// </summary>
        public bool IsStrategyParamPopUpActive()
        {
            // activeSelf reads only the popup object's own flag, not whether its parents are
            // active.
            return _strategyParamPopUpView.gameObject.activeSelf;
        }

        /// <summary>
        ///     ユーザー情報オブジェクト初期化
        /// </summary>
        private void InitializeUserObject()
        {
            // ユーザーレベルスライダー生成
            this._userLvSlider = UnityEngine.Object.Instantiate<Slider>(this._sliderUserLv);
            // Passing false for worldPositionStays keeps the prefab's local layout under the
            // _userLevel container.
            this._userLvSlider.transform.SetParent(this._userLevel.transform, false);

            // レベルを表示
            this.SetUserRankText(this._soccerResultData.BeforeUserLv);
            // _nowRank starts at the pre-match rank. The rank-up callback below raises it by
            // exactly one per invocation.
            this._nowRank = this._soccerResultData.BeforeUserLv;

            GlobalData globalData = GlobalData.Instance;
            MasterDataManager dataManager = Singleton<MasterDataManager>.Instance;
            // The record count is used as the highest rank. GetLevelExpMinAndMax clamps rank + 1
            // to this value.
            int maxRank = dataManager.MasterUserRank.GetCountRecords();

            // 経験値
            int beforeMaxRankExp = 0;
            int beforeMinRankExp = 0;
            // Despite the "before" names, this pair is the exp band of the post-match rank held in
            // GlobalData, as the constructor arguments below show. For example, rank 5 gives the
            // exp of rank 5 as min and the exp of rank 6 as max.
            this.GetLevelExpMinAndMax(globalData.User.Rank, maxRank, out beforeMinRankExp, out beforeMaxRankExp);

            // 今の戦い前のスライダーで表示していたユーザーレベルまでの経験値
            int nowMinRankExp = 0;
            int nowMaxRankExp = 0;
            // Exp band of the rank shown before the match, which is where the slider animation
            // begins.
            this.GetLevelExpMinAndMax(this._soccerResultData.BeforeUserLv, maxRank, out nowMinRankExp, out nowMaxRankExp);

            // スライダーレベルアップの生成
            this._sliderLevelUp = new SliderLevelUp(
                globalData.User.Rank,                           // 戦い後ランク（変わらない）
                globalData.User.Exp,                            // 戦い後経験値（変わらない）
                beforeMaxRankExp,                               // 戦い後のランクの経験値の最大
                beforeMinRankExp,                               // 戦い後のランクの経験値の最小
                this._soccerResultData.BeforeUserLv,            // 今のランク
                this._soccerResultData.BeforeUserExp,           // 今の経験値
                nowMaxRankExp,                                  // 今のランクの経験値の最大
                nowMinRankExp,                                  // 今のランクの経験値の最小
                maxRank,                                        // 最大ランク
                () =>
                {
                    // 表示しているレベルを上げる
                    this._nowRank++;
                    // Each invocation raises the shown rank by one and starts that rank's cut-in
                    // coroutine on this MonoBehaviour. UpdateLevelDisplay waits while that cut-in
                    // reports IsUpdating.
                    this.SetUserRankText(this._nowRank);

                    // ユーザーレベルアップ演出
                    this.StartCoroutine(this._userLvCutInView.UpdateUserLvCutIn(this._nowRank));
                });

            // ユーザーレベルが上がった
            if ((globalData.User.Rank != this._soccerResultData.BeforeUserLv)
                && (globalData.Strategy.StrategyPoint >= 1))
            {
                // Both conditions are required. A rank change from 4 to 5 with 0 strategy points
                // leaves the flag false, and no popup opens from UpdateLevelDisplay.
                this._isUserLvUp = true;
            }

            // The slider starts at the pre-match position; later movement comes only from
            // UpdateNowSliderValue.
            this._userLvSlider.value = this._sliderLevelUp.GetNowSliderValue();
        }

        /// <summary>
        ///     リーダーカットイン初期化
        /// </summary>
        /// <returns></returns>
        private IEnumerator InitializeLeaderCutIn()
        {
            Team team = this._soccerResultData.SoccerPlayingTeam;

            // リーダーのカットイン表示(4は引き分け)
            this._isLeaderCutIn = false;
            // Because the flag was cleared just above, IsLeaderCutIn stays false for the whole
            // load.
            int gameResultValue = this._soccerResultData.GameResult;

            // A GameResult of 0 selects the lose cut-in, 4 selects the draw cut-in, and any other
            // value selects the win cut-in.
            if (gameResultValue == 0)
            {
                this._leaderCutInView.SetLoseCutIn(team.LeaderCharaId);
            }
            else if (gameResultValue == 4)
            {
                this._leaderCutInView.SetDrawCutIn(team.LeaderCharaId);
            }
            else
            {
                this._leaderCutInView.SetWinCutIn(team.LeaderCharaId);
            }

            // Image and voice load in sequence. Each yield resumes this coroutine only after the
            // yielded load has finished.
            yield return this._leaderCutInView.SetCutInCharaView();
            yield return this._leaderCutInView.LoadVoice();

            // Set only after both loads are done, so StartUserResult's voice playback has a loaded
            // voice once this reads true.
            this._isLeaderCutIn = true;
        }

        /// <summary>
        ///     ユーザーランクテキスト設定
        /// </summary>
        /// <param name="rank">設定するランク</param>
        private void SetUserRankText(int rank)
        {
            this._userLvText.SetText("監督ランク {0}", rank);
        }

        /// <summary>
        ///     詳細情報設定
        /// </summary>
        /// <param name="addExp">増加した経験地</param>
        /// <param name="addAllavo">増加した絆ポイント</param>
        /// <param name="addMp">増加したMP数値</param>
        private void SetDetail(
            int addExp = 0,
            int addAllavo = 0,
            int addMp = 0)
        {
            // どれくらい経験値増えたか
            this._detailScoreExpText.SetText("{0} Exp.", addExp);

            // どれくらいMPを増えたか
            this._detailScoreMPText.SetText("{0} Pt.", addMp);


            // The EMP row is hidden by default. It appears only when there is an EMP entry, or
            // during a story whose id is at or past EVENT_STORY_ID.
            this._detailEMPObject.SetActive(false);
            // EMPポイント
            List<EventMapPointResponse> empList = this._soccerResultData.EMPList;
            if (empList.Count >= 1)
            {
                // ※'2018/3/23 段階で切り上げがないのでPointChangeだけど現在のEMPポイントを表示
                this._detailEMPObject.SetActive(true);
                // Only the first entry's eventPoint is shown; any further entries are not read.
                this._detailScoreEMPText.SetText("{0} Pt.", empList[0].eventPoint);
            }
            else if (GlobalData.Instance.StoryUser.NowStoryId >= Define.EVENT_STORY_ID)
            {
                // EMPのイベント中なのにEMPのポイントが0
                this._detailEMPObject.SetActive(true);
                // In the event-story case with no EMP entry, the row is shown with 0 rather than
                // hidden.
                this._detailScoreEMPText.SetText("0 Pt.");
            }

            // The description and every bubble start hidden. InitBenchSkill and InitFieldSkill
            // reveal them only when a skill fired.
            this._skillDescription.SetActive(false);
            for (int i = 0; i < this._skillKutibashiFront.Length; i++)
            {
                this._skillKutibashiFront[i].SetActive(false);
                this._skillKutibashiBack[i].SetActive(false);
            }

            // 攻撃力
            this._detailScoreOffenseText.text = string.Format("{0} Pt.", this._soccerResultData.AddOffenseScore);

            // 守備力
            this._detailScoreDefenseText.text = string.Format("{0} Pt.", this._soccerResultData.AddDefenseScore);

            // ベンチスキルの発動があった場合
            this.InitBenchSkill();

            // フィールドのスキル処理
            this.InitFieldSkill();
        }

        /// <summary>
        ///     ベンチスキル初期化
        /// </summary>
        private void InitBenchSkill()
        {
            // The bench button stays hidden unless the bench list has an entry. Only entry [0] is
            // used.
            _benchSkillButton.gameObject.SetActive(false);

            // ベンチスキル
            if (this._soccerResultData.InvokeBenchSkillIdList.Count > 0)
            {
                // Each entry is a list of ints whose index 1 holds the skill id; no other position
                // is read here.
                List<int> benchSkillData = this._soccerResultData.InvokeBenchSkillIdList[0];

                // スキル名取得
                Domain.Chara.Skill skill = GlobalData.Instance.SkillList.GetSkill(benchSkillData[1]);
                string skillDescriptionStr = skill.SkillDescription;

                _benchSkillButton.gameObject.SetActive(true);
                this._skillDescription.SetActive(true);

                //スキルボタンのイベント設定に追加
                this._benchSkillButton.onClick.AddListener(() =>
                {
                    // The bench skill uses bubble slot 6, the seventh, after the field skills that
                    // use slots by their list position.
                    this.OnSkillButton(skillDescriptionStr, 6);
                    Singleton<AudioManager>.Instance.PlaySE(3);
                });
                // Shows the bench description at once. InitFieldSkill runs next in SetDetail, and
                // if any field skill fired, its first one replaces this text and bubble.
                this.OnSkillButton(skillDescriptionStr, 6);
            }
        }

        /// <summary>
        ///     フィールドのスキル初期化
        /// </summary>
        private void InitFieldSkill()
        {
            // いったん全部非表示
            for (int i = 0; i < this._skillButton.Length; i++)
            {
                // Every field button is hidden up front. Only slots whose entry holds a positive
                // skill id are shown again.
                this._skillButton[i].gameObject.SetActive(false);
            }

            // フィールドのスキル処理
            Boolean firstSetText = false;

            // Entry i drives button i and bubble i, so list position decides the screen slot. The
            // list must not be longer than _skillButton.
            for (int i = 0, ie = this._soccerResultData.InvokeFieldSkillIdList.Count; i < ie; i++)
            {
                List<int> fieldSkillData = this._soccerResultData.InvokeFieldSkillIdList[i];

                // スキルIDは正の値
                if (fieldSkillData[1] <= 0)
                {
                    // Skipped entries keep their button hidden and do not consume firstSetText.
                    // For ids [0, 12, 7], buttons 1 and 2 appear and skill 12's text is shown
                    // first.
                    continue;
                }

                // スキル名取得
                Domain.Chara.Skill skill = GlobalData.Instance.SkillList.GetSkill(
                    fieldSkillData[1]);
                string skillDescriptionStr = skill.SkillDescription;
                // Copied to a local because the loop variable i is shared across iterations. Each
                // listener must capture its own slot number.
                int kutibashiNumber = i;

                this._skillButton[i].gameObject.SetActive(true);
                this._skillDescription.SetActive(true);

                //スキルボタンのイベント設定に追加
                this._skillButton[i].onClick.AddListener(() =>
                {
                    this.OnSkillButton(skillDescriptionStr, kutibashiNumber);
                    Singleton<AudioManager>.Instance.PlaySE(3);
                });
                // Only the first valid field skill is displayed initially; the rest appear when
                // their buttons are pressed.
                if (!firstSetText)
                {
                    this.OnSkillButton(skillDescriptionStr, kutibashiNumber);
                    firstSetText = true;
                }
            }
        }

        /// <summary>
        ///     スキルボタンが押されたとき
        /// </summary>
        /// <param name="text">表示する説明文</param>
        /// <param name="onButtonKutibashiNumber">表示するふきだし</param>
        private void OnSkillButton(string text, int onButtonKutibashiNumber)
        {
            // 説明テキスト
            this._skillDescriptionText.SetText(text);

            // ふきだし
            for(int i = 0; i < this._skillKutibashiFront.Length; i++)
            {
                // Every bubble pair is cleared first so exactly one front/back pair stays visible.
                // The index must be within both bubble arrays.
                this._skillKutibashiFront[i].SetActive(false);
                this._skillKutibashiBack[i].SetActive(false);
            }
            this._skillKutibashiFront[onButtonKutibashiNumber].SetActive(true);
            this._skillKutibashiBack[onButtonKutibashiNumber].SetActive(true);
        }

        /// <summary>
        ///     現在のランクの経験値を取得します
        /// </summary>
        /// <param name="rank">現在のランク</param>
        /// <param name="maxRank">最大ランク</param>
        /// <param name="minExp">最小監督経験値</param>
        /// <param name="maxExp">最大監督経験値</param>
        private void GetLevelExpMinAndMax(int rank, int maxRank, out int minExp, out int maxExp)
        {
            // 最小取得
            MasterUserRankRecord nowRank = Singleton<MasterDataManager>.Instance.MasterUserRank.Find(rank);
            // The rank's own record gives the lower bound of the band.
            minExp = nowRank.exp;

            // 最大取得
            int afterRank = Mathf.Min(rank + 1, maxRank);
            // Clamped to maxRank, so at the top rank min and max come from the same record. For
            // example, rank 50 of 50 reads record 50 twice, giving a zero-width band.
            MasterUserRankRecord rankAfter = Singleton<MasterDataManager>.Instance.MasterUserRank.Find(afterRank);
            maxExp = rankAfter.exp;
        }
    }
}
