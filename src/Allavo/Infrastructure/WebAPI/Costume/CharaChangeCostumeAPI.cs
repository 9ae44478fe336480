/*
 * Changes a character's costume through chara/change_costume. It sends the character and costume
 * ids and passes the costume id echoed by the server to the caller's callback, through BaseAPI's
 * POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Costume
{
	/// <summary>
	/// キャラの衣装変更WebAPI
	/// </summary>
	public class CharaChangeCostumeAPI : BaseAPI
	{
		public const string path = "chara/change_costume";

		/// <summary>
		/// Set by each Request call; the reply reaches the latest one.
		/// </summary>
		private Action<CharaChangeCostumeAPIResponse> _callback;

		public void Request(CharaChangeCostumeAPIRequest param, Action<CharaChangeCostumeAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<CharaChangeCostumeAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class CharaChangeCostumeAPIRequest : RequestParameter
	{
		public int charaId;
		public int costumeId;
	}

	[Serializable]
	public class CharaChangeCostumeAPIResponse : JsonModel
	{
		/// <summary>
		/// Read back from the server rather than reusing the requested id.
		/// </summary>
		public int costumeId;
	}
}
