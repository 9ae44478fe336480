using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.EventMap
{
	/// <summary>
	/// ORANGE lv1.9.0 イベントマップ情報のレスポンス
	/// </summary>
	[Serializable]
	public class EventMapResponse : JsonModel
	{
		public int userId; // プレイヤーID
		public int charaId; // キャラクターID
		/// <summary>
		/// Uses the same x/y axes as the depthIndex and heightIndex of EventMapOpenAPIRequest.
		/// </summary>
		public int depthIndex; // 奥行き（x軸）の番号
		public int heightIndex; // 高さ（y軸）の番号
	}
}
