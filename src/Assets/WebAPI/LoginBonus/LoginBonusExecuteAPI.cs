/*
 * Runs the login bonus on the application server and passes the parsed JSON reply to the caller as
 * a LoginBonusExecuteAPIResponse. Request stores the callback, encodes the empty parameter object
 * and POSTs it with the default headers. The OnCompleted override then parses the reply and
 * invokes the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Tutorial;

namespace Allavo.Infrastructure.WebAPI.LoginBonus
{
public class LoginBonusExecuteAPI : BaseAPI
{
	public const string path = "loginbonus/execute";

	private Action<LoginBonusExecuteAPIResponse> _callback;

	public LoginBonusExecuteAPI()
	{
		
	}

	public void Request(LoginBonusExecuteAPIRequest param, Action<LoginBonusExecuteAPIResponse> callback)
	{
		// Only one callback is held per instance, so calling Request again replaces it.
		this._callback = callback;
		// The base URL is joined to path with no separator, so it must end in a slash.
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		LoginBonusExecuteAPIResponse response = new LoginBonusExecuteAPIResponse();
		response = JsonUtility.FromJson<LoginBonusExecuteAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}

[System.Serializable]
public class LoginBonusExecuteAPIRequest : RequestParameter
{
	public LoginBonusExecuteAPIRequest()
	{
	}
}

[System.Serializable]
public class LoginBonusExecuteAPIResponse : JsonModel
{
	public int status;
	public LoginBonusResponse[]	updateLoginBonusResponses;
	public MasterLoginBonusResponse[] masterLoginBonusResponses;
	public MasterLoginBonusContentResponse[] masterLoginBonusContentResponses;
	public long loginBonusNextTime;
	public TutorialResponse	tutorial;
}

}
