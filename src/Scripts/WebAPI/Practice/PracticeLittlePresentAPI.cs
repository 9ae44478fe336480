/*
 * Gives one chara a present. Request posts the chara id, item id and use count to
 * practice/little_present. OnCompleted parses the reply into a PracticeLittlePresentResponse and
 * passes it to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Practice
{
public class PracticeLittlePresentAPI : BaseAPI
{
	public const string path = "practice/little_present";

	private Action<PracticeLittlePresentResponse> _callback;

	public PracticeLittlePresentAPI()
	{
		
	}

	public void Request(PracticeLittlePresentAPIRequest param, Action<PracticeLittlePresentResponse> callback)
	{
		// One callback is held per instance, and a later Request replaces it.
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		PracticeLittlePresentResponse response = new PracticeLittlePresentResponse();
		response = JsonUtility.FromJson<PracticeLittlePresentResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}

[SerializeField]
public class PracticeLittlePresentAPIRequest : RequestParameter
{
	/// <summary>
	/// All three fields are preset to 1 and are sent that way unless the caller sets them.
	/// </summary>
	public int   charaId = 1;
	public int   itemId = 1;
	public int   itemUseNum = 1;
}
}
