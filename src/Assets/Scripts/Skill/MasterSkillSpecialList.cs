/*
 * Holds special-skill master records and finds them by the pair of event id and skill id. Lookups
 * scan in stored order and return the first match or null, and updates upsert on the same pair.
 * GetNowEventSkillSpecial combines this with the events from GlobalData to find the skill's record
 * for the first listed event that has one.
 */
using UnityEngine;
using System.Collections.Generic;

using Allavo.Infrastructure.WebAPI.Event;

using Allavo.Domain.Core;
using Allavo.Domain.Event;

namespace Allavo.Domain.Skill
{
    public class MasterSkillSpecialList
    {
        List<MasterSkillSpecial> _masterSkillSpecials = new List<MasterSkillSpecial>();

        public MasterSkillSpecialList(MasterSkillSpecialResponse[] responses)
        {
            // Throws if responses is null.
            for (int i = 0; i < responses.Length; i++)
            {
                _masterSkillSpecials.Add(new MasterSkillSpecial(responses[i]));
            }
        }

        public MasterSkillSpecial GetSkillSpecial(int eventId, int skillId)
        {
            for (int i = _masterSkillSpecials.Count, j = 0; j < i; j++)
            {
                MasterSkillSpecial response = _masterSkillSpecials[j];
                if (response.EventId == eventId && response.SkillId == skillId)
                {
                    return response;
                }
            }
            return null;
        }

		/// <summary>
		/// 現在開催中のイベントからスキルId情報を見つける
		/// </summary>
		public MasterSkillSpecial GetNowEventSkillSpecial(int skillId)
		{
			// Events are tried in the order GetIgnoreResultAll returns them, and the first event
			// with a record for this skill wins.
			List<MasterEvent> masterEvents = GlobalData.Instance.MasterEventList.GetIgnoreResultAll ();
			for (int i = masterEvents.Count, j = 0; j < i; j++) {

				int eventId = masterEvents [j].EventId;
				// The existence check asks the list held in GlobalData, but the returned record
				// comes from this instance's own GetSkillSpecial. If this instance lacks the
				// record, null is returned and later events are not tried.
				MasterSkillSpecial response = GlobalData.Instance.MasterSkillSpecialList.GetSkillSpecial (eventId, skillId);
				if (response != null) {
					return GetSkillSpecial (eventId, skillId);
				}
			}

			return null;
		}

        public List<MasterSkillSpecial> GetAll()
        {
            return _masterSkillSpecials;
        }

        public void UpdateSkillSpecial(MasterSkillSpecialResponse response)
        {
            //対象のアイテムがあったら書き換える
            for (int i = 0; i < _masterSkillSpecials.Count; i++)
            {
                // Both event id and skill id must match, so the same skill id under another event
                // is a separate record.
                if (_masterSkillSpecials[i].EventId == response.eventId && _masterSkillSpecials[i].SkillId == response.skillId)
                {
                    _masterSkillSpecials[i].UpdateResponse(response);
                    return;
                }
            }

            //対象のアイテムが見つからなかったら追加する
            MasterSkillSpecial masterSkillSpecial = new MasterSkillSpecial(response);
            _masterSkillSpecials.Add(masterSkillSpecial);
        }

        public void UpdateSkillSpecials(MasterSkillSpecialResponse[] responses)
        {
            // Applied in array order, so a later response for the same pair overwrites an earlier
            // one. A null array throws.
            for (int i = responses.Length, j = 0; j < i; j++)
            {
                UpdateSkillSpecial(responses[j]);
            }
        }
    }
}
