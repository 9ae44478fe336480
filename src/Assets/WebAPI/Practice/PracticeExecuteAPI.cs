/*
 * Runs a practice. Request posts two chara ids to practice/execute, and OnCompleted parses the
 * reply into a PracticeExecuteResponse, the same type PracticeExecute2API returns, and passes it
 * to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Practice
{
public class PracticeExecuteAPI : BaseAPI
{
	public const string path = "practice/execute";

	private Action<PracticeExecuteResponse> _callback;

	public PracticeExecuteAPI()
	{
		
	}

	public void Request(PracticeExecuteAPIRequest param, Action<PracticeExecuteResponse> callback)
	{
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		PracticeExecuteResponse response = new PracticeExecuteResponse();
		response = JsonUtility.FromJson<PracticeExecuteResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}

[SerializeField]
public class PracticeExecuteAPIRequest : RequestParameter
{
	/// <summary>
	/// Preset to 1 and 2; these values are sent unless the caller overwrites them.
	/// </summary>
	public int charaId0 = 1;
	public int charaId1 = 2;
}

}
