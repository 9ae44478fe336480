using UnityEngine;
using Amazing;

namespace Allavo.View.Room.Object
{
	public class RoomObjectInfo : MonoBehaviour 
	{
		[SerializeField]
		private Transform _pivot;

		/// <summary>
		/// 表
		/// </summary>
		[SerializeField]
		private Transform _posFront;

		/// <summary>
		/// 裏
		/// </summary>
		[SerializeField]
		private Transform _posBack;

		/// <summary>
		/// コライダー
		/// </summary>
		[SerializeField]
		private RoomObjectColliderController _colliderController;

		/// <summary>
		/// IDs the.
		/// </summary>
		[SerializeField, Header ("--------------------------------------------")]
		private int _itemId;

		/// <summary>
		/// 連番
		/// </summary>
		[SerializeField]
		private int _serialId;

		/// <summary>
		/// 親Serial
		/// </summary>
		[SerializeField]
		private int _parentSerialId;

		/// <summary>
		/// 表の座標
		/// </summary>
		[SerializeField]
		private Vector3 _frontPosition;

		/// <summary>
		/// Back位置
		/// </summary>
		[SerializeField]
		private Vector3 _backtPosition;


		/// <summary>
		/// Gets the pivot.
		/// </summary>
		/// <value>The pivot.</value>
		public Transform Pivot{ get { return _pivot; } }

		/// <summary>
		/// Gets the pos front.
		/// </summary>
		/// <value>The pos front.</value>
		public Transform PosFront{ get { return _posFront; } }

		/// <summary>
		/// Gets the pos back.
		/// </summary>
		/// <value>The pos back.</value>
		public Transform PosBack{ get { return _posBack; } }

		/// <summary>
		/// Gets the collider controller.
		/// </summary>
		/// <value>The collider controller.</value>
		public RoomObjectColliderController ColliderController{ get { return _colliderController; } }
		
		/// <summary>
		/// Gets the item identifier.
		/// </summary>
		/// <value>The item identifier.</value>
		public int ItemId{ get { return _itemId; } }

		/// <summary>
		/// Gets the name of the item.
		/// </summary>
		/// <value>The name of the item.</value>
		public string ItemName { get; private set; }

		/// <summary>
		/// Gets the item description.
		/// </summary>
		/// <value>The item description.</value>
		public string ItemDescription { get; private set; }

		/// <summary>
		/// Gets the type of the surface.
		/// </summary>
		/// <value>The type of the surface.</value>
		public int SurfaceType { get; private set; }

		/// <summary>
		/// Gets the type of the install base.
		/// </summary>
		/// <value>The type of the install base.</value>
		public int InstallBaseType { get; private set; }

		/// <summary>
		/// Gets the type of the install.
		/// </summary>
		/// <value>The type of the install.</value>
		public int InstallType { get; private set; }

		/// <summary>
		/// Gets the type of the reverse.
		/// </summary>
		/// <value>The type of the reverse.</value>
		public int ReverseType { get; private set; }

		/// <summary>
		/// Gets the serial identifier.
		/// </summary>
		/// <value>The serial identifier.</value>
		public int SerialId{ get { return _serialId; } }

		/// <summary>
		/// Gets the parent serial identifier.
		/// </summary>
		/// <value>The parent serial identifier.</value>
		public int ParentSerialId{ get { return _parentSerialId; } }

		/// <summary>
		/// Gets a value indicating whether this instance is exist up area.
		/// </summary>
		/// <value><c>true</c> if this instance is exist up area; otherwise, <c>false</c>.</value>
		public bool IsExistUpArea { get { return _colliderController.IsExistUpArea; } }

		/// <summary>
		/// Sets the data.
		/// </summary>
		/// <param name="itemDescription">Item description.</param>
		public void SetData(int itemId, string itemName, string itemDescription, int surfaceType, int installBaseType, int installType, int reverseType, int serialId, int parentSerialId)
		{
			// _itemId, _serialId and _parentSerialId are serialized and may also come from the
			// inspector. The name, description and type properties are not serialized and hold
			// values only after SetData.
			_itemId = itemId;
			ItemName = itemName;
			ItemDescription = itemDescription;
			SurfaceType = surfaceType;
			InstallBaseType = installBaseType;
			InstallType = installType;
			ReverseType = reverseType;
			_serialId = serialId;
			_parentSerialId = parentSerialId;
		}

		/// <summary>
		/// Sets the serial identifier.
		/// </summary>
		/// <param name="serialId">Serial identifier.</param>
		public void SetSerialId(int serialId)
		{
			// Only the serial changes; the parent serial keeps its earlier value.
			_serialId = serialId;
		}

		/// <summary>
		/// Refreshs the position.
		/// </summary>
		public void RefreshPos()
		{
			// The back position is stored as _backtPosition; that spelling is the field's actual
			// name.
			_frontPosition = _posFront.position;
			// z is derived from y so depth follows height on screen: a higher point gets a larger
			// z. For example, y 0.5 gives z 5 before rounding down to 4 places.
			_frontPosition.z = MathUtility.ToRoundDown (_frontPosition.y * 10.0f, 4);
			_posFront.position = _frontPosition;
			
			// Back is handled separately from front, so each point gets a z from its own height.
			_backtPosition = _posBack.position;
			_backtPosition.z = MathUtility.ToRoundDown (_backtPosition.y * 10.0f, 4);
			_posBack.position = _backtPosition;
		}
	}
}
