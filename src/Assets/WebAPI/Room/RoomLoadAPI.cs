/*
 * Loads room state. Request posts an empty parameter object to room/load. OnCompleted parses the
 * reply into rooms, their placements and room item counts, then passes it to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Room
{
public class RoomLoadAPI : BaseAPI
{
	public const string path = "room/load";

	private Action<RoomLoadAPIResponse> _callback;

	public RoomLoadAPI()
	{
		
	}

	public void Request(RoomLoadAPIRequest param, Action<RoomLoadAPIResponse> callback)
	{
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		RoomLoadAPIResponse response = new RoomLoadAPIResponse();
		response = JsonUtility.FromJson<RoomLoadAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}
[System.Serializable]
public class RoomLoadAPIRequest : RequestParameter
{
}

[System.Serializable]
public class RoomLoadAPIResponse : JsonModel
{
	/// <summary>
	/// Placements carry roomId and roomItemId, the same keys that the rooms and room item entries
	/// use.
	/// </summary>
	public RoomResponse[]      rooms;
	public RoomPlaceResponse[] roomPlaces;
	public RoomItemResponse[]  roomItems;
}

}
