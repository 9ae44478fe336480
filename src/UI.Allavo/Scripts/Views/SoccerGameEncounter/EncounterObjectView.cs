/*
 * Displays one encounter row: the enemy team name looked up in master data, a countdown, and
 * reject and play buttons that are shown only while the encounter can still be played. Init wires
 * the buttons to the owning list, SetEncounter fills the row and makes it active, and the list's
 * repeated UpdateData calls keep the countdown current.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Allavo.Domain.Chara;
using Allavo.Domain.Skill;
using Allavo.Domain.Core;
using Allavo.Core;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Data.Master;
using Allavo.Domain.SoccerGameEncounter;
using Allavo.Infrastructure.WebAPI.SoccerGameEncounter;

namespace Allavo.View.SoccerGameEncounter
{
	public class EncounterObjectView : ViewMonoBehaviour
	{
		[SerializeField]
		Image _enemyCharaImage = null;
		[SerializeField]
		Text _enemyTeamNameText = null;
		[SerializeField]
		Text _timeLimitText = null;
		[SerializeField]
		private Button _rejectButton = null;
		[SerializeField]
		private Button _gameButton = null;
		[SerializeField]
		private GameObject _timeLimitOverObject = null;
		private EncounterListPopUpWindowView _parent = null;
		private Encounter _encounter = null;
		private bool _soccerGameEnable;
		public void Init(EncounterListPopUpWindowView parent)
		{
			_parent = parent;
			// Listeners are removed before new ones are added, so calling Init again does not
			// stack handlers.
			_rejectButton.onClick.RemoveAllListeners();
			_rejectButton.onClick.AddListener( () =>
			 {
				 OnClickRejectButton();
			 } );
			
			_gameButton.onClick.RemoveAllListeners();
			_gameButton.onClick.AddListener( () =>
			 {
				 OnClickGameButton();
			 } );
		}


		public void Cleanup()
		{
		}

		public void SetEncounter(Encounter encounter)
		{
			gameObject.SetActive( true );
			_encounter = encounter;

			
			// The placeholder name stays when the enemy id has no master record.
			string teamName = "？？？？";
			MasterSoccerGameEnemyTeamRecord enemyTeam = Singleton<MasterDataManager>.Instance.MasterSoccerGameEnemyTeam.Find( _encounter.EncounterEnemyId );
			if(enemyTeam != null)
			{
				teamName = enemyTeam.EnemyTeamName;
			}
			_enemyTeamNameText.text = "VS " + teamName;
			UpdateData( true );
		}

		public void UpdateData(bool forceUpdate = false)
		{
			if (_encounter != null)
			{
				// Button and time-over visibility is recomputed only on a forced call or when
				// IsSoccerGame changes. The countdown text, however, is rewritten on every call
				// while the encounter is playable.
				if(forceUpdate ||  _soccerGameEnable != _encounter.IsSoccerGame())
				{
					_soccerGameEnable = _encounter.IsSoccerGame();

					if(!_soccerGameEnable)
					{
						_timeLimitText.text = string.Empty;
					}
					
					_rejectButton.gameObject.SetActive(_soccerGameEnable );
					_gameButton.gameObject.SetActive(_soccerGameEnable );
					_timeLimitOverObject.SetActive(!_soccerGameEnable );
				}
				if(_soccerGameEnable)
				{
					
					TimeSpan restTime = TimeUtil.ToDateTimeOffset( _encounter.GetLimitTime() ) - TimeUtil.GetNowDateTime();
					_timeLimitText.text = string.Format( "あと{0}", restTime.GetLeftTimeString() );
				}
			}
		}


		void OnClickRejectButton()
		{
			if(_encounter != null)
			{
				_parent.RejectConfirm(_encounter);
			}
		}
		void OnClickGameButton()
		{
			if (_encounter != null)
			{
				// The man id is added as a scene argument before the SoccerGameConfirm scene is
				// loaded.
				AllavoSceneManager.Instance.AddSceneArg( SceneArg.SoccerGameConfirm_EncounterManId, _encounter.ManId );
				AllavoSceneManager.Instance.LoadScene( "SoccerGameConfirm" );
			}
		}
	}
}
