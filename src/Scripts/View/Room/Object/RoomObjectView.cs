/*
 * Drives one SpriteStudio-rendered room object: its data, layers, colours, facing and depth. Init
 * fills the info, takes the rigidbody's mass and puts the object in Normal mode. The SetObjectMode
 * methods pass through ChangeMode, which changes layers, trigger flags, mass and forced hiding,
 * and through SetModeColor or SetDefaultColor for tint and opacity. SetPos makes depth follow the
 * vertical position. Each frame, AnimationLateUpdate applies the depth limits that callers set for
 * that frame and fades the selection tint.
 */
using UnityEngine;
using Amazing;
using Library_SpriteStudio.Control;

namespace Allavo.View.Room.Object
{
	public partial class RoomObjectView : MonoBehaviour
	{
		/// <summary>
		/// Only the bottom constant is used in this part of the class. SetLimitePosZ forces it as z
		/// for objects with InstallBaseType 7.
		/// </summary>
		private const float POS_Z_FLOOR_LIMITE_TOP    = -45f;
		private const float POS_Z_FLOOR_LIMITE_BOTTOM = 45f;

		[SerializeField] private RoomObjectInfo _objectInfo		= null;
		[SerializeField] private Script_SpriteStudio_Root _root	= null;

		private Rigidbody2D _rigidbody2D 	= null;
		private float _defaultMass 			= 1f;

		private Texture2D _mainTexture		= null;
		private Texture2D _reverseTexture	= null;
		private bool _isReverse				= false;

		[SerializeField]
		private RoomObjectView _upAreaParent = null;

		[Header("--------------------------------------------")]
		[SerializeField] private Vector3 _position	= new Vector3(0,0,0);

		/// <summary>
		/// Each frame, a limit applies only when its flag is set. ResetLimitPos clears the limits
		/// after every AnimationLateUpdate.
		/// </summary>
		private bool	 _isLimiteFrontPosZ	= false;
		private bool	 _isLimiteBackPosZ	= false;
		[SerializeField] private float _limiteFrontPosZ = 0;
		[SerializeField] private float _limiteBackPosZ  = 0;
		[SerializeField] private float _charaSortPosZ	= 0;
		private bool _isPriorityFloorLimiteBottom		= false;

		[SerializeField] private ObjectMode _mode	= ObjectMode.Normal;

		private Color _overlayColor				= Color.clear;
		private Color _editOverlayColor 		= new Color(0f,0f,1f,0.25f);
		private Color _selectOverlayColor 		= new Color(1f,1f,1f,0.36f);
		private Color _normalSelectOverlayColor	= new Color(1f,1f,1f,0.8f);

		public enum ObjectMode
		{
			Hide,
			Normal,
			NormalSelect,
			Edit,
			Select,
			Adjustment,
			UpAreaParent,
		}

		public RoomObjectInfo ObjectInfo			{ get { return _objectInfo; }			}
		public bool IsReverse						{ get { return _isReverse; }			}
		public Vector3 Position						{ get { return _position; }				}

		public bool IsUpAreaChaild 					{ get { return _upAreaParent != null; }	}

		/// <summary>
		/// Init needs _objectInfo and _root assigned, and a Rigidbody2D on this GameObject, because
		/// its mass is read here. The mass is kept so that Edit mode can restore it after Select
		/// sets it to 1.
		/// </summary>
		public void Init(int itemId, string itemName, string itemDescription, int surfaceType, int installBaseType,int installType, int reverseType, int serialId = 0, int parentSerialId = 0)
		{
			_objectInfo.SetData(itemId, itemName, itemDescription, surfaceType, installBaseType,installType,reverseType, serialId, parentSerialId);
			_root.TableMaterialCopySet();
			_rigidbody2D = this.GetComponent<Rigidbody2D>();
			_defaultMass = _rigidbody2D.mass;

			if(_objectInfo.InstallBaseType == 7)	// 上に乗れないオブジェのブロックに関しては、強制的に最前面
			{
				_isPriorityFloorLimiteBottom = true;
			}
			SetLayer(ObjectMode.Normal);
		}

		public void SetSerialId(int serialId)
		{
			_objectInfo.SetSerialId(serialId);
		}

		public void SetMainTexture(Texture2D texture)
		{
			_mainTexture = texture;
		}

		public void SetReverseTexture(Texture2D texture)
		{
			_reverseTexture = texture;
		}

		public void ChangeTexture(Texture2D texture)
		{
			_root.TextureChangeTableMaterial(0,texture);
		}

		public void SetHitAreaMaterial(Material material)
		{
			_objectInfo.ColliderController.SetHitAreaMaterial(material);
		}

		public void SetUpAreaParent(RoomObjectView parent)
		{
			_upAreaParent = parent;
		}

		/// <summary>
		/// The object is drawn below the touch point by an offset that scales with camera zoom. An
		/// orthographicSize of 5 moves it down 2 units; a size of 10 moves it down 4 units.
		/// </summary>
		public void SetTouchPos(Vector3 touchPos)
		{
			float value = 2f*(Camera.main.orthographicSize/5f);
			touchPos.y -= value;
			SetPos(touchPos);
		}

		public void RefreshPos()
		{
			Vector3 pos = this.transform.position;
			SetPos (pos);
		}

		/// <summary>
		/// Depth is derived from height: z is y times ten, rounded by MathUtility.ToRoundDown to 4
		/// places. So y = 1.5 gives z of about 15, and y = -2 gives z of about -20. Objects lower
		/// on screen get smaller z.
		/// </summary>
		public void SetPos( Vector3 pos )
		{
			pos.z = MathUtility.ToRoundDown(pos.y*10,4);
			_position = pos;
			this.transform.position = _position;
			_objectInfo.RefreshPos();
		}

		/// <summary>
		/// With ReverseType 0, the object is mirrored by the sign of localScale.x. Abs keeps
		/// repeated calls with the same value from flipping it back. Other types swap textures
		/// instead and mirror the colliders, so SetMainTexture and SetReverseTexture should be
		/// called first.
		/// </summary>
		public void SetReverse(bool isReverse)
		{
			_isReverse = isReverse;
			if( _objectInfo.ReverseType == 0 )
			{
				Vector3 scale = this.transform.localScale;
				scale.x = Mathf.Abs(scale.x)*(_isReverse ? -1f : 1f);
				this.transform.localScale = scale;
			}
			else
			{
				ChangeTexture(_isReverse ? _reverseTexture : _mainTexture);
				_objectInfo.ColliderController.SetReverse(_isReverse);
			}
		}

		public void ChangeReverse()
		{
			SetReverse(!_isReverse);
		}

		/// <summary>
		/// Each branch runs only when the mode actually changes into the target mode. Leaving Hide
		/// for a mode other than Normal does not clear FlagHideForce. NormalSelect only records the
		/// mode. Adjustment makes the colliders solid without changing the layer.
		/// </summary>
		private void ChangeMode(ObjectMode nextMode)
		{
			if( _mode != ObjectMode.Hide && nextMode == ObjectMode.Hide )
			{
				_root.FlagHideForce = true;
			}
			else if( _mode != ObjectMode.Normal && nextMode == ObjectMode.Normal )
			{
				SetLayer(nextMode);
				_root.FlagHideForce = false;
			}
			else if(_mode != ObjectMode.Edit && nextMode == ObjectMode.Edit )
			{
				SetLayer(nextMode);
				_rigidbody2D.mass = _defaultMass;
			}
			else if(_mode != ObjectMode.Select && nextMode == ObjectMode.Select )
			{
				SetLayer(nextMode);
				_rigidbody2D.mass = 1f;
			}
			else if(_mode != ObjectMode.Adjustment && nextMode == ObjectMode.Adjustment )
			{
				Collider2D[] colliderArray = _objectInfo.ColliderController.ColliderArray;
				for(int i = 0, max = colliderArray.Length; i < max; i++ )
				{
					colliderArray[i].isTrigger = false;
				}
			}
			else if(_mode != ObjectMode.UpAreaParent && nextMode == ObjectMode.UpAreaParent )
			{
				SetLayer(nextMode);
			}
			_mode = nextMode;
		}

		/// <summary>
		/// For objects with InstallBaseType 7, colliders are triggers in Normal mode but solid in
		/// Edit and UpAreaParent. Select mode always uses triggers. Any other mode falls through
		/// with layer 0 and no trigger.
		/// </summary>
		private void SetLayer(ObjectMode mode)
		{
			int layer = 0;
			bool isTrigger = false;
			if(mode == ObjectMode.Normal || mode == ObjectMode.Edit || mode == ObjectMode.UpAreaParent )
			{
				if( _objectInfo.InstallType == 1 )
				{
					if(_objectInfo.InstallBaseType == 7)
					{
						layer = LayerMask.NameToLayer("CollectionRoomObjectNoHit");
					}
					else
					{
						layer = LayerMask.NameToLayer("CollectionRoomObject");
					}
				}
				else
				{
					layer = LayerMask.NameToLayer("CollectionRoomObjectWall");
				}

				if(_objectInfo.InstallBaseType == 7)
				{
					if(mode == ObjectMode.Normal)
					{
						isTrigger = true;
					}
					else
					{
						isTrigger = false;
					}
				}

			}
			else if( mode == ObjectMode.Select )
			{
				if( _objectInfo.InstallType == 1 )
				{
					if(_objectInfo.InstallBaseType == 7)
					{
						layer = LayerMask.NameToLayer("CollectionRoomObjectNoHit");
					}
					else
					{
						layer = LayerMask.NameToLayer("CollectionRoomSelect");
					}
				}
				else
				{
					layer = LayerMask.NameToLayer("CollectionRoomSelectWall");
				}
				isTrigger = true;
			}
			SetLayer(layer, isTrigger);
		}

		private void SetLayer(int layer, bool isTrigger)
		{
			Collider2D[] colliderArray = _objectInfo.ColliderController.ColliderArray;
			for(int i = 0, max = colliderArray.Length; i < max; i++ )
			{
				colliderArray[i].isTrigger = isTrigger;
				colliderArray[i].gameObject.layer = layer;
			}

			this.gameObject.layer = layer;
		}

		/// <summary>
		/// This reads _mode, so every SetObjectMode method calls it after ChangeMode. Hide, Normal
		/// and Adjustment return early and keep the current tint.
		/// </summary>
		private void SetModeColor()
		{
			if(_mode == ObjectMode.NormalSelect || _mode == ObjectMode.UpAreaParent)
			{
				_root.RateOpacity = 1f;
				_overlayColor = _normalSelectOverlayColor;
			}
			else if(_mode == ObjectMode.Select )
			{
				_root.RateOpacity = 0.45f;
				_overlayColor = _selectOverlayColor;
			}
			else if(_mode == ObjectMode.Edit )
			{
				_root.RateOpacity = 0.45f;
				_overlayColor = _editOverlayColor;
			}
			else
			{
				return;
			}
			ColorBlendOverwrite colorBlendOverwrite = _root.DataGetColorBlendOverwrite();
			colorBlendOverwrite.SetOverall(Library_SpriteStudio.KindColorOperation.MIX, ref _overlayColor);
		}

		private void SetDefaultColor()
		{
			_root.RateOpacity = 1f;
			ColorBlendOverwrite colorBlendOverwrite = _root.DataGetColorBlendOverwrite();
			colorBlendOverwrite.SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref _overlayColor);
		}

		public void SetObjectModeHide()
		{
			SetDefaultColor();
			ChangeMode(ObjectMode.Hide);
		}

		public void SetObjectModeNormal()
		{
			SetDefaultColor();
			ChangeMode(ObjectMode.Normal);
		}

		public void SetObjectModeNormalSelect()
		{
			ChangeMode(ObjectMode.NormalSelect);
			SetModeColor();
		}

		public void SetObjectModeEdit()
		{
			ChangeMode(ObjectMode.Edit);
			SetModeColor();
		}

		public void SetObjectModeSelect()
		{
			ChangeMode(ObjectMode.Select);
			SetModeColor();
		}

		public void SetObjectModeAdjustment()
		{
			ChangeMode(ObjectMode.Adjustment);
			SetModeColor();
		}

		public void SetObjectModeUpAreaParent()
		{
			ChangeMode(ObjectMode.UpAreaParent);
			SetModeColor();
		}

		/// <summary>
		/// The depth limits are applied and then reset within the same call, so a limit must be set
		/// again every frame before this runs. The selection tint fades by 3% per call until alpha
		/// reaches 0.35 or less. Starting at 0.8, that takes about 28 calls.
		/// </summary>
		public void AnimationLateUpdate()
		{
			_root.animationLateUpdate();
			Vector3 pos = this.transform.position;
			pos = SetLimitePosZ(pos);

			this.transform.position = pos;
			ResetLimitPos();

			if(_mode == ObjectMode.NormalSelect || _mode == ObjectMode.UpAreaParent)
			{
				if(_overlayColor.a > 0.35f)
				{
					_overlayColor.a *= 0.97f;
					ColorBlendOverwrite colorBlendOverwrite = _root.DataGetColorBlendOverwrite();
					colorBlendOverwrite.SetOverall(Library_SpriteStudio.KindColorOperation.MIX, ref _overlayColor);
				}
			}
		}

		/// <summary>
		/// The checks run in order: front limit, back limit, the forced floor bottom, and then the
		/// parent. Later steps override earlier ones. A child stays in front of its parent: with
		/// the parent at z 10 and the child at 12, the child becomes 12 - (2 + 0.01) = 9.99.
		/// </summary>
		public Vector3 SetLimitePosZ(Vector3 pos)
		{
			pos.z = MathUtility.ToRoundDown(pos.z,4);
			_limiteFrontPosZ = MathUtility.ToRoundDown(_limiteFrontPosZ,4);
			_limiteBackPosZ = MathUtility.ToRoundDown(_limiteBackPosZ,4);

			if(_isLimiteFrontPosZ && pos.z <= _limiteFrontPosZ )
			{
				pos.z = _limiteFrontPosZ + 0.1f;
			}

			if(_isLimiteBackPosZ && pos.z >= _limiteBackPosZ )
			{
				pos.z = _limiteBackPosZ - 0.1f;
			}

			if( _isPriorityFloorLimiteBottom )
			{
				pos.z = POS_Z_FLOOR_LIMITE_BOTTOM;
			}

			if(_upAreaParent != null )
			{
				if(pos.z >= _upAreaParent.transform.position.z)
				{
					pos.z -= (pos.z - _upAreaParent.transform.position.z)+0.01f;
				}
			}

			return pos;
		}

		public void ResetLimitPos()
		{
			_isLimiteFrontPosZ = false;
			_isLimiteBackPosZ = false;
			_limiteFrontPosZ = 0;
			_limiteBackPosZ = 0;
		}

		public void SetLimitFrontPos(float limitPosZ)
		{
			_isLimiteFrontPosZ = true;
			_limiteFrontPosZ = limitPosZ;
		}

		public void SetLimitBackPos(float limitPosZ)
		{
			_isLimiteBackPosZ = true;
			_limiteBackPosZ = limitPosZ;
		}

		/// <summary>
		/// The mode is reset to Normal before deactivation, so a hidden object loses its edit
		/// layer, its tint and any forced hiding.
		/// </summary>
		public void SetActive(bool isActive)
		{
			if(!isActive) 
			{
				SetObjectModeNormal();
			}
			this.gameObject.SetActive(isActive);
		}
	}
}
