/*
 * Posts the platform id to news/load_news and hands the parsed list of MasterNewsResponse entries
 * to the caller's callback. Request records the callback and sends the POST. OnCompleted
 * deserializes the JSON reply by field name and invokes that callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.News
{
public class NewsLoadAPI : BaseAPI
{
	public const string path = "news/load_news";

	private Action<NewsLoadAPIResponse> _callback;

	public NewsLoadAPI()
	{
		
	}

	public void Request(NewsLoadAPIRequest param, Action<NewsLoadAPIResponse> callback)
	{
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		NewsLoadAPIResponse response = new NewsLoadAPIResponse();
		response = JsonUtility.FromJson<NewsLoadAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}
[System.Serializable]
public class NewsLoadAPIRequest : RequestParameter
{
/// <summary>
/// Left at 0 unless the caller sets it.
/// </summary>
public	int platformId;
}

[System.Serializable]
public class NewsLoadAPIResponse : JsonModel
{
	public MasterNewsResponse[] masterNewsResponses;
}

}
