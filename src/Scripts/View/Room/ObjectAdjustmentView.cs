/*
 * Runs the on-screen panel for nudging a selected room object and confirming where it goes.
 * Display binds a RoomObjectView and sets the cancel and turn buttons; Hide unbinds it. The move
 * buttons set a direction on press. A short press moves one step on release. A held press moves
 * the object every frame from Update and speeds it up. UpdateDisplay enables the install buttons
 * from the placement result and shows the count of placed objects against the maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Allavo.Domain.Room;
using Allavo.View.Room.Object;

namespace Allavo.View.Room
{
	public class ObjectAdjustmentView : MonoBehaviour
	{

		[SerializeField] private Text _itemNameText				= null;
		[SerializeField] private Button _cancelButton			= null;
		[SerializeField] private Button _turnButton				= null;
		[SerializeField] private Button _installButton			= null;
		[SerializeField] private Button _installAndItemButton	= null;
		[SerializeField] private Button _upAreaEditButton		= null;
		[SerializeField] private Text _objectNumEditModeText	= null;
		[SerializeField] private Text _objectNumInstallModeText = null;

		private RoomObjectView	_objectView				= null;
		private DisplaySide _displaySide				= DisplaySide.Left;

		private Coroutine _buttonMoveCoroutine			= null;
		private int _longButtonDownCnt					= 0;
		/// <summary>
		/// A press counts as long after 15 Update frames. Each step moves the object 0.015 world
		/// units before speed-up.
		/// </summary>
		private int BUTTON_LONG_DOWN_FRAME				= 15;
		private float BUTTON_MOVE_VALUE					= 0.015f;

		private bool _isOnMoveButton					= false;
		private Vector2 _moveVector						= Vector2.zero;

		private bool _isCanInstall						= true;

		private int _maxObjectNum						= 0;
		/// <summary>
		/// The value starts at -1, so the first SetInstallObjectNum call with a real count always
		/// writes the labels.
		/// </summary>
		private int _installObjectNum					= -1;
		private bool _isPlaySe							= false;

		[Header("--------------------------------------------")]
		[SerializeField] private Vector3 _viewPosition;
		[SerializeField] private Vector3 _cameraPosition;
		[SerializeField] private Vector3 _screenPosition;

		public bool IsDisplay
		{
			get { return gameObject.activeSelf; }
		}

		public void Setup(int maxNum)
		{
			_maxObjectNum = maxNum;
		}

		public void SetInstallObjectNum(int installObjectNum)
		{
			if(_installObjectNum != installObjectNum)
			{
				_installObjectNum = installObjectNum;
				_objectNumEditModeText.text = _installObjectNum + "/" + _maxObjectNum ;
				_objectNumInstallModeText.text = _installObjectNum + "/" + _maxObjectNum ;
			}
		}

		private enum DisplaySide
		{
			Left,
			Right,
		}

		public void Display(RoomObjectView view, bool isHideCancelButton )
		{
			if( !gameObject.activeSelf )
			{
				this.gameObject.SetActive(true);
			}

			// The button is toggled only when its state differs from the one requested, which
			// avoids redundant SetActive calls.
			if( _cancelButton.gameObject.activeSelf == isHideCancelButton ) 
			{
				_cancelButton.gameObject.SetActive( !isHideCancelButton );
			}

		 	_objectView = view;
			// Objects with InstallType 2 cannot be turned, so their turn button is hidden.
			if( _objectView.ObjectInfo.InstallType == 2 )
			{
				_turnButton.gameObject.SetActive(false);
			}
			else
			{
				_turnButton.gameObject.SetActive(true);
			}
			_itemNameText.text = _objectView.ObjectInfo.ItemName;
		}

		/// <summary>
		/// Switches the panel between the left and right edge of the screen. The horizontal anchors
		/// move to 0 or 1, and the local x offset is mirrored so the margin stays the same on the
		/// new side.
		/// </summary>
		private void ChangeDisplaySide(DisplaySide changeSide)
		{
			if( _displaySide == changeSide ) 
			{
				return;
			}
			float value = ( changeSide == DisplaySide.Left ? 0.0f : 1.0f );

			RectTransform rect = (RectTransform)( base.transform );
			Vector3 pos= rect.localPosition;
			float posX = pos.x;
			Vector2 anchorMin = rect.anchorMin;
			Vector2 anchorMax = rect.anchorMax;
			anchorMin.x = value;
			anchorMax.x = value;
			rect.anchorMin = anchorMin;
			rect.anchorMax = anchorMax;
			pos.x = posX * -1f;
			rect.localPosition = pos;
			_displaySide = changeSide;
		}
		
		public void Hide()
		{
			if( gameObject.activeSelf )
			{
				this.gameObject.SetActive(false);
			}
			_objectView = null;
		}

		private bool IsLongDownButton()
		{
			return (_longButtonDownCnt >= BUTTON_LONG_DOWN_FRAME);
		}

		public void OnDownButtonMoveUp()
		{
			_isOnMoveButton = true;
			_moveVector.x = 0;
			_moveVector.y = BUTTON_MOVE_VALUE;
			PlaySe();
		}

		public void OnDownButtonMoveDown()
		{
			_isOnMoveButton = true;
			_moveVector.x = 0;
			_moveVector.y = -BUTTON_MOVE_VALUE;
			PlaySe();
		}

		public void OnDownButtonMoveLeft()
		{
			_isOnMoveButton = true;
			_moveVector.x = -BUTTON_MOVE_VALUE;
			_moveVector.y = 0;
			PlaySe();
		}

		public void OnDownButtonMoveRight()
		{
			_isOnMoveButton = true;
			_moveVector.x = BUTTON_MOVE_VALUE;
			_moveVector.y = 0;
			PlaySe();
		}
		
		/// <summary>
		/// A release before 15 frames gives exactly one step. After a long press, the per-frame
		/// moves in Update have already moved the object, so nothing extra happens here.
		/// _moveVector keeps its speed-up until the next press overwrites it.
		/// </summary>
		public void OnUpButtonMove()
		{
			_isOnMoveButton = false;
			if( !IsLongDownButton() ) MoveObject();
			_longButtonDownCnt  = 0;
			_isPlaySe = false;
		}
		
		public void OnButtonTurn()
		{
			_objectView.ChangeReverse();
			Singleton<AudioManager>.Instance.PlaySE(AudioManager.SeId.CHANGE_DIRECTION);
		}
		
		/// <summary>
		/// The install, install-and-item, cancel and delete handlers all return the object to Edit
		/// mode and hide the panel.
		/// </summary>
		public void OnButtonInstall()
		{
			if( _objectView != null )
			{
				_objectView.SetObjectModeEdit();
			}
			Hide();
		}

		public void OnButtonInstallAndItem()
		{
			if( _objectView != null )
			{
				_objectView.SetObjectModeEdit();
			}
			Hide();
		}
		
		public void OnButtonCancel()
		{
			if( _objectView != null ) 
			{
				_objectView.SetObjectModeEdit();
			}
			Hide();
		}
		
		public void OnButtonDelete()
		{
			if( _objectView != null ) 
			{
				_objectView.SetObjectModeEdit();
			}
			Hide();
		}

		public void UpdateDisplay(bool isCanInstall, int installObjectNum)
		{
			if( _isCanInstall != isCanInstall)
			{
				_installButton.interactable = isCanInstall;
				_installAndItemButton.interactable = isCanInstall;
				_isCanInstall = isCanInstall;
			}

			SetInstallObjectNum(installObjectNum);
		}
		
		/// <summary>
		/// While a button is held, the object moves every frame from frame 15 on. The step grows by
		/// 5% per frame until frame 65, but only while installing is allowed. After 50 speed-ups,
		/// the step is about 0.015 × 11.5 ≈ 0.17.
		/// </summary>
		private void Update()
		{
			if(_isOnMoveButton)
			{
				_longButtonDownCnt ++;
				if( IsLongDownButton() )
				{
					MoveObject();
					if(_longButtonDownCnt < BUTTON_LONG_DOWN_FRAME + 50 && _isCanInstall)
						_moveVector *= 1.05f;

					PlaySe();
				}
			}
		}

		private void MoveObject()
		{
			
			Vector3 pos = _objectView.transform.position;
			pos += (Vector3)_moveVector;
			
			_objectView.SetPos(pos);
		}

		/// <summary>
		/// The sound plays on every other call, because each call flips _isPlaySe. During a long
		/// press this plays it every second frame. OnUpButtonMove resets the flag so the next press
		/// sounds at once.
		/// </summary>
		private void PlaySe()
		{
			if( !_isPlaySe )
			{
				Singleton<AudioManager>.Instance.PlaySE(AudioManager.SeId.COLOR_CHANGE);
				_isPlaySe = true;
			}
			else
			{
				_isPlaySe = false;
			}
		}
		
	}
}
