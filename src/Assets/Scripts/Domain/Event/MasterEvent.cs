/*
 * Read-only view over a MasterEventResponse, which UpdateResponse replaces wholesale. Besides the
 * plain getters, it answers whether the player may join through the unlock story. It also answers
 * whether the current time falls between the event end time and the result end time.
 */
using Allavo.Infrastructure.WebAPI.Event;
using Allavo.Domain.Core;

namespace Allavo.Domain.Event
{
	public class MasterEvent
	{
		MasterEventResponse _response;

		public MasterEvent(MasterEventResponse response)
		{
			UpdateResponse(response);
		}

		/// <summary>
		/// 静的IDを返却
		/// </summary>
		public int EventId
		{
			get
			{
				return _response.eventId;
			}
		}

		/// <summary>
		/// イベントの種類
		/// </summary>
		public EventType EventType
		{
			get
			{
				// The raw int is cast to EventType with no range check.
				return (EventType)_response.eventType;
			}
		}

		/// <summary>
		/// イベント名
		/// </summary>
		public string EventName
		{
			get
			{
				return _response.eventName;
			}
		}

		/// <summary>
		/// シナリオID
		/// </summary>
		public int ScenarioId
		{
			get
			{
				return _response.scenarioId;
			}
		}

		/// <summary>
		/// アンロック条件ストーリーID
		/// </summary>
		public int UnlockConditionStoryId
		{
			get
			{
				return _response.unlockConditionStoryId;
			}
		}

		/// <summary>
		/// 出現確率
		/// </summary>
		public int EncounterRate
		{
			get
			{
				return _response.encounterRate;
			}
		}

		/// <summary>
		/// 開始時刻
		/// </summary>
		public long StartTime
		{
			get
			{
				return _response.startTime;
			}
		}

		/// <summary>
		/// 終了時刻
		/// </summary>
		public long EndTime
		{
			get
			{
				return _response.endTime;
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void UpdateResponse(MasterEventResponse response)
		{
            _response = response;
        }

		/// <summary>
		/// イベントに参加できるか
		/// </summary>
		public bool canJoinEvent()
		{
			// 0 means no unlock condition; otherwise the story must be cleared in the global story
			// user data.
			if(UnlockConditionStoryId == 0)
			{
				return true;
			}
			
			if(GlobalData.Instance.StoryUser.IsClearStory(UnlockConditionStoryId))
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// 現在時刻が結果発表日時かどうかを判定
		/// </summary>
		public bool isNowTimeResult()
		{
			// Both timestamps go through TimeUtil.ToDateTimeOffset and then to strings before the
			// range check, so the result depends on how TimeUtil.IsTimeOfBetween reads them.
			var endTimeStr = Amazing.TimeUtil.ToDateTimeOffset(_response.endTime).DateTime;
			var resultEndTimeStr = Amazing.TimeUtil.ToDateTimeOffset(_response.resultEndTime).DateTime;

			bool isJudge = Amazing.TimeUtil.IsTimeOfBetween(endTimeStr.ToString(), resultEndTimeStr.ToString());
			return isJudge;
		}
	}
}
