/*
 * Runs auto team building: Initialize stores the team, shows the view and marks the scene ready.
 * OnAutoEdit builds an AutoEdit from the team's response, applies the chosen EditType, makes the
 * result the scene's current team, returns to the team list and plays the select sound.
 */
using Amazing.Audio;
using UnityEngine;

namespace Allavo.View.TeamEdit
{
	using Domain.Team;
	using Domain.TeamEdit;
	using Scene;

	// おまかせ編成: 方針 (シュート/ドリブル/パス/ディフェンス) を選んでチームを自動で組む
	public class AutoEditView : ViewMonoBehaviour
	{
		[SerializeField] private TeamEditScene _teamEditScene;

		private Team _team;

		public void Initialize(Team team)
		{
			_team = team;
			gameObject.SetActive(true);
			_teamEditScene.SetReady();
		}

		public void OnBack()
		{
			_teamEditScene.TransitionPrevEditType();
			_teamEditScene.SetPrevType(TeamEditStateType.TeamList);
		}

		// ボタンから EditType の値で呼ばれる
		public void OnAutoEdit(int editType)
		{
			AutoEdit autoEdit = new AutoEdit(_team.Response);
			autoEdit.SetAutoTeam((EditType)editType);
			_teamEditScene.SetNowTeam(autoEdit.GetEditTeam());
			_teamEditScene.TransitionTeamEditType(TeamEditStateType.TeamList);
			AudioManager.Instance.PlaySE(CommonSEType.Select);
		}
	}
}
