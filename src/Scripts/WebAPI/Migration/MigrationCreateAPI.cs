/*
 * Creates migration data. Request posts the chosen pass to migration/create. OnCompleted parses a
 * reply holding a MigrationResponse with code, pass and validTime and hands it to the stored
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Migration
{
public class MigrationCreateAPI : BaseAPI
{
	public const string path = "migration/create";

	private Action<MigrationCreateAPIResponse> _callback;

	public MigrationCreateAPI()
	{
		
	}

	public void Request(MigrationCreateAPIRequest param, Action<MigrationCreateAPIResponse> callback)
	{
		// Only one callback is held, so calling Request again before the reply arrives replaces
		// it.
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		MigrationCreateAPIResponse response = new MigrationCreateAPIResponse();
		response = JsonUtility.FromJson<MigrationCreateAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}
[System.Serializable]
public class MigrationCreateAPIRequest : RequestParameter
{
	public string pass;
}
[System.Serializable]
public class MigrationCreateAPIResponse : JsonModel
{
	public MigrationResponse	migration;
}

}
