/*
 * Shows a pop-up listing received rewards. Each reward is registered with Add or Adds before the
 * window is filled. The first Add of each reward kind or id takes a snapshot of that kind's
 * current value from GlobalData, and every Add adds its amount to a running count in _getNums.
 * SetData then builds one row per recorded kind or id, comparing the snapshot with GlobalData's
 * value at that moment. SetPostData builds rows that mostly show only the amount. Init runs once,
 * ClearnUp resets everything for reuse, and SetData only shows a change if Add ran before
 * GlobalData reflected the reward.
 */
using UnityEngine;
using System.Collections.Generic;
using Amazing;
using UnityEngine.Events;
using UnityEngine.UI;

using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Item;
using Allavo.Domain.Room;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.View.Gadget;

namespace Allavo.View.Common
{
	using Item = Domain.Item.Item;
	using Costume = Domain.Chara.Costume;
	using Skill = Domain.Chara.Skill;
	public class ResultGetObjectPopUpWindowView : PopUpWindow
	{
		/// <summary>
		/// Row template; SetData and SetPostData instantiate one copy under _contents for each
		/// reward kind or id.
		/// </summary>
		[SerializeField]
		private ResultGetObjectView _prefab;
		[SerializeField]
		private GameObject _contents;

		/// <summary>
		/// Null means no SStar reward has been added yet, so this field is both the snapshot and
		/// the flag that decides whether an SStar row is built.
		/// </summary>
		private SStar _beforeSStar = null;
		/// <summary>
		/// -1 marks MP as not yet added; _beforeExchangePoint uses the same marker.
		/// </summary>
		private int _beforeMP = -1;
		/// <summary>
		/// Per-id snapshots: a key being present means that id was added, and its value is null
		/// when the list had no entry for the id at the first Add.
		/// </summary>
		private Dictionary< int, Item > _beforeItems = new Dictionary< int, Item >();
		private Dictionary< int, RecoveryItem > _beforeRecoveryItems = new Dictionary< int, RecoveryItem >();
		private Dictionary< int, KeyItem > _beforeKeyItems = new Dictionary< int, KeyItem >();
		private Dictionary< int, Costume > _beforeCostumes = new Dictionary< int, Costume >();
		private Dictionary< int, Skill > _beforeSkills = new Dictionary< int, Skill >();
		private int _beforeExchangePoint = -1;
		private Dictionary< int, RoomItem > _beforeRoomItems = new Dictionary< int, RoomItem >();
		/// <summary>
		/// Outer key is the reward type, inner key is the object id (always 0 for SStar, MP and
		/// ExchangePoint), and the value is the summed amount; for example Add(Item, 5, 2) then
		/// Add(Item, 5, 3) leaves _getNums[Item][5] at 5.
		/// </summary>
		private Dictionary< int, Dictionary< int, int > > _getNums = new Dictionary< int, Dictionary< int, int > >();
		/// <summary>
		/// Rows created by SetData or SetPostData, kept so ClearnUp can call Cleanup on each one
		/// before their objects are deleted.
		/// </summary>
		private List< ResultGetObjectView > _resultGetObjects = new List< ResultGetObjectView >();

		/// <summary>
		/// Becomes true only in a recognised switch branch of Add; an unknown type still gets an
		/// empty inner dictionary but leaves this false.
		/// </summary>
		public bool IsAddedObject { get; private set; }

		public ResultGetObjectPopUpWindowView()
			: base()
		{}

		/// <summary>
		/// Sets up the window's buttons, with closing routed to UpdatePopUp(false), then resets
		/// state and starts hidden.
		/// </summary>
		public void Init()
		{
			this.SetButtonOne( true ); 
			this.SetCloseButtonActive( true );
			this.SetCloseOnClickCallback( () =>
			{
				this.UpdatePopUp( false );
			});

			this.ClearnUp();
			this.gameObject.SetActive( false );
		}

		/// <summary>
		/// Puts every snapshot and count back to its empty or sentinel value. It runs Cleanup on
		/// each row before deleting all children of _contents, and moves the container back to y 0
		/// so a reused window starts from its top position.
		/// </summary>
		public void ClearnUp()
		{
			_beforeItems.Clear();
			_beforeCostumes.Clear();
			_beforeSkills.Clear();
			_beforeRecoveryItems.Clear();
			_beforeKeyItems.Clear();
			_beforeSStar = null;
			_beforeMP = -1;
			_beforeExchangePoint = -1;
			_beforeRoomItems.Clear();
			_getNums.Clear();
			IsAddedObject = false;

			for( int i= 0,  count= _resultGetObjects.Count; i< count; i++ )
			{
				_resultGetObjects[ i ].Cleanup();
			}
			_resultGetObjects.Clear();

			ObjectUtility.DeleteChildAll( _contents );

			Vector3 pos= _contents.transform.localPosition;
			pos.y = 0.0f;
			_contents.transform.localPosition = pos;
		}

		/// <summary>
		/// Sums the recorded amounts for one type, or for one id of it. With _getNums[Item] = {5:5,
		/// 7:1}, GetNum(Item) gives 6, GetNum(Item, 7) gives 1, and an unrecorded type gives 0.
		/// Single-valued kinds are stored under id 0, so query them with 0 or the default -1.
		/// </summary>
		public int GetNum( int objectType, int objectId = -1 )
		{
			int num = 0;
			if ( _getNums.ContainsKey ( objectType ) )
			{
				foreach( KeyValuePair<int, int> pair in _getNums[ objectType ] )
				{
					if ( objectId == -1 || objectId == pair.Key )
					{
						num += pair.Value;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Forwards each response to Add in array order; repeated ids accumulate.
		/// </summary>
		public void Adds( RewardObjectResponse[] rewardObjectResponses )
		{
			foreach( RewardObjectResponse rewardObjectResponse in rewardObjectResponses )
			{
				Add( rewardObjectResponse.objectType, rewardObjectResponse.objectId, rewardObjectResponse.objectNum );
			}
		}

		public void Add( int objectType, int objectId, int objectNum = 1 )
		{
			// Created before the switch, so a type with no case still leaves an entry behind.
			if ( !_getNums.ContainsKey ( objectType ) )
			{
				_getNums.Add ( objectType, new Dictionary< int, int >() );
			}

			switch( objectType )
			{
				//リストに追加
				case ( int )RewardType.SStar:
					// The snapshot is taken only on the first SStar Add. The inner key 0 is
					// created in the same branch, so the += below always finds it, and later Adds
					// only increase the total.
					if( _beforeSStar == null )
					{
						var sstar = GlobalData.Instance.SStar;
						// Builds a new SStar from the free and paid values, so the snapshot is a
						// separate object from GlobalData's.
						_beforeSStar = new SStar( sstar.FreeSStar, sstar.PaySStar );
						_getNums[ objectType ].Add ( 0, 0 );
					}

					_getNums[ objectType ][ 0 ] += objectNum;
					IsAddedObject = true;
					break;

				case ( int )RewardType.MP:
					// The snapshot and the key 0 entry are created together, mirroring the SStar
					// branch.
					if( _beforeMP == -1 )
					{
						_beforeMP = GlobalData.Instance.User.MP;
						_getNums[ objectType ].Add ( 0, 0 );
					}

					_getNums[ objectType ][ 0 ] += objectNum;
					IsAddedObject = true;
					break;

				case ( int )RewardType.Costume:
					if( !_beforeCostumes.ContainsKey ( objectId ) )
					{
						var costume = GlobalData.Instance.CostumeList.GetCostume(objectId);
						// A missing costume is still recorded as a null snapshot so the id gets a
						// row; SetData passes that null through as the before value.
						if(costume == null)
						{
							_beforeCostumes[ objectId ] = null;
						}
						else
						{
							// Stores a new Costume built from the list's entry rather than the
							// list's own instance.
							_beforeCostumes[ objectId ] = new Costume(costume);
						}
						_getNums[ objectType ].Add ( objectId, 0 );
					}

					_getNums[ objectType ][ objectId ] += objectNum;
					IsAddedObject = true;
					break;
					
				case ( int )RewardType.Skill:
					if( !_beforeSkills.ContainsKey ( objectId ) )
					{
						var skill = GlobalData.Instance.SkillList.GetSkill(objectId);
						if(skill == null)
						{
							_beforeSkills[ objectId ] = null;
						}
						else
						{
							_beforeSkills[ objectId ] = new Skill(skill);
						}
							
						_getNums[ objectType ].Add ( objectId, 0 );
					}

					_getNums[ objectType ][ objectId ] += objectNum;
					IsAddedObject = true;
					break;

				case ( int )RewardType.Item:
					if( !_beforeItems.ContainsKey ( objectId ) )
					{
						var item = GlobalData.Instance.ItemList.GetItem ( objectId );
						// When the item is missing, a null snapshot is stored; SetData later
						// treats null as a held count of 0.
						if ( item == null )
						{
							_beforeItems[ objectId ] = null;
						}
						else
						{
							_beforeItems[ objectId ] = new Item ( item );
						}

						_getNums[ objectType ].Add ( objectId, 0 );
					}

					_getNums[ objectType ][ objectId ] += objectNum;
					IsAddedObject = true;
					break;
					
				case ( int )RewardType.RecoveryItem:
					if( !_beforeRecoveryItems.ContainsKey ( objectId ) )
					{
						// Recovery, key, and room items follow the same pattern as Item: snapshot
						// on the first Add per id, null when absent.
						var recoveryItem = GlobalData.Instance.RecoveryItemList.GetItem(objectId);
						if(recoveryItem == null)
						{
							_beforeRecoveryItems[ objectId ] = null;
						}
						else
						{
							_beforeRecoveryItems[ objectId ] = new RecoveryItem( recoveryItem );
						}
						_getNums[ objectType ].Add ( objectId, 0 );
					}

					_getNums[ objectType ][ objectId ] += objectNum;
					IsAddedObject = true;
					break;
					
				case ( int )RewardType.KeyItem:
					if( !_beforeKeyItems.ContainsKey ( objectId ) )
					{
						var keyItem = GlobalData.Instance.KeyItemList.GetItem(objectId);
						if(keyItem == null)
						{
							_beforeKeyItems[ objectId ] = null;
						}
						else
						{
							_beforeKeyItems[ objectId ] = new KeyItem( keyItem );
						}
					
						_getNums[ objectType ].Add ( objectId, 0 );
					}

					_getNums[ objectType ][ objectId ] += objectNum;
					IsAddedObject = true;
					break;

				case ( int )RewardType.ExchangePoint:
					if( _beforeExchangePoint == -1 )
					{
						// Stores the point value itself; -1 means nothing has been recorded yet.
						_beforeExchangePoint = GlobalData.Instance.ExchangePoint.Point;
						_getNums[ objectType ].Add ( 0, 0 );
					}

					_getNums[ objectType ][ 0 ] += objectNum;
					IsAddedObject = true;
					break;
					
				case ( int )RewardType.RoomItem:
					if( !_beforeRoomItems.ContainsKey ( objectId ) )
					{
						var roomItem = GlobalData.Instance.RoomItemList.GetRoomItem ( objectId );
						if ( roomItem == null )
						{
							_beforeRoomItems[ objectId ] = null;
						}
						else
						{
							_beforeRoomItems[ objectId ] = new RoomItem ( roomItem );
						}
					
						_getNums[ objectType ].Add ( objectId, 0 );
					}

					_getNums[ objectType ][ objectId ] += objectNum;
					IsAddedObject = true;
					break;
			}
		}

		/// <summary>
		/// Rows are added in a fixed order: SStar, MP, costumes, skills, items, recovery items, key
		/// items, exchange points, room items. Each row is initialised with the given
		/// MonoBehaviour, then given the before value, the current value, and the amount received.
		/// This method does not clear existing rows, so calling it twice without ClearnUp appends
		/// duplicates.
		/// </summary>
		public void SetData( MonoBehaviour monoBehaviour, string text = "以下のものを受け取りました" )
		{
			this.SetWindowText( text, 20 );

			//無料、有料で分けられているので、合算
			if( _beforeSStar != null )
			{
				var sstar = GlobalData.Instance.SStar;
				var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
				view.Initialize(monoBehaviour);
				// For example, a snapshot balance of 100, a received total of 50 and a current
				// balance of 150 produce a row with those three numbers.
				view.SetSStarData( _beforeSStar.GetBalance(), sstar.GetBalance(), _getNums[ (int)RewardType.SStar ][ 0 ] );
				_resultGetObjects.Add( view );
			}
			
			//スタミナは数値が分かれないので絶対
			if( _beforeMP != -1 )
			{
				// Read now, at display time, so the difference from _beforeMP includes every MP
				// change since the first MP Add.
				var mp = GlobalData.Instance.User.MP;
				var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
				view.Initialize(monoBehaviour);
				view.SetMPData( _beforeMP, mp, _getNums[ (int)RewardType.MP ][ 0 ] );
				_resultGetObjects.Add( view );
			}

			//ここから羅列
			if( _beforeCostumes.Count > 0 )
			{
				foreach( int costumeId in _beforeCostumes.Keys )
				{
					var beforeCostume = _beforeCostumes[ costumeId ];
					// Both the snapshot and the current entry can be null; they are passed to the
					// row unchanged.
					var costume = GlobalData.Instance.CostumeList.GetCostume( costumeId );

					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					view.SetCostumeData( beforeCostume, costume, _getNums[ (int)RewardType.Costume ][ costumeId ] );
					_resultGetObjects.Add( view );
				}
			}
			
			//ここから羅列
			if( _beforeSkills.Count > 0 )
			{
				foreach( int skillId in _beforeSkills.Keys )
				{
					var beforeSkill = _beforeSkills[ skillId ];
					var skill = GlobalData.Instance.SkillList.GetSkill ( skillId );

					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					view.SetSkillData( beforeSkill, skill, _getNums[ (int)RewardType.Skill ][ skillId ] );
					_resultGetObjects.Add( view );
				}
			}

			//ここから羅列
			if( _beforeItems.Count > 0 )
			{
				foreach( int itemId in _beforeItems.Keys )
				{
					// A null snapshot means the item had no list entry; for example, a first-time
					// item received 3 times shows before 0, after 3, received 3.
					int beforeItemNum = 0;
					if( _beforeItems[ itemId ] != null )
					{
						beforeItemNum = _beforeItems[ itemId ].ItemNum;	
					}

					// The after value comes from the list's count at this moment, not from before
					// plus received, so the two can disagree if other changes happened in between.
					int afterItemNum = GlobalData.Instance.ItemList.GetNum( itemId );

					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					view.SetItemData( itemId, beforeItemNum, afterItemNum, _getNums[ (int)RewardType.Item ][ itemId ] );
					_resultGetObjects.Add( view );
				}
			}
			
			//ここから羅列
			if( _beforeRecoveryItems.Count > 0 )
			{
				foreach( int recoveryItemId in _beforeRecoveryItems.Keys )
				{
					int beforeRecoveryItemNum = 0;
					if( _beforeRecoveryItems[ recoveryItemId ] != null )
					{
						beforeRecoveryItemNum = _beforeRecoveryItems[ recoveryItemId ].ItemNum;	
					}

					int afterRecoveryItemNum = GlobalData.Instance.RecoveryItemList.GetNum( recoveryItemId );

					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					view.SetRecoveryItemData( recoveryItemId, beforeRecoveryItemNum, afterRecoveryItemNum, _getNums[ (int)RewardType.RecoveryItem ][ recoveryItemId ] );
					_resultGetObjects.Add( view );
				}
			}

			//ここから羅列
			if( _beforeKeyItems.Count > 0 )
			{
				foreach( int keyItemId in _beforeKeyItems.Keys )
				{
					int beforeKeyItemNum = 0;
					if( _beforeKeyItems[ keyItemId ] != null )
					{
						beforeKeyItemNum = _beforeKeyItems[ keyItemId ].ItemNum;	
					}

					// Key items use the same before and after calculation as items.
					int afterKeyItemNum = GlobalData.Instance.KeyItemList.GetNum( keyItemId );

					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					view.SetKeyItemData( keyItemId, beforeKeyItemNum, afterKeyItemNum, _getNums[ (int)RewardType.KeyItem ][ keyItemId ] );
					_resultGetObjects.Add( view );
				}
			}

			//交換ポイント
			if( _beforeExchangePoint != -1 )
			{
				// Current points, compared with the snapshot taken at the first ExchangePoint Add.
				var point = GlobalData.Instance.ExchangePoint.Point;
				var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
				view.Initialize(monoBehaviour);
				view.SetExchangePointData( _beforeExchangePoint, point, _getNums[ (int)RewardType.ExchangePoint ][ 0 ] );
				_resultGetObjects.Add( view );
			}
			
			//ここから羅列
			if( _beforeRoomItems.Count > 0 )
			{
				foreach( int roomItemId in _beforeRoomItems.Keys )
				{
					int beforeRoomItemNum = 0;
					if( _beforeRoomItems[ roomItemId ] != null )
					{
						// Room items read RoomItemNum rather than ItemNum for the before count.
						beforeRoomItemNum = _beforeRoomItems[ roomItemId ].RoomItemNum;	
					}

					int afterRoomItemNum = GlobalData.Instance.RoomItemList.GetNum( roomItemId );

					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					view.SetRoomItemData( roomItemId, beforeRoomItemNum, afterRoomItemNum, _getNums[ (int)RewardType.RoomItem ][ roomItemId ] );
					_resultGetObjects.Add( view );
				}
			}
		}
		
		/// <summary>
		/// Uses the same fixed row order as SetData. The snapshot fields here only decide which
		/// rows exist, and most rows receive just the id and the received amount.
		/// </summary>
		public void SetPostData( MonoBehaviour monoBehaviour, string text= "以下のものが受取ポストに送られました" )
		{
			this.SetWindowText ( text, 20 );
			
			//無料、有料で分けられているので、合算
			if( _beforeSStar != null )
			{
				var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
				view.Initialize(monoBehaviour);
				// Only the summed SStar amount is shown; neither balance is read.
				view.SetPostSStarData( _getNums[ (int)RewardType.SStar ][ 0 ] );
				_resultGetObjects.Add( view );
			}
			
			//スタミナは数値が分かれないので絶対
			if( _beforeMP != -1 )
			{
				var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
				view.Initialize(monoBehaviour);
				view.SetPostMPData( _getNums[ (int)RewardType.MP ][ 0 ] );
				_resultGetObjects.Add( view );
			}

			//ここから羅列
			if( _beforeCostumes.Count > 0 )
			{
				foreach( int costumeId in _beforeCostumes.Keys )
				{
					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					view.SetPostCostumeData( costumeId, _getNums[ (int)RewardType.Costume ][ costumeId ] );
					_resultGetObjects.Add( view );
				}
			}
			
			//ここから羅列
			if( _beforeSkills.Count > 0 )
			{
				foreach( int skillId in _beforeSkills.Keys )
				{
					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					view.SetPostSkillData( skillId, _getNums[ (int)RewardType.Skill ][ skillId ] );
					_resultGetObjects.Add( view );
				}
			}

			//ここから羅列
			if( _beforeItems.Count > 0 )
			{
				foreach( int itemId in _beforeItems.Keys )
				{
					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					view.SetPostItemData( itemId, _getNums[ (int)RewardType.Item ][ itemId ] );
					_resultGetObjects.Add( view );
				}
			}
			
			//ここから羅列
			if( _beforeRecoveryItems.Count > 0 )
			{
				foreach( int recoveryItemId in _beforeRecoveryItems.Keys )
				{
					// Recovery items are the exception in this method: they go through the same
					// before and after row setup as in SetData, including the null-as-0 rule.
					int beforeRecoveryItemNum = 0;
					if( _beforeRecoveryItems[ recoveryItemId ] != null )
					{
						beforeRecoveryItemNum = _beforeRecoveryItems[ recoveryItemId ].ItemNum;	
					}
					
					int afterRecoveryItemNum = GlobalData.Instance.RecoveryItemList.GetNum( recoveryItemId );
					
					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					view.SetRecoveryItemData( recoveryItemId, beforeRecoveryItemNum, afterRecoveryItemNum, _getNums[ (int)RewardType.RecoveryItem ][ recoveryItemId ] );
					_resultGetObjects.Add( view );
				}
			}

			//ここから羅列
			if( _beforeKeyItems.Count > 0 )
			{
				foreach( int keyItemId in _beforeKeyItems.Keys )
				{
					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					// Key items use the post row form with only id and amount, unlike recovery
					// items above.
					view.SetPostKeyItemData( keyItemId, _getNums[ (int)RewardType.KeyItem ][ keyItemId ] );
					_resultGetObjects.Add( view );
				}
			}

			//交換ポイント
			if( _beforeExchangePoint != -1 )
			{
				var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
				view.Initialize(monoBehaviour);
				// Shows only the received points; _beforeExchangePoint serves only as the added
				// flag here.
				view.SetPostExchangePointData( _getNums[ (int)RewardType.ExchangePoint ][ 0 ] );
				_resultGetObjects.Add( view );
			}
			
			//ここから羅列
			if( _beforeRoomItems.Count > 0 )
			{
				foreach( int roomItemId in _beforeRoomItems.Keys )
				{
					var view = UIUtil.Instantiate( _prefab, _contents.transform, false );
					view.Initialize(monoBehaviour);
					// Room item rows close the list and, like the other post rows, carry just the
					// id and the summed amount.
					view.SetPostRoomItemData( roomItemId, _getNums[ (int)RewardType.RoomItem ][ roomItemId ] );
					_resultGetObjects.Add( view );
				}
			}
		}
	}
}
