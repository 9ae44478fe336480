/*
 * Parses seven settings whose field names and types match UserConfigAPIRequest one for one, so
 * both classes use the same set of JSON keys.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// ユーザ設定更新WebAPIのレスポンスクラス。
	/// フィールド変数名はそのままJSONのKEY名になります。
	/// </summary>
	[Serializable]
	public class UserConfigResponse : JsonModel
	{
			public float bgmVolume;
			public float seVolume;
			public float voiceVolume;
			public int isNotification;
			public int textSpeed;
			public int isAdvSkip;
			public int isAdvAuto;
	}
}
