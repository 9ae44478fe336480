/*
 * Room settings sent in an update: user, room and chara ids, name, the floor, wall and window item
 * ids, and the background id.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Room
{

[System.Serializable]
public class RoomRequest : JsonModel
{
	public int    userId;
	public int    roomId;
	public int    charaId;
	public string roomName;
	public int    floorRoomItemId;
	public int    wallRoomItemId;
	public int    windowRoomItemId;
	public int    bgId;
}

}
