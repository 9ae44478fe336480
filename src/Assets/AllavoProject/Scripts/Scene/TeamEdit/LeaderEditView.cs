/*
 * Lets the player pick the team leader. Each field icon is placed at its formation position and
 * gets its chara icon, which loads asynchronously. Tapping an icon moves the leader panel onto it
 * and writes that chara's id to _localTeam. OnDecide passes the team to the scene and moves to the
 * team list. Initialize calls SetReady without waiting for the icon images to load.
 */
using Amazing.Audio;
using Amazing.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.TeamEdit
{
	using Core;
	using Domain.Chara;
	using Domain.Core;
	using Domain.Team;
	using Domain.TeamEdit;
	using Infrastructure.WebAPI.Team;
	using Scene;

	public class LeaderEditView : ViewMonoBehaviour 
	{
		[SerializeField] private TeamEditScene _teamEditScene;
		[SerializeField] private GameObject _leaderPanel;
		[SerializeField] private Text _leaderNameText; 

		/// <summary>
		/// Keyed by chara id, so a repeated member is stored once; SetLeaderText can name only ids
		/// found here.
		/// </summary>
		private Dictionary<int, Chara> _teamCharaList;
		private TeamResponse _localTeam;

		[SerializeField] private FiledIconView[] _fieldIconArray = new FiledIconView[11];	


		public void Initialize(Team team)
		{
			_localTeam = team.Response;
			_teamCharaList = new Dictionary<int, Chara>();

			Vector3 iconPosition = Vector3.zero;
			Formation formation = new Formation(team.FormationId);

			var globalData = GlobalData.Instance;
			for(int i = 0; i < _fieldIconArray.Length; i++)
			{
				// The member list needs at least as many entries as _fieldIconArray, which has
				// eleven slots by default.
				int charaId = team.MemberCharaIdList[i];
				Chara chara = globalData.CharaList.GetChara(team.MemberCharaIdList[i]);

				if(_teamCharaList.ContainsKey(charaId) == false)
				{
					_teamCharaList.Add(charaId, chara);
				}

				{
					// Per-iteration locals let each callback refer to its own icon, whereas the
					// loop counter i is shared by all of them.
					FiledIconView fieldIcon = _fieldIconArray[i];
					_fieldIconArray[i].SetCharaId(charaId);
					_fieldIconArray[i].SetIconButtonEvent(()=>
						{
							OnFieldChara(charaId);
							_leaderPanel.transform.localPosition = fieldIcon.transform.localPosition;
					});
					FiledIconView iconScript = _fieldIconArray[i];
					GameAssetManager.Instance.LoadCharaIconImage(charaId, (asset)=>
						{
							iconScript.SetImageSprite(asset);
						});
				}

				// Converts the formation's position into the icon's local position.
				iconPosition = formation.GetTeamIconPosition(formation.FormationPositionList[i]);
				_fieldIconArray[i].transform.localPosition = iconPosition;

				// Places the panel on the current leader; if no member matches, the panel is left
				// as it was.
				if(team.LeaderCharaId == charaId)
				{
					_leaderPanel.transform.localPosition = _fieldIconArray[i].transform.localPosition;
					_leaderPanel.SetActive(true);
					SetLeaderText(charaId);
				}
			}

			gameObject.SetActive(true);
			_teamEditScene.SetReady();
		}

		public void OnBack()
		{
			_teamEditScene.TransitionPrevEditType();
			_teamEditScene.SetPrevType(TeamEditStateType.TeamList);
		}

		public void OnDecide()
		{
			_teamEditScene.SetNowTeam(_localTeam);
			_teamEditScene.TransitionTeamEditType(TeamEditStateType.TeamList);
			AudioManager.Instance.PlaySE(CommonSEType.Select);
		}

		public void OnFieldChara(int charaId)
		{
			SetLeaderText(charaId);
			// The choice lives only in _localTeam until OnDecide; OnBack does not call SetNowTeam.
			_localTeam.leaderCharaId = charaId;
		}

		private void SetLeaderText(int charaId)
		{
			Chara chara = _teamCharaList[charaId];
			_leaderNameText.SetText("{0}", chara.Name); 
		}

	}

}
