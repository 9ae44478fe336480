using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.EventMap
{
	/// <summary>
	/// キラポイントレスポンス
	/// </summary>
	[Serializable]
	public class EventMapPointResponse : JsonModel
	{
		// イベントID
		public int eventId;
		// 合計ポイント
		public int eventPoint;
		// スキル効果ポイント
		public int skillEffectPoint;
	}
}
