/*
 * Describes one placed room item for an update: room, serial, surface, position as float x and y,
 * direction, item id and parent serial.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Room
{

[System.Serializable]
public class RoomPlaceRequest : JsonModel
{
	public int   userId;
	public int   roomId;
	public int   serialId;
	public int   surfaceType;
	public float   x;
	public float   y;
	public int   dir;
	public int   roomItemId;
	public int   parentSerialId;
}

}
