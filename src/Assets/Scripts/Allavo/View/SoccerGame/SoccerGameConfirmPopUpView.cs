/*
 * A single popup window that shows one of three sections for the match confirmation: a scroll list
 * of character status, the team's skills, or the enemy's rewards. InitializeSoccerConfirm hides
 * all sections and wires the close button to EndPopUp, which hides them again before closing, so
 * each UpdatePopUpTo method only turns on its own section. The character list reuses a fixed set
 * of SoccerGameConfirmCharaStatus rows, eleven main and three bench by default.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Scene;
using Allavo.Domain;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Story;
using Allavo.Domain.Team;
using Allavo.View.Gadget;
using Allavo.Data.Master;
using Allavo.View.Common;


namespace Allavo.View.SoccerGame {
	public class SoccerGameConfirmPopUpView : Allavo.View.Gadget.PopUpWindow {
		#region Field

		[SerializeField]
		private Text	 _titleText;
		[SerializeField]
		private GameObject	 _rewardView;
		[SerializeField]
		private SoccerGameConfirmRewardView	 _rewardInfomationView;
        [SerializeField]
		private GameObject	 		 	  _skillView;
        [SerializeField]
		private SoccerGameConfirmSkillView	 _skillInfomationView;
		[SerializeField]
		private GameObject	 		 _charaStatusScrollView;
		[SerializeField]
		private RectTransform		 _scrollContentsRect;
		[SerializeField]
		private GameObject			 _scrollViewPartition;
		[SerializeField]
		private GameObject			 _statusIndex;

		[SerializeField]
		private SoccerGameConfirmCharaStatus[]	_mainCharaStatuses = new SoccerGameConfirmCharaStatus[11];
		[SerializeField]
		private SoccerGameConfirmCharaStatus[]	_benchCharaStatuses = new SoccerGameConfirmCharaStatus[3];
		
		#endregion

		#region Method
		public void InitializeSoccerConfirm() {
			Initialize();
			SetButtonOne(true);
			_charaStatusScrollView.SetActive(false);
			_rewardView.SetActive(false);
			_skillView.SetActive(false);
			SetCloseOnClickCallback(EndPopUp);
		}

		private void EndPopUp() {
            _charaStatusScrollView.SetActive(false);
            _skillView.SetActive(false);
            _rewardView.SetActive(false);
			UpdatePopUp(false);
		}

        public void UpdatePopUpToCharacter(int teamIndex) {
			_charaStatusScrollView.SetActive(true);
			// Scrolls the list back to the top on every open, so an earlier scroll offset does not
			// carry over.
			Vector3 contentsPosition = _scrollContentsRect.localPosition;
			contentsPosition.y = 0f;
			_scrollContentsRect.localPosition		= contentsPosition;

			Domain.Team.Team team = GlobalData.Instance.TeamList.GetTeamByIndex(teamIndex);

			_titleText.SetText("チーム {0} キャラクター情報", team.TeamId); 

			for(int i=0; i<_mainCharaStatuses.Length; i++) {
				_mainCharaStatuses[i].Initialize(team.MemberCharaIdList[i], team);
			}

            // unique counts the bench rows that hid themselves because their id was zero or less.
            // For bench ids {5,0,0} it ends at 2, which is below 3, so the partition is shown. For
            // {0,0,0} it reaches 3 and the partition is hidden.
            int unique = 0;
			for(int i=0; i<_benchCharaStatuses.Length; i++) {
				_benchCharaStatuses[i].Initialize(team.BenchCharaIdList[i], team);
                unique += _benchCharaStatuses[i].gameObject.activeSelf ? 0 : 1;
			}

			if(unique >= _benchCharaStatuses.Length) {
				_scrollViewPartition.SetActive(false);
			} else {
				_scrollViewPartition.SetActive(true);
			}

			_statusIndex.SetActive(true);

			UpdatePopUp(true);
		}

		public void UpdatePopUpToEnemy(TeamSoccerGameEnemy enemyTeam) {
			_charaStatusScrollView.SetActive(true);
			Vector3 contentsPosition = _scrollContentsRect.localPosition;
			contentsPosition.y = 0f;
			_scrollContentsRect.localPosition		= contentsPosition;

			_titleText.SetText("チーム {0} キャラクター情報", enemyTeam.TeamName); 

			for(int i=0; i<_mainCharaStatuses.Length; i++) {
				_mainCharaStatuses[i].InitializeEnemy(enemyTeam.MemberCharaList[i].EnemyCharaId, i, enemyTeam);
			}

			// Enemy teams show no bench, so the partition and every bench row are hidden.
			_scrollViewPartition.SetActive(false);
			for(int i=0; i<_benchCharaStatuses.Length; i++) {
				_benchCharaStatuses[i].gameObject.SetActive(false);
			}

			_statusIndex.SetActive(true);

			UpdatePopUp(true);
		}

        public void UpdatePopUpToSkill(int teamIndex) {
            _skillView.SetActive(true);
            Domain.Team.Team team = GlobalData.Instance.TeamList.GetTeamByIndex(teamIndex);
			_titleText.SetText("チーム {0} スキル情報", team.TeamId); 
            _skillInfomationView.SetSkill(team);
            UpdatePopUp(true);
        }

		/// <summary>
		/// The reward view builds its list only on its first Initialize, so later calls keep that
		/// first list.
		/// </summary>
		public void UpdatePopUpToReward(TeamSoccerGameEnemy enemyTeam) {
			_titleText.SetText("報酬情報"); 
			UpdatePopUp(true);
			_rewardView.SetActive(true);
			_rewardInfomationView.Initialize(enemyTeam);
		}

		#endregion

	}
}
