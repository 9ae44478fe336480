/*
 * Holds the state for checking where a room object may be placed. The constructor looks up the
 * collision layer numbers once. Start binds a RoomObjectView and calls Setup, which turns those
 * layers into bit masks; the masks depend on whether the object stands on the floor or hangs on a
 * wall, and on which wall side it faces. Stop clears the binding and the flags. ReverseWall moves
 * a wall object's masks to the other wall and mirrors the view to match.
 */
using UnityEngine;
using Amazing;

namespace Allavo.View.Room.Object
{
	internal class ArrangementCheckData
	{

		public ArrangementCheckData()
		{
			isArrangementCheck	= false;

			spriteStudioWallLayerNo		= LayerMask.NameToLayer("SpriteStudioWall");
			objectLayerNo				= LayerMask.NameToLayer("CollectionRoomObject");
			objectNoHitLayerNo			= LayerMask.NameToLayer("CollectionRoomObjectNoHit");
			objectWallLayerNo			= LayerMask.NameToLayer("CollectionRoomObjectWall");
			selectLayerNo				= LayerMask.NameToLayer("CollectionRoomSelect");
			selectWallLayerNo			= LayerMask.NameToLayer("CollectionRoomSelectWall");
			floorAreaLayerNo			= LayerMask.NameToLayer("CollectionRoomFloorArea");
			wallAreaRightLayerNo		= LayerMask.NameToLayer("CollectionRoomWallAreaRight");
			wallAreaLeftLayerNo			= LayerMask.NameToLayer("CollectionRoomWallAreaLeft");
			wallAreaOverLayerNo			= LayerMask.NameToLayer("CollectionRoomWallAreaOver");
			upAreaLayerNo				= LayerMask.NameToLayer("CollectionRoomUpArea");

			// Each mask is a bit set of layer numbers, so layer n adds the bit 1 << n. Setup fills
			// these masks.
			overlapAreaPointMask		= 0;
			overlapWallPointMask		= 0;
			overlapDiffWallPointMask	= 0;
			_overlapUpAreaPointMask		= 0;
			_overlapUpAreaPointMask		= (1 << upAreaLayerNo);
			collider2DArray				= new Collider2D[1];
		}

		public bool				isArrangementCheck		{ get; private set; }
		public RoomObjectView	objectView				{ get; private set; }
		public int				spriteStudioWallLayerNo	{ get; private set; }
		public int				objectLayerNo			{ get; private set; }
		public int				objectNoHitLayerNo		{ get; private set; }
		public int				objectWallLayerNo		{ get; private set; }
		public int				selectLayerNo			{ get; private set; }
		public int				selectWallLayerNo		{ get; private set; }
		public int				floorAreaLayerNo		{ get; private set; }
		public int				wallAreaRightLayerNo	{ get; private set; }
		public int				wallAreaLeftLayerNo		{ get; private set; }
		public int				wallAreaOverLayerNo		{ get; private set; }
		public int				upAreaLayerNo			{ get; private set; }

		public int				overlapAreaPointMask		{ get; private set; }
		public int				overlapWallPointMask		{ get; private set; }
		public int				overlapDiffWallPointMask	{ get; private set; }
		public int				_overlapUpAreaPointMask		{ get; private set; }

		/// <summary>
		/// These public flags are cleared by both Start and Stop and are written from outside this
		/// class.
		/// </summary>
		public bool				IsOnArea			= false;
		public bool				IsOnWall			= false;
		public bool				IsOnObj				= false;

		public bool				CheckReverse		= false;

		public bool				isFloorObject		{ get; private set; }
		public Collider2D[]		collider2DArray		{ get; private set; }

		/// <summary>
		/// Setup reads objectView, so Start must run before Setup or ReverseWall. The facing the
		/// view has on entry picks the starting wall side.
		/// </summary>
		public void Start(RoomObjectView view)
		{
			isArrangementCheck		= true;
			objectView 				= view;
			IsOnArea		= false;
			IsOnWall		= false;
			IsOnObj			= false;

			CheckReverse	= objectView.IsReverse;

			Setup(CheckReverse);
		}

		/// <summary>
		/// After Stop, objectView is null, so Setup and ReverseWall throw until Start runs again.
		/// </summary>
		public void Stop()
		{
			isArrangementCheck		= false;
			objectView				= null;
			IsOnArea		= false;
			IsOnWall		= false;
			IsOnObj			= false;
			CheckReverse	= false;
		}


		public void Setup(bool isReverse)
		{
			// An InstallType of 1 marks a floor object; any other value takes the wall branch. An
			// InstallBaseType of 7 swaps the ordinary object layer for the NoHit layer in the
			// blocking mask, which matches the layer RoomObjectView gives such objects.
			isFloorObject 		= objectView.ObjectInfo.InstallType == 1;
			bool isTopLayerFloor = (objectView.ObjectInfo.InstallBaseType == 7);

			if(isFloorObject)
			{
				if(!isTopLayerFloor)
				{
					overlapAreaPointMask		= (1 << floorAreaLayerNo);
					overlapWallPointMask		= (1 << spriteStudioWallLayerNo) | (1 << objectLayerNo) | (1 << selectLayerNo);
				}
				else
				{
					overlapAreaPointMask		= (1 << floorAreaLayerNo);
					overlapWallPointMask		= (1 << spriteStudioWallLayerNo) | (1 << objectNoHitLayerNo) | (1 << selectLayerNo);
				}
			}
			else
			{
				// A wall object facing forward must sit on the right wall area. The left wall, the
				// area over the walls, the floor and other wall objects all count as blocking. The
				// diff mask records the opposite side, left, which ReverseWall reads.
				overlapAreaPointMask		= (1 << wallAreaRightLayerNo);
				overlapWallPointMask		= (1 << wallAreaLeftLayerNo) | (1 << wallAreaOverLayerNo) | (1 << floorAreaLayerNo) | (1 << objectWallLayerNo) | (1 << selectWallLayerNo);
				overlapDiffWallPointMask	= (1 << wallAreaLeftLayerNo);

				if(isReverse)
				{
					ReverseWall();
				}
			}
		}

		/// <summary>
		/// The diff mask holds the side the object is not on, so it picks the direction of the
		/// swap. With the left bit set, the object moves to the left wall, the right wall becomes
		/// blocking and the view is mirrored. With the right bit set, the reverse happens. Floor
		/// objects leave the diff mask as the constructor or an earlier wall Setup left it.
		/// </summary>
		public void ReverseWall()
		{
			int left = (1 << wallAreaLeftLayerNo);
			int right = (1 << wallAreaRightLayerNo);

			if( (overlapDiffWallPointMask & left) == left )
			{
				overlapAreaPointMask		= (1 << wallAreaLeftLayerNo);
				overlapWallPointMask		= (1 << wallAreaRightLayerNo) | (1 << wallAreaOverLayerNo) | (1 << floorAreaLayerNo) | (1 << objectWallLayerNo) | (1 << selectWallLayerNo);
				overlapDiffWallPointMask	= (1 << wallAreaRightLayerNo);
				objectView.SetReverse(true);
			}
			else if( (overlapDiffWallPointMask & right) == right )
			{
				overlapAreaPointMask		= (1 << wallAreaRightLayerNo);
				overlapWallPointMask		= (1 << wallAreaLeftLayerNo) | (1 << wallAreaOverLayerNo) | (1 << floorAreaLayerNo) | (1 << objectWallLayerNo) | (1 << selectWallLayerNo);
				overlapDiffWallPointMask	= (1 << wallAreaLeftLayerNo);
				objectView.SetReverse(false);
			}
		}
	}
}
