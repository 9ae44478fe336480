/*
 * Sends one crash report (app version, platform, time, exception text, stack trace and scene) to
 * crash_report/regist. It uses BaseAPI's POST, so a failed send also shows the retry dialog. The
 * empty reply goes to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.CrashReport
{
	/// <summary>
	/// クラッシュレポート送信WebAPI
	/// </summary>
	public class CrashReportRegistAPI : BaseAPI
	{
		public const string path = "crash_report/regist";

		/// <summary>
		/// The callback receives an object with no fields; only the call itself signals success.
		/// </summary>
		private Action<CrashReportRegistAPIResponse> _callback;

		public void Request(CrashReportRegistAPIRequest param, Action<CrashReportRegistAPIResponse> callback)
		{
			_callback = callback;
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			_callback(JsonUtility.FromJson<CrashReportRegistAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class CrashReportRegistAPIRequest : RequestParameter
	{
		/// <summary>
		/// JsonUtility uses field names as JSON keys, so these snake_case names are sent exactly as
		/// written.
		/// </summary>
		public string application_ver;
		public string platform;
		/// <summary>
		/// A long, so it holds a full timestamp value.
		/// </summary>
		public long happened_at;
		public string exception;
		public string stackTrace;
		public string scene_name;
	}

	[Serializable]
	public class CrashReportRegistAPIResponse : JsonModel
	{
	}
}
