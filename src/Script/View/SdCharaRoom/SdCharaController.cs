/*
 * Manages the SD characters of a room. Views are registered asynchronously through Entry, counted
 * in _charaViewNum and kept in _charaViewList, and every other method takes indexes into that
 * list. Each frame, ActionUpdate runs each view's own action and then recomputes its z, and
 * AnimationLateUpdate follows. Touch lookups pick the visible chara whose head has the smallest z,
 * and serif display goes through a RoomChara and the shared SdCharaSerifView. A display filter,
 * force-hiding and party-change helpers toggle which views show, and the constructor registers the
 * controller with SdCharaAISituationManager before any entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Allavo;
using Allavo.View.SdCharaRoom.Ai;
using Allavo.View.Room.Object;
using Amazing;
using Amazing.Unity;

namespace Allavo.View.SdCharaRoom
{
	public partial class SdCharaController
	{
		private const float CORRECTION_TO_FEET_LOCAL_Y = 118;
		/// <summary>
		/// Offset added to every pop-up height: 118 / 100 = 1.18 world units.
		/// </summary>
		private const float CORRECTION_TO_FEET_Y = CORRECTION_TO_FEET_LOCAL_Y / 100;
		
		/// <summary>
		/// Number of registered views. It stays equal to _charaViewList.Count because both grow
		/// together only in the Entry callback, and every loop here iterates up to it.
		/// </summary>
		private int _charaViewNum;
		private List<SdCharaView> _charaViewList;
		private RoomObjectManager _roomObjectManager;
		private SdCharaSerifView _serifView;
		/// <summary>
		/// Entry count at which SdCharaAISituationManager.EntryEnd is called; ChangeMemberEntry
		/// raises it.
		/// </summary>
		private int _charaMaxNum = 0;
		
		private const float SPRITE_STUDIO_POS_RATE = 0.5f;
		
		/// <summary>
		/// -1 means no chara. ReserveTouchSdChara writes it and EndTouchSdChara clears it.
		/// </summary>
		private int _touchCharaIndexReserve = -1;
		private int _touchCharaIndex = -1;
		private bool _isReserveInvalid = false;
		
		/// <summary>
		/// -1 means no filter. Otherwise only the view with this CharaId stays shown, including
		/// views whose entry completes later.
		/// </summary>
		private int _displayFillterCharaId = -1;

		/// <summary>
		/// Created by the first Entry call with that call's charaId, and used for every serif
		/// lookup afterwards.
		/// </summary>
		private Allavo.Domain.Chara.RoomChara _roomChara;
			
		public SdCharaController (RoomObjectManager objectManager, SdCharaSerifView serifView, int charaMaxNum)
		{
			_roomObjectManager = objectManager;
			_serifView = serifView;
			_charaViewNum = 0;
			
			_charaViewList = new List<SdCharaView>();
			
			SdCharaAISituationManager.EntryController(this);
			
			this._charaMaxNum = charaMaxNum;
		}

		public List<SdCharaView> CharaViewList {
			get {
				return this._charaViewList;
			}
		}
		public bool IsTouchChara 
		{
			get
			{
				return (this._touchCharaIndex != -1);
			}
		}
		#region public 
		public void Entry( SdCharaView sdCharaView, Script_SpriteStudio_Root baseScript, Texture2D sdTexture, Transform parent, int charaId, MonoBehaviour belong){
			// Each entry works on its own instantiated copy of the base sprite root.
			Script_SpriteStudio_Root script = GameObject.Instantiate(baseScript) as Script_SpriteStudio_Root;
			// The coroutine runs on the caller-supplied MonoBehaviour and its callback may run
			// later, so the list and the count are updated only inside the callback.
			belong.StartCoroutine( sdCharaView.Entry(this, script, charaId, sdTexture, (SdCharaView view)=>{
				
				// Prevents the same view from being added twice if its entry completes again; the
				// count grows only together with the list.
				if(!this._charaViewList.Contains(view))
				{
					this._charaViewList.Add(view);
					_charaViewNum++;
				}
				
				if(_displayFillterCharaId != -1 && _displayFillterCharaId != charaId)
				{
					view.SetHideForce(true);
				}
				// Checked on every completion, so EntryEnd is called for each completion at or
				// above the maximum, not just the first one.
				if(_charaViewNum >= this._charaMaxNum)
				{
					SdCharaAISituationManager.EntryEnd();
				}
				
			}));
			
			if( this._roomChara == null)
			{
				this._roomChara = new Allavo.Domain.Chara.RoomChara(charaId);
			}
		}
		
		public Vector3 GetPopUpPos()
		{
			// Without a room object manager, the position comes from GetPracticePopUpPos instead
			// of a random active point.
			Vector3 pos = this._roomObjectManager != null ? (Vector3)this._roomObjectManager.SpaceDataManager.GetActivePointAreaAtRandom() : GetPracticePopUpPos();
			pos.y += CORRECTION_TO_FEET_Y;
			return pos;
		}
		
		public void ActionUpdate()
		{
			// The count is snapshotted into i, and views are updated in list order.
			for(int i = this._charaViewNum, index = 0; index < i; index++)
			{	
				//先にSDキャラ毎のアクションアップデートをする
				this._charaViewList[index].ActionUpdate();
				
				//そのあとに座標と描画順の調整を行う
				Vector3 sdCharaDispPos = this._charaViewList[index].transform.position;
				// Depth follows the pivot height: a pivot y of 0.35 gives 3.5 before rounding.
				// Lower charas therefore get a smaller z, which SearchTouchSdChara prefers. The
				// limit step and then the sort step adjust this value before it is written back.
				sdCharaDispPos.z = MathUtility.ToRoundDown(this._charaViewList[index].GetPivotPos().y * 10, 4);
				sdCharaDispPos = this._charaViewList[index].SetLimitePosZ(sdCharaDispPos);
				sdCharaDispPos = this._charaViewList[index].CharaSortPosZ(this._charaViewList, sdCharaDispPos);
				this._charaViewList[index].transform.position = sdCharaDispPos;
				
				// Lets the room objects react to the new z, but only when a room object manager
				// exists.
				this._roomObjectManager?.SetCharaPosZ(this._charaViewList[index]);
			}
		}
		
		public  void AnimationLateUpdate (){
			for(int i = this._charaViewNum, index = 0; index < i; index++)
			{	
				this._charaViewList[index].AnimationLateUpdate();
			}
		}	
		
		public void SetReserveInvalid(bool flg)
		{
			_isReserveInvalid = flg;
		}
		
		/// <summary>
		/// Returns the index of the visible chara hit at touchPos, or -1 if none is hit. Among
		/// several hits the smallest head z wins: heads hit at z 3.2 and 1.5 give the index of the
		/// one at 1.5.
		/// </summary>
		public int SearchTouchSdChara(Vector2 touchPos, bool isGameObjectTransform = false)
		{
			int index = -1;
			float nearCharaPosZ = 9999;
			for(int i = this._charaViewNum, cntr = 0; cntr < i; cntr++)
			{
				if(this._charaViewList[cntr].IsHide())continue;
				
				Vector3 sdCharaHeadPos = this._charaViewList[cntr].searchHeadTransform.position;
					
				float rangeRate = 0.95f;
				
				bool satisfying = false;
				// In this mode the body position is tested with 0.95 and the head with the tighter
				// 0.75. Otherwise only the head is tested, with 0.95.
				if(isGameObjectTransform == true)
				{
					satisfying = MathUtility.checkRangeDistance2D(touchPos, (Vector2)this._charaViewList[cntr].transform.position, rangeRate);
					rangeRate = 0.75f;
				}
				
				if(MathUtility.checkRangeDistance2D(touchPos, (Vector2)sdCharaHeadPos, rangeRate) || satisfying == true)
				{
					if(sdCharaHeadPos.z < nearCharaPosZ)
					{
						index = cntr;
						nearCharaPosZ = sdCharaHeadPos.z;
					}
				}
			}
			return index;
		}

		public int ReserveTouchSdChara(Vector2 touchPos)
		{
			// While reservation is invalid, no search is done and the previously reserved index is
			// returned unchanged.
			if(!_isReserveInvalid)
			{
				this._touchCharaIndexReserve = this.SearchTouchSdChara(touchPos);
			}
			return this._touchCharaIndexReserve;
		}
		
		public void EndTouchSdChara()
		{
			// Clears both the reserved index and the current touch index.
			this._touchCharaIndexReserve = -1;
			
			if(_touchCharaIndex == -1)
			{
				return ;
			}
			
			this._touchCharaIndex = -1;
		}
		
		public SdCharaView GetCharaView(int index)
		{
			return this._charaViewList[index];
		}
		
		public Transform  GetCharaTransform(int index)
		{
			return this._charaViewList[index].transform;
		}
		
		public int GetCharaId(int index)
		{
			return this._charaViewList[index].CharaId;
		}
		
		public int GetCharaIndex(int charaId)
		{
			for(int i = this._charaViewNum, cntr = 0; cntr < i; cntr++)
			{
				if(this._charaViewList[cntr].CharaId == charaId)
				{
					return cntr;
				}
			}
			return -1;
		}
		
		public bool IsCharaActive(int index)
		{
			if(this._charaViewList[index].IsHide())
			{
				return false;
			}
			return true;
		}
		
		public bool IsCharaFreeState(int index)
		{
			SdCharaView sdChara = this._charaViewList[index];
			
			return sdChara.IsFreeState() && !sdChara.IsApproachTarget;
		}
		
		/// <summary>
		/// True when any other chara with a positive CharaId lies within 40 of this chara's
		/// AiStatusPos, as judged by checkRangeDistance2D. The charaId must already be registered.
		/// </summary>
		public bool IsCharaNeard(int charaId)
		{
			bool isNear = false;
			
			int charaIndex = this.GetCharaIndex(charaId);
			
			Vector3 centerPos = this._charaViewList[charaIndex].AiStatusPos;
			
			for(int i = this._charaViewNum, cnt = 0; cnt < i; cnt++)
			{
				if(charaIndex == cnt)continue;
				
				if(this._charaViewList[cnt].CharaId <= 0)continue;
				
				Vector3 nowPos = this._charaViewList[cnt].AiStatusPos;
				if(MathUtility.checkRangeDistance2D((Vector2)centerPos, (Vector2)nowPos, 40))
				{
					isNear = true;
					break;
				}
			}
			
			return isNear;
		}

		/// <summary>
		/// シャッフルを行う
		/// </summary>
		private void Shuffle<T1>( ref T1[] array ) {
	        // Swaps each slot with a random slot of the whole array.
	        for( int i = 0; i < array.Length; i++ ) {
				T1 temp = array[i];
				int randomIndex = UnityEngine.Random.Range( 0, array.Length );
				array[i] = array[randomIndex];
				array[randomIndex] = temp;
			}
			// Each null at position i is then swapped with the element right after it, moving it
			// one slot toward the end: [null, a, b] becomes [a, null, b] and then [a, b, null].
			for( int i = 0; i < array.Length-1; i++ ) {
				for( int j = i+1; j < array.Length; j++ ) {
					if( System.Object.ReferenceEquals( array[i], null ) ) {
						T1 temp = array[i];
						array[i] = array[j];
						array[j] = temp;
						break;
					}
				}
			}
		}
		#endregion
		
		#region SDキャラの台詞を表示する処理
		/// <summary>
		/// Shows a random serif above the touched chara, or hides the serif view when the lookup
		/// returns an empty string. A touch that hits no chara changes nothing.
		/// </summary>
		public void DisplaySdCharaSerif ( Vector2 touchPos ) {
			int index = this.SearchTouchSdChara(touchPos);
			if(index != -1)
			{
				SdCharaView view = this.GetCharaView(index);
				string serif = this.GetRandomSerif(index);
				
				if(serif != string.Empty)
				{
					this._serifView.Display(serif, view.transform);
				}
				else
				{
					this._serifView.Hide();
				}
			}
		}

		public string GetRandomSerif(int index)
		{
			SdCharaView view = this.GetCharaView(index);
			// Relies on _roomChara, which exists only after the first Entry call.
			return this._roomChara.GetRandomSerif(view.CharaId);
		}
		#endregion
		
		#region 強制ひでぷろお
		public void SetHideForce(bool isHide)
		{
			// Applies to every registered view, and hiding also closes any open serif.
			for(int i = this._charaViewNum, cntr = 0; cntr < i; cntr++)
			{
				this._charaViewList[cntr].SetHideForce(isHide);
			}
			
			if(isHide)this._serifView.Hide();
		}
		#endregion
		
		#region SD部屋限定でのパーティ変更時にひでぷろしてあるキャラのみ表示する処理		
		public void DisplayFillter(int charaId)
		{
			// Stores the filter so that views entering later are hidden too, then shows only the
			// matching views now.
			this._displayFillterCharaId = charaId;
			for(int i = this._charaViewNum, cntr = 0; cntr < i; cntr++)
			{
				if(this._charaViewList[cntr].CharaId == charaId)
				{
					this._charaViewList[cntr].SetHideForce(false);
				}
				else
				{
					this._charaViewList[cntr].SetHideForce(true);
				}
			}
		}
		
		public void DisplayFillterCancel()
		{
			for(int i = this._charaViewNum, cntr = 0; cntr < i; cntr++)
			{
				this._charaViewList[cntr].SetHideForce(false);
			}
			this._displayFillterCharaId = -1;
		}
		#endregion
		
		#region パーティ変更時にキャラの表示状態を操作する処理		
		public bool ChangeMemberEntry(int charaId, Texture2D sdTexture)
		{
			bool isChanged = false;
			// Reuses the first view whose CharaId is 0 for the new member and raises the maximum
			// by one. Returns false when no such view exists.
			for(int i = this._charaViewNum, cntr = 0; cntr < i; cntr++)
			{
				if(this._charaViewList[cntr].CharaId == 0)
				{
					this._charaViewList[cntr].ChangeMemberReEntry(charaId, sdTexture);
					
					this._charaMaxNum++;
					
					isChanged = true;
					
					break;
				}
			}
			return isChanged;
		}
		
		public void ChangeMemberDelete(int index)
		{
			this._charaViewList[index].ChangeMemberDelete();
		}
		
		public void ChangeMemberDelete(SdCharaView view)
		{
			view.ChangeMemberDelete();
		}
		#endregion

		#region キャラの動きを操作する処理	
		public void CalledToChara(int callCharaIndex, int targetCharaIndex)
		{
			// Both views are told about each other, the caller first and then the target.
			this._charaViewList[callCharaIndex].CallToChara(targetCharaIndex);
			this._charaViewList[targetCharaIndex].CalledToChara(callCharaIndex);
		}

		public void GoToChara(int goCharaIndex, int targetCharaIndex)
		{
			this._charaViewList[goCharaIndex].GoToChara(targetCharaIndex);
			this._charaViewList[targetCharaIndex].CameToChara(goCharaIndex);
		}
		#endregion

		#region デストラクタ
		~SdCharaController()
		{
			// On finalization each remaining view releases its data, is deactivated and is dropped
			// from the list.
			if(this._charaViewList != null)
			{
				for(int i = this._charaViewList.Count, index = 0; index < i; index++)
				{
					if(this._charaViewList[index] != null)
					{
						this._charaViewList[index].DataRelease();
						this._charaViewList[index].gameObject.SetActive(false);
						this._charaViewList[index] = null;
					}
				}
				
				this._charaViewList = null;
			}
		}
		#endregion
	}
}
