/*
 * Lists every formation from master data as a FormationView entry and hides the entry the team
 * currently uses, which is shown separately in _nowSelectFormation. Tapping an entry opens the
 * detail pop-up, which compares the current formation with the tapped one. Confirming writes the
 * new id into _localTeam, swaps which entry is hidden, and goes back through OnBack; OnBack sends
 * the team to the scene only if something changed. WaitInitialize waits for the current view,
 * every list entry and the pop-up to finish loading before it calls SetReady.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.View.TeamEdit
{
	using Domain.Core;
	using Domain.Team;
	using Domain.TeamEdit;
	using Infrastructure.WebAPI.Team;
	using Scene;

	public class FormationEditView : ViewMonoBehaviour 
	{
		[SerializeField] private TeamEditScene _teamEditScene;
		[SerializeField] private FormationView _formationPrefab;
		[SerializeField] private GameObject _contents;
		[SerializeField] private FormationView _nowSelectFormation;
		[SerializeField] private FormationDetailPopUpView _formationPopUp;

		private Team _oldTeam;
		private TeamResponse _localTeam;
		/// <summary>
		/// Keyed by formation id and kept across Initialize calls, so entries are instantiated once
		/// and reused.
		/// </summary>
		private Dictionary<int, FormationView> _formationObjectDictionary;
		private List<int> _formationIdList;
		private bool _isChange;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(Team team)
		{
			_oldTeam = team;
			_localTeam = team.Response;
			_isChange = false;
			gameObject.SetActive(true);
			_formationPopUp.Initialize();

			StartCoroutine(WaitInitialize());
		}

		/// <summary>
		/// 戻る
		/// </summary>
		public void OnBack()
		{
			if(_isChange)
			{
				_teamEditScene.SetNowTeam(_localTeam);
			}
			_teamEditScene.TransitionPrevEditType();
		}

		public void OnFormation(int formationId)
		{
			// The current id is read when OnFormation runs; its button only closes the pop-up,
			// with the undo sound.
			_formationPopUp.SetNowFormation(_oldTeam, _localTeam.formationId, ()=>
				{
					_formationPopUp.UpdatePopUp(false);
					AudioManager.Instance.PlaySE(CommonSEType.Undo);
				});
			_formationPopUp.SetContrastFormation(_oldTeam, formationId, ()=> OnFormationChange(formationId));
			_formationPopUp.UpdatePopUp(true);
		}

		private void OnFormationChange(int formationId)
		{
			_isChange = true;
			// Shows the old entry and hides the new one, so the list keeps leaving out the
			// formation in use. Example: current 3, choose 5, and entry 3 reappears while entry 5
			// hides.
			SetFormationObjectActive(_localTeam.formationId, true);
			_localTeam.formationId = formationId;
			SetFormationObjectActive(_localTeam.formationId, false);
			_nowSelectFormation.Initialize(_localTeam.formationId);
			_formationPopUp.UpdatePopUp(false);

			AudioManager.Instance.PlaySE(CommonSEType.Select);

			// _isChange is now true, so OnBack sends _localTeam to the scene.
			OnBack();
		}

		private void SetFormationObjectActive(int formationId, bool active)
		{
			// The id must be a key in the dictionary, or the indexer throws KeyNotFoundException.
			_formationObjectDictionary[formationId].gameObject.SetActive(active);
		}

		private void InitializeFormation()
		{
			if(_formationObjectDictionary == null)
			{
				_formationObjectDictionary = new Dictionary<int, FormationView>();
			}

			_formationIdList = MasterDataManager.Instance.MasterFormation.GetFormationIdList();

			for(int i = 0; i < _formationIdList.Count; i++)
			{
				// Declared inside the loop so each button's lambda captures its own id rather than
				// a shared counter.
				int formationId = _formationIdList[i];
				if(_formationObjectDictionary.ContainsKey(formationId) == false)
				{
					FormationView formationObject = UIUtil.Instantiate(_formationPrefab, _contents.transform, false);
					formationObject.Initialize(formationId);
					formationObject.SetButtonAddListener(()=> OnFormation(formationId));
					_formationObjectDictionary.Add(formationId, formationObject);
				}
				// Every entry is made visible again, because a previous pass may have hidden the
				// formation that was current then.
				_formationObjectDictionary[formationId].gameObject.SetActive(true);

                // During the tutorial the entry buttons are disabled but the entries stay visible.
                if(_teamEditScene.IsTutorial())
				{
					_formationObjectDictionary[formationId].SetButtonActive(false);
				}
				else
				{
					_formationObjectDictionary[formationId].SetButtonActive(true);
				}
			}
		}

		private IEnumerator WaitInitialize()
		{
			_nowSelectFormation.Initialize(_localTeam.formationId);
			while(_nowSelectFormation.IsReady == false){ yield return null; }

			InitializeFormation();

			// The count is rebuilt from zero each frame. Example: with 8 entries, the loop waits
			// until all 8 report IsReady in the same pass.
			int readyCounter = 0;
			while(true)
			{
				for(int i = 0; i < _formationIdList.Count; i++)
				{
					int formationId = _formationIdList[i];
					readyCounter += (_formationObjectDictionary[formationId].IsReady)? 1 : 0;
				}

				if(readyCounter >= _formationObjectDictionary.Count)
				{
					break;
				}
				readyCounter = 0;
				yield return null;
			}

			while(_formationPopUp.IsLoaded == false) { yield return null; }
		
			// The current formation's entry is hidden only after everything has loaded.
			SetFormationObjectActive(_localTeam.formationId, false);
			_teamEditScene.SetReady();
		}
	}
}
