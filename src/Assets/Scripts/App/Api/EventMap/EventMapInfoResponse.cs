using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.EventMap
{
	/// <summary>
	/// イベントマップ情報のレスポンス
	/// </summary>
	[Serializable]
	public class EventMapInfoResponse : JsonModel
	{
		// イベントID
		public int eventId;
		// 左ボタンのキャラID
		public int charaId1;
		// 左ボタンのコスチュームID
		public int costumeId1;
		// 左ボタンの参加キャラクター名のテキスト
		public string buttonTitle1;
		// 右ボタンのキャラID
		public int charaId2;
		// 右ボタンのコスチュームID
		public int costumeId2;
		// 右ボタンの参加キャラクター名のテキスト
		public string buttonTitle2;
	}
}
