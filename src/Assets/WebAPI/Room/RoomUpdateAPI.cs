/*
 * Saves a room. Request posts a RoomRequest and its RoomPlaceRequest array to room/update.
 * OnCompleted parses a reply carrying ret together with the room and its placements, then calls
 * the saved callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Room
{
public class RoomUpdateAPI : BaseAPI
{
	public const string path = "room/update";

	private Action<RoomUpdateAPIResponse> _callback;

	public RoomUpdateAPI()
	{
		
	}

	public void Request(RoomUpdateAPIRequest param, Action<RoomUpdateAPIResponse> callback)
	{
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		RoomUpdateAPIResponse response = new RoomUpdateAPIResponse();
		response = JsonUtility.FromJson<RoomUpdateAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}
[System.Serializable]
public class RoomUpdateAPIRequest : RequestParameter
{
	/// <summary>
	/// The room settings and their placements travel together in one request body.
	/// </summary>
	public RoomRequest       room;
	public RoomPlaceRequest[] roomPlaces;
}
[System.Serializable]
public class RoomUpdateAPIResponse : JsonModel
{
	/// <summary>
	/// The reply returns the room and its placements in their response types, next to the int ret.
	/// </summary>
	public int    ret;
	public RoomResponse       room;
	public RoomPlaceResponse[] roomPlaces;
}

}
