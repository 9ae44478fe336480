/*
 * Drives the room screen for one chosen character: picking a character loads that room's objects,
 * and the view then switches between a browsing mode, an edit mode and their sub-modes (item list,
 * install, interior, close-up area, CG, warning popup). Outside callers pass in touch positions in
 * world and UI space. The handlers hit-test 2D colliders on named layers and follow the touched
 * RoomObjectView from touch start to touch end. They hand selection, dragging and install
 * decisions to RoomObjectManager and keep the item list in RoomItemView in step. Every mode switch
 * goes through ChangeMode, which raises a flag that IsModeChange reports once and then clears.
 */
using UnityEngine;
using System.Collections;
using Allavo.View.SdCharaRoom;
using Allavo.View.Room.Object;
using Allavo.Scene;
using Allavo.Domain.Room;
using Allavo.Domain.Core;
using Amazing;
using Allavo.View.Gadget;
using Allavo.Data.Master;
using Allavo.View.Tutorial;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.View.Common;
using Amazing.Unity;
using Allavo.Core;

namespace Allavo.View.Room
{
	
	/// <summary>
	/// Scene component that owns the room UI state: the current RoomMode, the selected room and
	/// character, and the object under the finger.
	/// </summary>
	public class RoomView : MonoBehaviour
	{
		[SerializeField]
		private RoomScene _scene;				
		[SerializeField]
		private GameObject[] _editModeGamaObjectArray;		
		[SerializeField]
		private GameObject[] _normalModeGamaObjectArray;		
		[SerializeField]
		private GameObject[] _charaSelectModeGamaObjectArray;
		[SerializeField]
		private RoomObjectManager _roomObjectManager;
		[SerializeField]
		private RoomButtonController _buttonController;
		[SerializeField]
		private RoomInstallInteriorController _installInteriorController;
		[SerializeField]
		private Transform _areatParent;
		[SerializeField]
		private RoomObjectDetailsView _objectDetailsView;

		private RoomItemListLayoutView _selectItemLayoutView; 
		
		/// <summary>
		/// Counts CheckItemSelect calls since the last hit test; a test runs only once it reaches
		/// SELECT_FRAME.
		/// </summary>
		private int _itemSelectTimeCnt = 0;
		/// <summary>
		/// Bit mask for the "Item" layer, built in Init; before Init it is zero, so hit tests match
		/// nothing.
		/// </summary>
		private int _overlapPointItemMask;
		
		private bool _isLoadEnd = false;
		[SerializeField]
		private RoomMode _roomMode = RoomMode.CharaSelect;
		
		/// <summary>
		/// Zero on both ids means no room has been loaded yet, so SetupRoomLoadData skips deleting
		/// the previous room's objects.
		/// </summary>
		private int _selectRoomId = 0;
		private int _selectCharaId = 0;
		
		private SdCharaController _controller;
		
		// ローディング画面
		private DataLoadingViewController _dataLoadingViewController = null;
		
		/// <summary>
		/// Set when a browsing-mode touch starts; NormalModeTouchEnded ignores any touch that did
		/// not begin through NormalModeTouchBegan.
		/// </summary>
		private bool _isNormalObjectTouch = false;
		
		// 警告用ポップアップ
		PopUpWindow _areatPopUpWindow = null;
		
		/// <summary>
		/// Raised by every ChangeMode call and cleared the first time IsModeChange is read.
		/// </summary>
		private bool _isModeChange = false;
		private TutorialTipsView _tipsView = null;
		/// <summary>
		/// True while the tutorial tips view is open; it is cleared by the tips close callback.
		/// </summary>
		private bool _isDisbleTouch = false;
		
		public bool IsLoadEnd
		{
			get
			{
				return _isLoadEnd;
			}
		}
		public RoomMode Mode
		{
			get
			{
				return _roomMode;
			}
		}
		
		/// <summary>
		/// Read-and-clear: the first read after a mode change returns true, and later reads return
		/// false until the next ChangeMode.
		/// </summary>
		public bool IsModeChange
		{
			get
			{
				bool isModeChange = _isModeChange;
				if(_isModeChange)
				{
					_isModeChange = false;
				}
				return isModeChange;
			}
		}
		public RoomObjectManager ObjectManager
		{
			get
			{
				return _roomObjectManager;
			}
		}
		
		public bool IsTouchObject
		{
			get
			{
				return _touchObjectView != null;
			}
		}
		
		/// <summary>
		/// Reading this also consumes the IsModeChange flag, so touch is blocked for exactly one
		/// check after a mode change, or for as long as tips are open.
		/// </summary>
		public bool IsDisbleTouch
		{
			get
			{
				bool isStop = false;
				if(IsModeChange || _isDisbleTouch)
				{
					isStop = true;
				}
				return isStop;
			}
		}
		
		#region Load Init

		/// <summary>
		/// Loads the room item master data synchronously and then flags loading as finished for
		/// IsLoadEnd pollers.
		/// </summary>
		public void LoadData()
		{
			Singleton<MasterDataManager>.Instance.LoadMasterRoomItem();
						
			_isLoadEnd = true;
		}
		
		/// <summary>
		/// Must run after LoadData: it fills the item list from the scene's RoomLoad and
		/// initializes the interior controller with the same load data.
		/// </summary>
		public void Init(SdCharaController controller)
		{		
			_controller = controller;
			_overlapPointItemMask = 1 << LayerMask.NameToLayer("Item");
			
			EditInit(_scene.GetRoomLoad);	
			
			_installInteriorController.Initialize(3, _scene.GetRoomLoad.RoomLoadItemDataList);
		}
		
		// モード管理
		private void ChangeMode(RoomMode mode)
		{
			_isModeChange = true;
			
			_roomMode = mode;
			_buttonController.DisplayUpdate(_roomMode);
		}
		
		#endregion
		
		#region Touch Button
		
		/// <summary>
		/// Multi-touch is switched off before the scene change, so the next scene starts without
		/// it.
		/// </summary>
		public void OnBackSceneButton(){
			PlaySe(2);
			Input.multiTouchEnabled = false;
			AllavoSceneManager.Instance.LoadScene("Clubroom", false);
		}
		
		/// <summary>
		/// Starts the room load as a coroutine, so the interior controller's Setup call below runs
		/// before that load finishes.
		/// </summary>
		public void OnCharaSelectButton(int charaId)
		{
			PlaySe(1);
			RoomLoadData roomLoadData = _scene.GetRoomLoad.FindByCharaId(charaId);			
			StartCoroutine(SetupRoomLoadData(roomLoadData));
			
			//インテリア
			_installInteriorController.Setup(roomLoadData);
		}
		
		/// <summary>
		/// Objects are rebuilt only when both the room id and the character id differ from the
		/// current pair. Otherwise the loaded room is kept, and only the character entry and its
		/// callback run again.
		/// </summary>
		private IEnumerator SetupRoomLoadData(RoomLoadData roomLoadData)
		{
			
			int roomId = roomLoadData.RoomId;
			int charaId = roomLoadData.CharaId;
			
			if(_selectRoomId != roomId && _selectCharaId != charaId)
			{
				_dataLoadingViewController = DataLoadingViewController.Show();
				
				// After the first load the old room's objects are removed before SelectRoom builds
				// the new ones.
				if(_selectRoomId != 0 || _selectCharaId != 0)
				{
					_roomObjectManager.DeleteEntryObjectAll(false);
				}
				
				yield return _roomObjectManager.SelectRoom( roomLoadData );
			
			}
			_selectRoomId = roomId;
			_selectCharaId = charaId;
			// キャラを選ぶ時
			_scene.EntryOwnerSdChara(charaId, OnCharaSelectCallback);
			

		}
		
		/// <summary>
		/// Runs once the owner character has entered. It shows tips if save flag 6 is unset, zooms
		/// in, shows browsing buttons, closes any loading overlay and ends in Normal mode.
		/// </summary>
		private void OnCharaSelectCallback()
		{
			
			if(GlobalData.Instance.UserSaveList.isSave(6) == false)
			{
				DisplayTips();
			}

			
			_scene.StartZoomIn();
			
			// ボタン表示
			int max;
			max = _editModeGamaObjectArray.Length;
			for(int i = 0; i < max; i++){
				_editModeGamaObjectArray[i].SetActive(false);
			}
			
			max = _normalModeGamaObjectArray.Length;
			for(int i = 0; i < max; i++){
				_normalModeGamaObjectArray[i].SetActive(true);
			}
			
			max = _charaSelectModeGamaObjectArray.Length;
			for(int i = 0; i < max; i++){
				_charaSelectModeGamaObjectArray[i].SetActive(false);
			}
			
			if(_dataLoadingViewController != null)
			{
				_dataLoadingViewController.Hide();
			}
			_dataLoadingViewController = null;
			
			_roomObjectManager.SetText();
			_roomObjectManager.SetObjectModeNormal();
			
			ChangeMode(RoomMode.Normal);
		}
		

		
		/// <summary>
		/// Returns to character select: only the select buttons stay visible, the touched object is
		/// dropped and the details panel closes.
		/// </summary>
		public void OnButtonCharaSelectBack()
		{
			PlaySe(2);
			// ボタン消す
			int max;
			max = _editModeGamaObjectArray.Length;
			for(int i = 0; i < max; i++){
				_editModeGamaObjectArray[i].SetActive(false);
			}
			
			max = _normalModeGamaObjectArray.Length;
			for(int i = 0; i < max; i++){
				_normalModeGamaObjectArray[i].SetActive(false);
			}
			
			max = _charaSelectModeGamaObjectArray.Length;
			for(int i = 0; i < max; i++){
				_charaSelectModeGamaObjectArray[i].SetActive(true);
			}
			
			ChangeMode(RoomMode.CharaSelect);
			_roomObjectManager.SetObjectModeCharaSelect();
			_touchObjectView = null;
			
			_objectDetailsView.Hide();
		}
		
		/// <summary>
		/// Enters edit mode. Any object highlighted in browsing mode is returned to normal, and the
		/// owner character is force-hidden until ChangeModeFromEditToNormal shows it again.
		/// </summary>
		public void OnEditModeButton()
		{
			PlaySe(1);
			_scene.SetActiveGlobalMenu(false);
			
			if(_touchObjectView != null)
			{
				_touchObjectView.SetObjectModeNormal();
			}
			_touchObjectView = null;
			
			int max;
			max = _editModeGamaObjectArray.Length;
			for(int i = 0; i < max; i++){
				_editModeGamaObjectArray[i].SetActive(true);
			}
			
			max = _normalModeGamaObjectArray.Length;
			for(int i = 0; i < max; i++){
				_normalModeGamaObjectArray[i].SetActive(false);
			}
			
			_controller.SetHideForce(true);
			
			_touchObjectView = null;
			_objectDetailsView.Hide();
			
			_roomObjectManager.SetObjectModeEdit();
			
			ChangeMode(RoomMode.Edit);
		}
		
		/// <summary>
		/// The CG view is opened from the details panel; OnObjectDetailsCgCloase returns to Normal.
		/// </summary>
		public void OnObjectDetailsCgDisplay()
		{
			PlaySe(1);
			
			_objectDetailsView.DisplayCg();
			ChangeMode(RoomMode.Cg);
		}
		
		public void OnObjectDetailsCgCloase()
		{
			PlaySe(2);
			_objectDetailsView.HideCg();
			ChangeMode(RoomMode.Normal);
		}
		
		public void NormalModeTouchBegan()
		{
			_isNormalObjectTouch = true;
		}
		
		public void NormalModeTouchCancel()
		{
			if(_isNormalObjectTouch)
			{
				_isNormalObjectTouch = false;
			}	
		}
		
		/// <summary>
		/// Returns false when no touch began here or the UI layer was hit, so the caller can treat
		/// the touch as unhandled. Tapping a new object highlights it and opens its details.
		/// Tapping the already highlighted object does nothing. Tapping empty space clears the
		/// selection, and sound 2 plays only if something was highlighted.
		/// </summary>
		public bool NormalModeTouchEnded(Vector2 touchPos, Vector2 touchUiPos)
		{			
			if(!_isNormalObjectTouch)
			{
				return false;
			}
			
			int collectionTouchLayer = LayerMask.NameToLayer("CollectionRoomTouch");
			int uiLayer = LayerMask.NameToLayer("UI");
			
			Collider2D uicollider = Physics2D.OverlapPoint( touchUiPos, 1 << uiLayer );
			if(uicollider)
			{
				return false;
			}
			
			Collider2D collider = Physics2D.OverlapPoint( touchPos, 1 << collectionTouchLayer );
			if(collider)
			{	
				RoomObjectView objView = collider.transform.GetComponentInParent<RoomObjectView>(); 
				
				// Objects are compared by SerialId rather than by reference, so a repeated tap on
				// the same placed object leaves the details panel as it is.
				if(_touchObjectView == null || objView.ObjectInfo.SerialId != _touchObjectView.ObjectInfo.SerialId)
				{
					if(_touchObjectView != null)
					{
						_touchObjectView.SetObjectModeNormal();
					}
					
					_touchObjectView = objView;
					_touchObjectView.SetObjectModeNormalSelect();
					
					int itemId = _touchObjectView.ObjectInfo.ItemId;
					RoomItemListLayoutView.ItemData itemData = _itemView.GetItemData(itemId);
					
					_objectDetailsView.Display(itemData,this);
					
					PlaySe(1);
				}
			}else
			{
				if(_touchObjectView != null)
				{
					_touchObjectView.SetObjectModeNormal();
					PlaySe(2);
				}
				
				_touchObjectView = null;
				_objectDetailsView.Hide();
				
			}
			_isNormalObjectTouch = false;
			return true;
	
		}
		
		/// <summary>
		/// The popup prefab is created on first use and reused afterwards. Each call reinitializes
		/// it and replaces its close callback; the caller's callback runs before the popup hides.
		/// </summary>
		public void ShowAreatPopUp(string windowText, System.Action callback = null)
		{
			// ポップアップ表示
			if(_areatPopUpWindow == null)
			{
				GameObject popUp = Resources.Load("Prefabs/Gadget/PopUp") as GameObject;
				_areatPopUpWindow = GameObject.Instantiate(popUp).GetComponent<PopUpWindow>();
				_areatPopUpWindow.transform.SetParent(_areatParent, false);
				_areatPopUpWindow.transform.localScale = Vector3.one;
				_areatPopUpWindow.transform.localPosition = Vector3.zero;
			}
			_areatPopUpWindow.Initialize();
			_areatPopUpWindow.SetButtonOne(true);
			_areatPopUpWindow.SetWindowText(windowText, 20);
			_areatPopUpWindow.SetCloseButtonText("閉じる", 20);
			_areatPopUpWindow.SetCloseOnClickCallback(delegate()
			{
				if(callback != null)
				{
					callback();
				}
				_areatPopUpWindow.UpdatePopUp(false);
			});	
			_areatPopUpWindow.UpdatePopUp(true);
		}
		
		public void DisplayTips()
		{
			PlaySe(1);
			StartCoroutine(DisplayTipsCoroutine());
		}
		
		/// <summary>
		/// Blocks touch while tips are shown. On first use it records save flag 6 through the API
		/// if needed, waits for that call, creates the tips view and waits one frame before
		/// Initialize. Its close callback plays a sound and re-enables touch. Later calls only show
		/// the existing view again.
		/// </summary>
		public IEnumerator DisplayTipsCoroutine()
		{
			_isDisbleTouch = true;
			if(_tipsView == null)
			{
				if(GlobalData.Instance.UserSaveList.isSave(6) == false)
				{
					yield return CoroutineRequestUserSaveAPI(6);
				}
				
				GameObject tipsObj = Resources.Load<GameObject>("Prefabs/Tutorial/TutorialRoomTipsView");
				_tipsView = TutorialTipsView.Show(tipsObj);
				yield return null;
				_tipsView.Initialize(_areatParent, delegate() {
					PlaySe(1);
					_isDisbleTouch = false;
				}, false);
			}else
			{
				_tipsView.Show();
			}
		}
		
		/// <summary>
		/// Sends the save-id request and polls IsCompleted once per frame. The global save list is
		/// updated only inside the response callback.
		/// </summary>
		private IEnumerator CoroutineRequestUserSaveAPI(int saveId)
		{
			UserSaveIdAPIRequest requestParam = new UserSaveIdAPIRequest();
			UserSaveIdAPI api = new UserSaveIdAPI();
			
			requestParam.saveId = saveId;
			
			api.Request(requestParam, delegate(UserSaveIdAPIResponse response)
			{
				GlobalData.Instance.UserSaveList.UpdateUserSave(response.userSaveIdResponse);
			});
			
			while(api.IsCompleted == false)
			{
				yield return null;
			}
		}
		
		public void PlaySe(int seNo)
		{
			_scene.PlaySe(seNo);
		}
		
		#endregion
		
		#region EditMode
		
		public void EditInit(RoomLoad roomLoad)
		{
			_itemView.SetItemList(this, roomLoad);
		}
		
		/// <summary>
		/// Called repeatedly while an item is held: the first SELECT_FRAME (5) calls only count. On
		/// the sixth call the counter is 5, so one hit test runs and the count resets to 0 whether
		/// or not a list entry was hit.
		/// </summary>
		public void CheckItemSelect(Vector2 pos)
		{
			if(_itemSelectTimeCnt < SELECT_FRAME)
			{
				_itemSelectTimeCnt++;
				return;
			}
			// The buffer holds one collider, so at most the first item under the point is taken.
			// The slot is cleared after use so a stale hit is not read again.
			Physics2D.OverlapPointNonAlloc( pos, _collider2DArray, _overlapPointItemMask );

			int max = _collider2DArray.Length;
			for(int i = 0; i < max; i++)
			{
				if(_collider2DArray[i] != null)
				{					
					_selectItemLayoutView = _collider2DArray[i].gameObject.GetComponent<RoomItemListLayoutView>();
					_selectItemLayoutView.OnSelectItem();
					_itemView.HideWindow();
					_collider2DArray[i] = null;
					break;
				}
			}
			_itemSelectTimeCnt = 0;
			
		}
		
		/// <summary>
		/// When no list entry is held, HandOverItem only resets the select counter.
		/// </summary>
		public void MoveCancelItemSelect()
		{
			if(_selectItemLayoutView == null)
			{
				HandOverItem();
			}
		}
		
		/// <summary>
		/// Installing from the list gives Install, or UpAreaInstall when started from the close-up
		/// item list. If the handover is refused, the item window opens again.
		/// </summary>
		public void HandOverItem()
		{
			_itemSelectTimeCnt = 0;

			if(_selectItemLayoutView != null)
			{
				bool isHandOver = _selectItemLayoutView.HandOverItem();
				
				_selectItemLayoutView = null;
				
				if(isHandOver)
				{
					if(_roomMode != RoomMode.UpAreaItem)
					{
						ChangeMode(RoomMode.Install);
					}else
					{
						ChangeMode(RoomMode.UpAreaInstall);
					}
					int itemId = _roomObjectManager.GetSelectObjectItemId();
					_itemView.InstallItem(itemId);
					
					PlaySe(27);
				}else
				{
					PlaySe(2);
					OnDisplayItemWindow();
				}
			}
		}
		
		/// <summary>
		/// True only in an item mode while the list is open or an entry is held.
		/// </summary>
		public bool IsItemSelectMode
		{
			get
			{
				return (_roomMode == RoomMode.Item || _roomMode == RoomMode.UpAreaItem) && (_itemView.IsShowItemList || _selectItemLayoutView != null);
			}
		}
		
		/// <summary>
		/// Resets the per-touch drag state. A touch that lands on UI leaves _touchObjectView null,
		/// so the stationary, moved and ended handlers ignore the rest of that touch.
		/// </summary>
		public void EditModeTouchBegan(Vector2 touchPos, Vector2 touchUiPos)
		{
			_editTouchPos = touchPos;
			_touchObjectView = null;
			_isEditDrag = false;
			_stationaryFrame = 0;
			int collectionTouchLayer = LayerMask.NameToLayer("CollectionRoomTouch");
			int uiLayer = LayerMask.NameToLayer("UI");
			
			Collider2D uicollider = Physics2D.OverlapPoint( touchUiPos, 1 << uiLayer );
			if(uicollider)
			{
				return;
			}
			
			Collider2D collider = Physics2D.OverlapPoint( _editTouchPos, 1 << collectionTouchLayer );
			if(collider)
			{
				_touchObjectView = collider.transform.GetComponentInParent<RoomObjectView>(); 
			}
		}
		
		/// <summary>
		/// A finger held still starts a drag once the count exceeds MOVE_TO_FRAME, that is on the
		/// 11th stationary call.
		/// </summary>
		public void EditModeTouchStationary(Vector2 touchPos)
		{
			if(_touchObjectView == null)
			{
				return;
			}
			
			_stationaryFrame++;
			if(_stationaryFrame > MOVE_TO_FRAME)
			{
				EditModeDragStart(touchPos);
			}
		}
		
		public void EditModeTouchMoved(Vector2 touchPos)
		{
			if(_touchObjectView == null)
			{
				return;
			}
			EditModeDragStart(touchPos);
		}

		/// <summary>
		/// Without a drag, the touch counts as a tap: it selects the object (true argument) and
		/// enters Install. After a drag, the object is kept with its adjustment view if it lies on
		/// a valid area; otherwise the placement is cancelled.
		/// </summary>
		public void EditModeTouchEnded(Vector2 touchPos)
		{
			if(_touchObjectView == null)
			{
				return;
			}
			
			if(_isEditDrag == false)
			{
				int selectSerialId = _roomObjectManager.GetSelectObjectSerialId();
				
				// Touching an object other than the current selection first cancels that
				// selection's pending install.
				if(selectSerialId != _touchObjectView.ObjectInfo.SerialId)
				{
					_roomObjectManager.OnCancelInstall();
				}
			
				_roomObjectManager.SelectObject(_touchObjectView, true);
				ChangeMode(RoomMode.Install);
				PlaySe(1);
			}else
			{
				if(_roomObjectManager.IsOnArea)
				{
					_roomObjectManager.DisplayAdjustmentView();
					ChangeMode(RoomMode.Install);
				}else
				{
					OnButtonCancel();
				}
								
				PlaySe(27);
			}
		
			_touchObjectView = null;
			_isEditDrag = false;
		}
		
		/// <summary>
		/// Only the first call selects the object (false argument) and marks the drag. Every call
		/// moves the object to the finger.
		/// </summary>
		private void EditModeDragStart(Vector2 touchPos)
		{
			if(_isEditDrag == false)
			{
				int selectSerialId = _roomObjectManager.GetSelectObjectSerialId();
				
				if(selectSerialId != _touchObjectView.ObjectInfo.SerialId)
				{
					_roomObjectManager.OnCancelInstall();
				}
				
				_roomObjectManager.SelectObject(_touchObjectView, false);
				_isEditDrag = true;
				PlaySe(61);
			}
			
			_touchObjectView.SetTouchPos(touchPos);
			
		}
		
		/// <summary>
		/// Space data is refreshed before the area check. If the check fails, nothing is saved and
		/// edit mode stays open behind the warning popup.
		/// </summary>
		public void OnEditSaveButton()
		{
			PlaySe(1);
			
			_roomObjectManager.UpdateSpaceData();
			if(!_roomObjectManager.IsActivePointArea())
			{
				ShowActivePointAreaError();
				return;
			}
			
			_roomObjectManager.SaveObjects();
			
			ChangeModeFromEditToNormal();
			_installInteriorController.UpdateBase();
		}
		
		/// <summary>
		/// Order matters. Unsaved placements are discarded and their items removed from the list,
		/// saved objects that were deleted are restored and listed again, and then the interior is
		/// reverted before space data is recomputed.
		/// </summary>
		public void OnEditCancelButton()
		{
			PlaySe(2);
			//削除したアイテム復活
			_roomObjectManager.DiscardObjectsNotSaved(delegate(int itemId) {
				_itemView.DeleteItem(itemId);
			});
			_roomObjectManager.RestorationDeleteObjectsSaved(delegate(int itemId) {
				_itemView.InstallItem(itemId);
			});
			_roomObjectManager.RevertInterior();//配置した物を戻す
			_roomObjectManager.UpdateSpaceData();

			ChangeModeFromEditToNormal();
			_installInteriorController.ClearBackupRevert();
		}
		
		/// <summary>
		/// Also plays sound 2, so the save path plays sound 1 followed by sound 2.
		/// </summary>
		private void ChangeModeFromEditToNormal()
		{
			PlaySe(2);
			
			_scene.SetActiveGlobalMenu(true);
			
			// ボタン消す
			int max;
			max = _editModeGamaObjectArray.Length;
			for(int i = 0; i < max; i++){
				_editModeGamaObjectArray[i].SetActive(false);
			}
			
			max = _normalModeGamaObjectArray.Length;
			for(int i = 0; i < max; i++){
				_normalModeGamaObjectArray[i].SetActive(true);
			}
			
			_controller.SetHideForce(false);
			
			_roomObjectManager.SetObjectModeNormal();
			
			ChangeMode(RoomMode.Normal);
		}
		
		/// <summary>
		/// Returns false when the room is full; the warning popup then sets mode Areat and returns
		/// to Edit when closed. Any of the three close-up modes leads to UpAreaItem.
		/// </summary>
		public bool OnDisplayItemWindow()
		{
			PlaySe(1);
			
			if(CheckEntryCapacityOver())
			{
				// 上限
				return false;
			}
			
			_itemView.DisplayWindow(MasterRoomItem.INSTALL_TYPE.NONE);

			if(_roomMode != RoomMode.UpAreaEdit && _roomMode != RoomMode.UpAreaItem && _roomMode != RoomMode.UpAreaInstall)
			{
				ChangeMode(RoomMode.Item);
			}else
			{
				ChangeMode(RoomMode.UpAreaItem);
			}
			
			return true;
		}
		
		public void OnDisplayItemWindowFloor()
		{
			PlaySe(1);
			
			if(CheckEntryCapacityOver())
			{
				// 上限
				return;
			}
			
			_itemView.DisplayWindow(MasterRoomItem.INSTALL_TYPE.FLOOR_OBJECT);
			
			// Unlike OnDisplayItemWindow, only UpAreaEdit leads to UpAreaItem here.
			if(_roomMode != RoomMode.UpAreaEdit)
			{
				ChangeMode(RoomMode.Item);
			}else
			{
				ChangeMode(RoomMode.UpAreaItem);
			}
		}
		
		public void OnDisplayItemWindowWall()
		{
			PlaySe(1);
			
			if(CheckEntryCapacityOver())
			{
				// 上限
				return;
			}
			
			_itemView.DisplayWindow(MasterRoomItem.INSTALL_TYPE.WALL_OBJECT);
			
			if(_roomMode != RoomMode.UpAreaEdit)
			{
				ChangeMode(RoomMode.Item);
			}else
			{
				ChangeMode(RoomMode.UpAreaItem);
			}
		}
		
		public void OnHideItemWindow()
		{
			PlaySe(2);
			_itemView.HideWindow();
			
			if(_roomMode != RoomMode.UpAreaItem)
			{
				ChangeMode(RoomMode.Edit);
			}else
			{
				ChangeMode(RoomMode.UpAreaEdit);
			}
		}
		
		public void OnInstallInteriorItemOpen()
		{
			PlaySe(1);
			_installInteriorController.Open();
			ChangeMode(RoomMode.Interior);
		}
		
		/// <summary>
		/// Cancel copies the room's interior back over the preview; OnInstallInteriorItemEnd copies
		/// the preview into the room.
		/// </summary>
		public void OnInstallInteriorItemCancel()
		{
			PlaySe(2);
			_roomObjectManager.SetInteriorFromRoomToPreview();
			_installInteriorController.CloseCancel();
			ChangeMode(RoomMode.Edit);
		}
		
		public void OnInstallInteriorItemEnd() 
		{
			PlaySe(1);
			_roomObjectManager.SetInteriorFromPreviewToRoom();
			_installInteriorController.CloseDecision();
			ChangeMode(RoomMode.Edit);
		}

		public void OnDeleteAllButton()
		{
			PlaySe(2);
			
			_roomObjectManager.DeleteEntryObjectAll(true, delegate(int itemId) {
				_itemView.DeleteItem(itemId);
			});
		}
		
		public void OnButtonInstall()
		{
			PlaySe(1);
			ChangeMode(RoomMode.Edit);
			_roomObjectManager.OnButtonInstall();
		}
		
		/// <summary>
		/// OnDisplayItemWindow changes the mode itself. If it refuses because the room is full, the
		/// object is installed without reopening the list.
		/// </summary>
		public void OnButtonInstallAndItem()
		{
			PlaySe(1);
			bool isDisplayItem = OnDisplayItemWindow();
			
			if(isDisplayItem)
			{
				_roomObjectManager.OnButtonInstallAndItem();
			}else
			{
				_roomObjectManager.OnButtonInstall();
			}
		}
		
		public void OnButtonCancel()
		{
			PlaySe(2);
			ChangeMode(RoomMode.Edit);
			_roomObjectManager.OnButtonCancel();
		}
		
		public void OnButtonDelete()
		{
			PlaySe(2);
			// The item id is read before the manager's delete runs, while the object being removed
			// is still selected.
			int itemId = _roomObjectManager.GetSelectObjectItemId();
			_itemView.DeleteItem(itemId);
			ChangeMode(RoomMode.Edit);
			_roomObjectManager.OnButtonDelete();
		}
		
		/// <summary>
		/// Centers the main camera on the selected object, keeping the camera's own z, and fixes
		/// the orthographic size at 2 for the close-up area.
		/// </summary>
		public void OnButtonUpAreaEdit()
		{
			PlaySe(1);
			Vector3 pos = _roomObjectManager.GetSelectObjectView().Position;
			pos.z = Camera.main.transform.position.z;
			Camera.main.transform.position = pos;
			Camera.main.orthographicSize = 2.0f;
			
			ChangeMode(RoomMode.UpAreaEdit);
			_roomObjectManager.OnButtonUpAreaInstall();
		}
		
		private bool CheckEntryCapacityOver()
		{
			if(_roomObjectManager.IsEntryCapacityOver())
			{
				string text = "これ以上置けません。\n新たに家具を置く場合は\n他の家具を倉庫にしまってください。";
				
				ShowAreatPopUp(text, delegate {
					ChangeMode(RoomMode.Edit);
				});
				
				ChangeMode(RoomMode.Areat);
				return true;
			}
			
			return false;
		}
		
		private void ShowActivePointAreaError()
		{
			string text = "部屋が狭くて部員が入れません。\n床置き家具を倉庫にしまってください。";
			ShowAreatPopUp(text, delegate {
				ChangeMode(RoomMode.Edit);
			});
			ChangeMode(RoomMode.Areat);
		}
		
		#endregion
		
		/// <summary>
		/// Stationary calls needed before a held object starts dragging.
		/// </summary>
		const int MOVE_TO_FRAME = 10;
		/// <summary>
		/// Calls counted before CheckItemSelect runs a hit test.
		/// </summary>
		const int SELECT_FRAME = 5;		
		[SerializeField]
		private RoomItemView _itemView;
		#region private member
	
		private Vector2 _editTouchPos;
		private RoomObjectView _touchObjectView = null;
		private bool _isEditDrag = false;
		private int _stationaryFrame = 0;
		/// <summary>
		/// One-slot buffer for OverlapPointNonAlloc, so item hit tests allocate nothing.
		/// </summary>
		private Collider2D[] _collider2DArray = new Collider2D[1];
		
		#endregion
		
		/// <summary>
		/// Screen states. The Up-prefixed values are the close-up variants used after
		/// OnButtonUpAreaEdit, and Areat is set while a warning popup is open.
		/// </summary>
		public enum RoomMode
		{
			CharaSelect,
			Normal,
			Edit,
			Item,
			Install,
			Interior,
			UpAreaEdit,
			UpAreaItem,
			UpAreaInstall,
			Cg,
			Areat,
			View,
		};

	}
}
