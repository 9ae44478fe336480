/*
 * Pairs a room item id with its count in roomItemNum.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Room
{

[System.Serializable]
public class RoomItemResponse : JsonModel
{
	public int roomItemId;
	public int roomItemNum;
}

}
