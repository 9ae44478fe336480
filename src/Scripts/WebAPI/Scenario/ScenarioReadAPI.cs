/*
 * Reports a scenario read. Request posts the scenario id, the chosen index and skip data to
 * scenario/read. OnCompleted parses a reply with scenario strings, a reward flag and released CG
 * ids for the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Scenario
{
public class ScenarioReadAPI : BaseAPI
{
	public const string path = "scenario/read";

	private Action<ScenarioReadAPIResponse> _callback;

	public ScenarioReadAPI()
	{
		
	}

	public void Request(ScenarioReadAPIRequest param, Action<ScenarioReadAPIResponse> callback)
	{
		this._callback = callback;
		string url = ApplicationConfig.GetApplicationServerURL() + path;
		byte[] postData	= this.CreatePostData(param);
		Dictionary<string, string> headers = this.GetDefaultHeaders();

		this.RequestPost (url, postData, headers);
	}

	protected override void OnCompleted(string json)
	{
		ScenarioReadAPIResponse response = new ScenarioReadAPIResponse();
		response = JsonUtility.FromJson<ScenarioReadAPIResponse>(json);
		this._callback (response);
	}

	protected override void OnError()
	{

	}
}
[System.Serializable]
public class ScenarioReadAPIRequest : RequestParameter
{
	public int   scenarioId;
	/// <summary>
	/// Starts at -1 rather than 0, so an unset choice differs from choosing index 0. skipCnt and
	/// isSkipEnd start at 0.
	/// </summary>
	public int selectIndex = -1;
	public int   skipCnt;
	public int   isSkipEnd;
}

[System.Serializable]
public class ScenarioReadAPIResponse : Allavo.Domain.Core.JsonModel
{
	public string[] scenarios;
	public int selectRewardFlag;
	public int[] releaseCGIds;
}
}
