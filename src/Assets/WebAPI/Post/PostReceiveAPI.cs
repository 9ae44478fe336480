/*
 * Claims one post by number. Request sends the post number to post/receive with the default
 * headers, and OnCompleted parses the reply into a PostReceiveAPIResponse for the stored callback.
 * The reply lists which numbers were and were not received. It also carries updated holdings:
 * items, costumes, skills, SStar values, MP, recovery and key items, exchange points and room
 * items. Posts and history entries to add, map chara and costume records, scenarios and voice ids
 * come with it as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Room;

namespace Allavo.Infrastructure.WebAPI.Post
{
public class PostReceiveAPI : BaseAPI
{
	public const string path = "post/receive";

	private Action<PostReceiveAPIResponse> _callback;

	public PostReceiveAPI()
	{
		
	}

	public void Request(PostReceiveAPIRequest param, Action<PostReceiveAPIResponse> callback)
	{
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		PostReceiveAPIResponse response = new PostReceiveAPIResponse();
		response = JsonUtility.FromJson<PostReceiveAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}

[System.Serializable]
public class PostReceiveAPIRequest : RequestParameter
{
/// <summary>
/// Number of the post to receive; it is the only field in the request.
/// </summary>
public int	no;
}

[System.Serializable]
public class PostReceiveAPIResponse : JsonModel
{
	/// <summary>
	/// Outcome per post number, split into received and not received.
	/// </summary>
	public int[]                       receivedNos;
	public int[]                       notReceivedNos;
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
	public string[]                     addPostResponses;
	public PostHistoryResponse[]        addPostHistoryResponses;
	public AllavoMapCharaResponse[]		allavoMapCharas;
	public AllavoMapCostumeResponse[]	allavoMapCostumes;
public string[]                      scenarios;
	public int[] voiceIds;
}

}
