/*
 * Sends a room item id and count to room/evolve_item and hands the parsed reply, which holds a
 * single int ret, to the stored callback. Request must run first, because OnCompleted invokes
 * whatever callback Request saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Room
{
public class RoomEvolveItemAPI : BaseAPI
{
	public const string path = "room/evolve_item";

	private Action<RoomEvolveItemAPIResponse> _callback;

	public RoomEvolveItemAPI()
	{
		
	}

	public void Request(RoomEvolveItemAPIRequest param, Action<RoomEvolveItemAPIResponse> callback)
	{
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		RoomEvolveItemAPIResponse response = new RoomEvolveItemAPIResponse();
		response = JsonUtility.FromJson<RoomEvolveItemAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}
[System.Serializable]
public class RoomEvolveItemAPIRequest : RequestParameter
{
	public int    roomItemId;
	/// <summary>
	/// Count of the item to evolve; it stays 0 unless set.
	/// </summary>
	public int    num;
}
[System.Serializable]
public class RoomEvolveItemAPIResponse : JsonModel
{
	public int    ret;
}

}
