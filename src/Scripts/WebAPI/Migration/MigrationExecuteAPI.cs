/*
 * Runs a migration. Request posts code and pass to migration/execute, and OnCompleted parses the
 * reply's userId, viewId, key and iv for the stored callback. Unlike the other calls, it passes
 * true to CreatePostData and sets the user id header to "0".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Migration
{
public class MigrationExecuteAPI : BaseAPI
{
	public const string path = "migration/execute";

	private Action<MigrationExecuteAPIResponse> _callback;

	public MigrationExecuteAPI()
	{
		
	}

	public void Request(MigrationExecuteAPIRequest param, Action<MigrationExecuteAPIResponse> callback)
	{
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param, true);
		Dictionary<string, string> headers = this.GetDefaultHeaders();
		// This line must come after GetDefaultHeaders. The indexer replaces the default user id
		// value, or adds it if the header is absent.
		headers[HEADER_USER_ID] = "0";

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		MigrationExecuteAPIResponse response = new MigrationExecuteAPIResponse();
		response = JsonUtility.FromJson<MigrationExecuteAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}
[System.Serializable]
public class MigrationExecuteAPIRequest : RequestParameter
{
	public string code;
	public string pass;
}
[System.Serializable]
public class MigrationExecuteAPIResponse : JsonModel
{
	public int	userId;
	public int	viewId;
	public string	key;
	public string	iv;
}

}
