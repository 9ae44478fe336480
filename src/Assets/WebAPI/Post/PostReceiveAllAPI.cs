/*
 * Claims all posts at once. Request sends an empty parameter object to post/receive_all, and
 * OnCompleted parses the reply into a PostReceiveAllAPIResponse and passes it to the stored
 * callback. The response declares the same fields as PostReceiveAPIResponse, so code that reads a
 * single receive result can read the bulk result the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Room;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Infrastructure.WebAPI.Post
{
public class PostReceiveAllAPI : BaseAPI
{
	public const string path = "post/receive_all";

	private Action<PostReceiveAllAPIResponse> _callback;

	public PostReceiveAllAPI()
	{
		
	}

	public void Request(PostReceiveAllAPIRequest param, Action<PostReceiveAllAPIResponse> callback)
	{
		// Only one callback is held per instance, and a second Request replaces it.
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		PostReceiveAllAPIResponse response = new PostReceiveAllAPIResponse();
		response = JsonUtility.FromJson<PostReceiveAllAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}

[System.Serializable]
public class PostReceiveAllAPIRequest : RequestParameter
{
	public PostReceiveAllAPIRequest()
	{
	}
}

[System.Serializable]
public class PostReceiveAllAPIResponse : JsonModel
{
	/// <summary>
	/// Numbers of the posts that were received and of those that were not, so a partial claim can
	/// be told apart from a full one.
	/// </summary>
	public int[]                      receivedNos;
	public int[]                      notReceivedNos;
	public ItemResponse[]				itemResponses;
	public string[]						costumeResponses;
	public string[]                     skillResponses;
	public int                          updateSStar;
	public SStarResponse                sstarResponse;
    public int userMP;
	public RecoveryItemResponse[]       recoveryItemResponses;
	public KeyItemResponse[]            keyItemResponses;
	public int                          updateExchangePoint;
	public RoomItemResponse[]           roomItemResponses;
	/// <summary>
	/// Posts and history entries to add after the claim. Post entries are raw strings, while
	/// history entries are parsed objects.
	/// </summary>
	public string[]                     addPostResponses;
	public PostHistoryResponse[]        addPostHistoryResponses;
	public AllavoMapCharaResponse[]		allavoMapCharas;
	public AllavoMapCostumeResponse[]	allavoMapCostumes;
	public string[]                      scenarios;
	public int[] voiceIds;
}

}
