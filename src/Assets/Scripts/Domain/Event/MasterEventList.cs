/*
 * Keeps master events in arrival order, with lookup by id or type, an upsert by id, and a filtered
 * copy that leaves out events in their result period.
 */
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Event;

namespace Allavo.Domain.Event
{
	public class MasterEventList
	{
		public MasterEventList(MasterEventResponse[] responses)
		{
			for(int i = 0; i < responses.Length; ++i)
			{
				// レコード作成
				_masterEvents.Add(new MasterEvent(responses[i]));
			}
		}

		/// <summary>
		/// Field initializers run before the constructor body, so this list exists even though it
		/// is declared after the constructor.
		/// </summary>
		private List<MasterEvent> _masterEvents = new List<MasterEvent>();

		public MasterEvent GetEvent(int eventId)
		{
			int count = _masterEvents.Count;
			for(int i = 0; i < count; ++i)
			{
				MasterEvent ev = _masterEvents[i];
				if (ev.EventId == eventId) 
				{ 
                    return ev; 
                }
			}
			return null;
		}

		public MasterEvent GetEventByEventType(EventType eventType)
		{
			for(int i = 0; i < _masterEvents.Count; ++i)
			{
				// Returns the first event of the type; later events of the same type are not
				// reachable here.
				if (_masterEvents[i].EventType == eventType) 
				{ 
                    return _masterEvents[i]; 
                }
			}
			return null;
		}

		public List<MasterEvent> GetAll()
		{
			// Live list; changes made by the caller affect this object.
			return _masterEvents;
		}

		/// <summary>
		/// 結果発表時間以外のイベントのみを返す
		/// </summary>
		public List<MasterEvent> GetIgnoreResultAll()
		{
			List<MasterEvent> list = new List<MasterEvent>();
			
			for(int i = 0; i < _masterEvents.Count; ++i)
			{
				if(!_masterEvents[i].isNowTimeResult())
				{
					list.Add(_masterEvents[i]);
				}
			}
			return list;
		}

		public void UpdateEvent(MasterEventResponse response)
		{
			// Upsert: an existing id has its response replaced, otherwise a new event is appended.
			for(int i = 0; i < _masterEvents.Count; ++i)
			{
				if(_masterEvents[i].EventId == response.eventId)
				{
					_masterEvents[i].UpdateResponse(response);
					return;
				}
			}

            MasterEvent me = new MasterEvent(response);
			_masterEvents.Add(me);
		}

		public void UpdateEvents(MasterEventResponse[] responses)
		{
			int size = responses.Length;
			for(int i = 0; i < size; ++i)
			{
				UpdateEvent(responses[i]);
			}
		}
	}
}
