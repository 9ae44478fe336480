/*
 * Holds one event master record parsed from JSON: its ids, type, name, a rate value, and long
 * start, end and result-end times.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Event
{
	[Serializable]
	public class MasterEventResponse : JsonModel
	{
		public int eventId;
		public int eventType; // イベントタイプ
		public string eventName; // イベント名称
		public int scenarioId; // イベントのシナリオ
		public int unlockConditionStoryId; // 解放条件のストーリーID
		public int encounterRate; // 追加俺ガチャの追加発生率アップ値
		public long startTime;
		public long endTime;
		public long resultEndTime;
	}
}
