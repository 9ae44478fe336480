/*
 * Fetches the post history. Request stores the callback and POSTs an empty parameter object to
 * post/history with the default headers. OnCompleted parses the JSON into a PostHistoryAPIResponse
 * and passes it to that callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Post
{
public class PostHistoryAPI : BaseAPI
{
	public const string path = "post/history";

	private Action<PostHistoryAPIResponse> _callback;

	public PostHistoryAPI()
	{
		
	}

	public void Request(PostHistoryAPIRequest param, Action<PostHistoryAPIResponse> callback)
	{
		// Only one callback is held per instance, and a later Request replaces it.
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		PostHistoryAPIResponse response = new PostHistoryAPIResponse();
		response = JsonUtility.FromJson<PostHistoryAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}
[System.Serializable]
public class PostHistoryAPIRequest : RequestParameter
{
}

[System.Serializable]
public class PostHistoryAPIResponse : JsonModel
{
	public PostHistoryResponse[] postHistoryResponses;
}

}
