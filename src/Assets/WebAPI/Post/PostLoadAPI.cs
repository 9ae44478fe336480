/*
 * Loads posts. Request sends exclusionPostNos to post/load. OnCompleted parses the reply into
 * deleted post numbers and raw string post entries and passes them to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Post
{
public class PostLoadAPI : BaseAPI
{
	public const string path = "post/load";

	private Action<PostLoadAPIResponse> _callback;

	public PostLoadAPI()
	{
		
	}

	public void Request(PostLoadAPIRequest param, Action<PostLoadAPIResponse> callback)
	{
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		PostLoadAPIResponse response = new PostLoadAPIResponse();
		response = JsonUtility.FromJson<PostLoadAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}
[System.Serializable]
public class PostLoadAPIRequest : RequestParameter
{
	/// <summary>
	/// Starts as an empty string rather than null when the caller excludes nothing.
	/// </summary>
	public string exclusionPostNos = string.Empty;
}

[System.Serializable]
public class PostLoadAPIResponse : JsonModel
{
	public int[] deletedPostNos;
	/// <summary>
	/// These entries arrive as plain strings, not objects, so the caller has to parse them before
	/// use.
	/// </summary>
	public string[] postResponses;
}

}
