/*
 * Runs the second practice variant. Request posts a status and three chara ids to
 * practice/execute2. OnCompleted parses the reply into the PracticeExecuteResponse that it shares
 * with PracticeExecuteAPI, then calls the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Practice
{
public class PracticeExecute2API : BaseAPI
{
	public const string path = "practice/execute2";

	private Action<PracticeExecuteResponse> _callback;

	public PracticeExecute2API()
	{
		
	}

	public void Request(PracticeExecute2APIRequest param, Action<PracticeExecuteResponse> callback)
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
public class PracticeExecute2APIRequest : RequestParameter
{
	public int status;
	/// <summary>
	/// The preset ids 1, 2 and 3 are sent unless overwritten, and status starts at 0.
	/// </summary>
	public int charaId0 = 1;
	public int charaId1 = 2;
	public int charaId2 = 3;
}

}
