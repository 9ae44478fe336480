/*
 * Pre-match popup that switches one window and title between three panels: team character rows,
 * team skills, and the current story's rewards. InitializeSoccerConfirm must run first; it hides
 * every panel and registers EndPopUp as the close callback, which hides them again before closing
 * the window. Each UpdatePopUpTo method turns on only its own panel and then shows the window, so
 * it relies on the last close having hidden the others. The player and enemy character views fill
 * the same row arrays, which is why each row resets its own visible parts.
 */
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Allavo.View.Gadget;
using Allavo.Data.Master;
using Allavo.Domain.Story;

namespace Allavo.View.Soccer
{
    /// <summary>
    /// サッカー前のチーム確認表示用ポップアップ
    /// </summary>
    public class SoccerConfirmPopUpView : PopUpWindow
    {
        [SerializeField] private Text _titleText;
        [SerializeField] private GameObject _rewardView;
        [SerializeField] private SoccerConfirmRewardView _rewardInfomationView;
        [SerializeField] private GameObject _skillView;
        [SerializeField] private SoccerConfirmSkillView _skillInfomationView;
        [SerializeField] private GameObject _charaStatusScrollView;
        [SerializeField] private RectTransform _scrollContentsRect;
        [SerializeField] private GameObject _scrollViewPartition;
        [SerializeField] private GameObject _statusIndex;
        /// <summary>
        /// Eleven field rows; UpdatePopUpToCharacter indexes the team's member list by row index,
        /// so that list needs at least this many entries.
        /// </summary>
        [SerializeField] private SoccerConfirmCharaStatus[] _mainCharaStatuses = new SoccerConfirmCharaStatus[11];
        /// <summary>
        /// Three bench rows, filled by index from the team's bench list in the same way.
        /// </summary>
        [SerializeField] private SoccerConfirmCharaStatus[] _benchCharaStatuses = new SoccerConfirmCharaStatus[3];

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitializeSoccerConfirm()
        {
            // 初期化
            Initialize();
            SetButtonOne(true);

            // すべての表示をなしにしとく
            _charaStatusScrollView.SetActive(false);
            _rewardView.SetActive(false);
            _skillView.SetActive(false);

            // 押したら消えるように
            SetCloseOnClickCallback(EndPopUp);
        }

        /// <summary>
        /// 終了時
        /// </summary>
        private void EndPopUp()
        {
            _charaStatusScrollView.SetActive(false);
            _skillView.SetActive(false);
            _rewardView.SetActive(false);
            UpdatePopUp(false);
        }

        /// <summary>
        /// キャラクター用ポップアップに更新
        /// </summary>
        public void UpdatePopUpToCharacter(int teamIndex)
        {
            _charaStatusScrollView.SetActive(true);

            // スクロールバーをリセット.
            Vector3 scrollInitialPos = _scrollContentsRect.localPosition;
            // Only y is reset, so the list always opens scrolled to the top while the x offset is
            // kept.
            scrollInitialPos.y = 0;
            _scrollContentsRect.localPosition = scrollInitialPos;

            Domain.Team.Team team = GlobalData.Instance.TeamList.GetTeamByIndex(teamIndex);
            // The title shows the team's TeamId, not the teamIndex used for the lookup.
            _titleText.SetText("チーム {0} キャラクター情報", team.TeamId);

            // フォーメーションキャラ情報をセット.
            for (int charaCount = 0; charaCount < _mainCharaStatuses.Length; charaCount++)
            {
                _mainCharaStatuses[charaCount].Initialize(team.MemberCharaIdList[charaCount], team);
            }

            // ベンチキャラ情報をセット.
            int inactiveBenchCharaStatusCount = 0;
            for (int benchCharaCount = 0; benchCharaCount < _benchCharaStatuses.Length; benchCharaCount++)
            {
                _benchCharaStatuses[benchCharaCount].Initialize(team.BenchCharaIdList[benchCharaCount], team);
                // A row counts as inactive when its Initialize call hid it because the bench id
                // was zero or less.
                inactiveBenchCharaStatusCount += _benchCharaStatuses[benchCharaCount].gameObject.activeSelf ? 0 : 1;
            }

            //　ベンチキャラがいなければ仕切りを非表示に.
            if (inactiveBenchCharaStatusCount >= _benchCharaStatuses.Length)
            {
                _scrollViewPartition.SetActive(false);
            }
            else
            {
                _scrollViewPartition.SetActive(true);
            }

            // ステータスインデックスを表示する.
            _statusIndex.SetActive(true);

            UpdatePopUp(true);
        }
        /// <summary>
        /// 敵キャラクター用ポップアップに更新
        /// </summary>
        public void UpdatePopUpToEnemy(TeamEnemy enemyTeam)
        {
            _titleText.SetText("チーム {0} キャラクター情報", enemyTeam.TeamName);
            _charaStatusScrollView.SetActive(true);

            // スクロールバーをリセット.
            Vector3 scrollInitialPos = _scrollContentsRect.localPosition;
            scrollInitialPos.y = 0;
            _scrollContentsRect.localPosition = scrollInitialPos;

            // フォーメーションキャラ情報をセット.
            for (int memberCount = 0; memberCount < _mainCharaStatuses.Length; memberCount++)
            {
                // memberCount doubles as the formation slot, so each row's position icon follows
                // the enemy formation order.
                _mainCharaStatuses[memberCount].InitializeEnemy(enemyTeam.MemberCharaList[memberCount].EnemyCharaId, memberCount, enemyTeam);
            }

            // ベンチは知らされていないので非表示
            _scrollViewPartition.SetActive(false);
            for (int benchCount = 0; benchCount < _benchCharaStatuses.Length; benchCount++)
            {
                // Bench rows are hidden directly because no bench data is passed for enemies.
                _benchCharaStatuses[benchCount].gameObject.SetActive(false);
            }

            // ステータスインデックスを非表示にする.
            _statusIndex.SetActive(false);

            UpdatePopUp(true);
        }
       
        /// <summary>
        /// スキル用ポップアップに更新
        /// </summary>
        public void UpdatePopUpToSkill(int teamIndex)
        {
            _skillView.SetActive(true);
            Domain.Team.Team team = GlobalData.Instance.TeamList.GetTeamByIndex(teamIndex);
            _titleText.SetText("チーム {0} スキル情報", team.TeamId);

            // スキルを設定
            _skillInfomationView.SetSkill(team);

            UpdatePopUp(true);
        }

        /// <summary>
        /// 報酬情報用ポップアップに更新
        /// </summary>
        public void UpdatePopUpToReward()
        {
            _titleText.SetText("報酬情報");
            // The window is shown before the reward list is built; the reward view builds its rows
            // only on its first Initialize and keeps them for later openings.
            UpdatePopUp(true);

            _rewardView.SetActive(true);
            _rewardInfomationView.Initialize();
        }
    }
}
