/*
 * Holds one post history entry: the sent object's type, id and count, its message, a pay flag, and
 * the post and receive times as longs.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Post
{

[System.Serializable]
public class PostHistoryResponse : JsonModel
{
	public int    userId;
	public int    historyId;
	public int    objectType;
	public int    objectId;
	public int    objectNum;
	public string message;
	public int    isPaySStarBuy;
	public long   postTime;
	public long   receiveTime;
}

}
