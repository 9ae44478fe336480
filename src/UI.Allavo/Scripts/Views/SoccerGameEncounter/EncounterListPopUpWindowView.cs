/*
 * Shows a list of pending encounters, with one EncounterObjectView row per man id, plus a second
 * popup that asks whether to reject one. Init must run first: it wires the close button and hides
 * the window. Open returns the contents to the origin, adds or refreshes rows from the global
 * encounter list, reorders them and shows the window. Each UpdateSecondly call refreshes the
 * countdowns of active rows and the reject popup text. Rows are kept in a dictionary keyed by man
 * id and are reused across openings, not destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Allavo.View.Gadget;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.SoccerGameEncounter;
using Allavo.Infrastructure.WebAPI.SoccerGameEncounter;
using Allavo.Data.Master;

namespace Allavo.View.SoccerGameEncounter
{
	public class EncounterListPopUpWindowView : PopUpWindow
	{
		[SerializeField]
		private EncounterObjectView _prefab = null;
		[SerializeField]
		private GameObject _contents = null;
		[SerializeField]
		private GameObject _noneObject = null;
		private Encounter _selectEncounter = null;


		private PopUpWindow _popUpWindow = null;
		/// <summary>
		/// On first access, the confirmation popup is created from a Resources prefab as a sibling
		/// of this window. Its scale and local position are then reset so it sits at the parent's
		/// origin.
		/// </summary>
		public PopUpWindow PopUpWindow
		{
			get
			{
				if ( _popUpWindow == null )
				{
					GameObject popUpObj = Resources.Load( "Prefabs/Gadget/PopUp" ) as GameObject;

					_popUpWindow = popUpObj.Instantiate<PopUpWindow>( gameObject.transform.parent, false);
					_popUpWindow.transform.localScale = Vector3.one;
					_popUpWindow.transform.localPosition = Vector3.zero;

					_popUpWindow.Initialize();
				}
				return _popUpWindow;
			}
		}
		/// <summary>
		/// Rows are keyed by Encounter.ManId. A rejected row stays in the dictionary but is
		/// deactivated, so the activeSelf checks skip it until SetEncounter activates it again.
		/// </summary>
		Dictionary<int, EncounterObjectView> _encounterViewDictionary = new Dictionary<int, EncounterObjectView>();
		public void Init()
		{
			base.Initialize();
			base.SetButtonOne( true );
			base.SetCloseButtonActive( true );
			base.SetCloseOnClickCallback( () =>
			{
				UpdatePopUp( false );
			} );

			ClearnUp();

			gameObject.SetActive( false );
		}

		public void Open()
		{
			ClearnUp();

			SetEncounters();
			
			UpdatePopUp( true );
		}

		public void UpdateSecondly()
		{
			foreach(EncounterObjectView encounterView in _encounterViewDictionary.Values)
			{
				if(encounterView.gameObject.activeSelf)
				{
					encounterView.UpdateData();
				}
			}
			UpdateRejectWindow();
		}
		
		/// <summary>
		/// Only active rows get Cleanup. The contents' local y is then reset to 0.
		/// </summary>
		private void ClearnUp()
		{
			foreach (EncounterObjectView encounterView in _encounterViewDictionary.Values)
			{
				if(encounterView.gameObject.activeSelf)
				{
					encounterView.Cleanup();
				}
				
			}
			Vector3 pos = _contents.transform.localPosition;
			pos.y = 0f;
			_contents.transform.localPosition = pos;

		}

		private void SetEncounters()
		{
			List<Encounter> encounterList = GlobalData.Instance.EncounterList.GetEncounters();
			int encountCount = encounterList.Count;
			for (int i = 0; i < encountCount; ++i)
			{
				// Entries whose EncounterEnemyId is -1 are skipped, so no row is created or
				// refreshed for them.
				if(encounterList[i].EncounterEnemyId == -1)
				{
					continue;
				}
				Add( encounterList[i] );
			}
			UpdateSort();

			// The empty-state object follows IsEncounter on the global list, not the number of
			// rows added here.
			bool isNone = !GlobalData.Instance.EncounterList.IsEncounter();
			_noneObject.SetActive( isNone);
		}



		private void Add(Encounter encounter)
		{
			if(_encounterViewDictionary.ContainsKey(encounter.ManId))
			{
				_encounterViewDictionary[encounter.ManId].SetEncounter( encounter );
			}
			else
			{
				EncounterObjectView newObj = _prefab.Instantiate<EncounterObjectView>( _contents.transform, false );
				newObj.Init( this );
				newObj.SetEncounter( encounter );
				_encounterViewDictionary.Add( encounter.ManId, newObj );
			}

			
		}
		

		public void RejectConfirm(Encounter encounter)
		{
			_selectEncounter = encounter;

			PopUpWindow.SetButtonOne(false);
			PopUpWindow.SetTrueButtonText( "拒否する", 20 );
			PopUpWindow.SetTrueOnClickCallback( () =>
			 {
				 Reject(_selectEncounter.ManId);
			 } );

			PopUpWindow.SetFalseButtonText( "閉じる", 20 );
			PopUpWindow.SetFalseOnClickCallback( () =>
			{
				PopUpWindow.UpdatePopUp( false );
			} );

			UpdateRejectWindow(true);

			PopUpWindow.UpdatePopUp(true);
		}

		/// <summary>
		/// This does nothing until the popup has been created. Without forceUpdate it only acts on
		/// a visible popup. If the encounter can no longer be played, the popup closes. Otherwise
		/// the text is rebuilt, with a remaining-time line only when GetLimitTime is not -1.
		/// </summary>
		private void UpdateRejectWindow(bool forceUpdate = false)
		{
			if(_popUpWindow != null)
			{
				if (forceUpdate || PopUpWindow.gameObject.activeSelf)
				{
					bool soccerGameEnable = _selectEncounter.IsSoccerGame();

					if (!soccerGameEnable)
					{
						_popUpWindow.UpdatePopUp( false );
					}
					else
					{
						string restTimeText = string.Empty;
						if(_selectEncounter.GetLimitTime() != -1)
						{
							TimeSpan restTime = TimeUtil.ToDateTimeOffset( _selectEncounter.GetLimitTime() ) - TimeUtil.GetNowDateTime();
							restTimeText = string.Format( "あと{0}\n", restTime.GetLeftTimeString() );
						}
						string window = string.Format( "練習試合を拒否しますか？\n{0}\n拒否するともう一度遭遇するまで\n練習試合できません", restTimeText );
						PopUpWindow.SetWindowText( window, 20 );
					}
				}
			}
		}

		public void Reject(int rejectManId)
		{
			SoccerGameEncounterRejectAPIRequest request = new SoccerGameEncounterRejectAPIRequest();
			request.manId = rejectManId;
			SoccerGameEncounterRejectAPI gateway = new SoccerGameEncounterRejectAPI();
			gateway.Request( request, ( response ) =>
			{
				GlobalData.Instance.EncounterList.Reject( response.rejectManId);
				// The row to hide is chosen by the man id in the response, not the requested one,
				// and that id must already be a key in the dictionary.
				_encounterViewDictionary[response.rejectManId].gameObject.SetActive( false );
				PopUpWindow.UpdatePopUp( false );

				bool isNone = !GlobalData.Instance.EncounterList.IsEncounter();
				_noneObject.SetActive(isNone);
			} );
		}

		private void UpdateSort()
		{
			List<Encounter> infos = GlobalData.Instance.EncounterList.GetEncounters();
			// The encounters are sorted ascending by EncounterTime, then each row is moved to
			// sibling index 0 in that order, so the latest encounter ends up first. For example,
			// times 10, 30, 20 sort to 10, 20, 30, and the rows end as 30, 20, 10.
			infos.Sort( (Encounter a, Encounter b) =>
			 {
				 return a.EncounterTime - b.EncounterTime;
			 });
			int count = infos.Count;
			for (int j = 0; j < count; ++j)
			{
				if(_encounterViewDictionary.ContainsKey( infos[j].ManId ))
				{
					_encounterViewDictionary[infos[j].ManId].transform.SetSiblingIndex( 0 );
				}
			}
		}

	}
}
