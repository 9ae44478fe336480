/*
 * Gives a present in the second variant. Request posts two chara ids, an item id and a count to
 * practice/little_present2. OnCompleted parses a PracticeLittlePresent2Response listing per-chara
 * stat gains and hands it to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Allavo.Infrastructure.WebAPI.Practice
{
public class PracticeLittlePresent2API : BaseAPI
{
	public const string path = "practice/little_present2";

	private Action<PracticeLittlePresent2Response> _callback;

	public PracticeLittlePresent2API()
	{
		
	}

	public void Request(PracticeLittlePresent2APIRequest param, Action<PracticeLittlePresent2Response> callback)
	{
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		PracticeLittlePresent2Response response = new PracticeLittlePresent2Response();
		response = JsonUtility.FromJson<PracticeLittlePresent2Response>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}

[SerializeField]
public class PracticeLittlePresent2APIRequest : RequestParameter
{
	/// <summary>
	/// Every field is preset, so an untouched request sends chara ids 1 and 2, item 1 and count 1.
	/// </summary>
	public int   charaId0 = 1;
	public int   charaId1 = 2;
	public int   itemId = 1;
	public int   itemNum = 1;
}
}
