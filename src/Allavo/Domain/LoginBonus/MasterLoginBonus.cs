/*
 * Holds one login bonus definition together with only the content rows that belong to it. The
 * constructor receives every content response and keeps those whose loginBonusId matches this
 * bonus, so later calls see only its own rows. The scalar getters read straight through to the
 * bonus response.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI.LoginBonus;
using System.Collections.Generic;


namespace Allavo.Domain.LoginBonus
{
    public class MasterLoginBonus
    {
        private Allavo.Infrastructure.WebAPI.LoginBonus.MasterLoginBonusResponse _masterLoginBonus;
        private List<MasterLoginBonusContentResponse> _masterLoginBonusContents;


        /// <summary>
        /// Throws when the content array is null, because its Length is read. An empty array leaves
        /// the list empty.
        /// </summary>
        public MasterLoginBonus(MasterLoginBonusResponse masterLoginBonus, MasterLoginBonusContentResponse[] masterLoginBonusContentResponses)
        {
            _masterLoginBonus = masterLoginBonus;
            _masterLoginBonusContents = new List<MasterLoginBonusContentResponse>();
            for (int cnt = masterLoginBonusContentResponses.Length, i = 0; i < cnt; i++)
            {
                Allavo.Infrastructure.WebAPI.LoginBonus.MasterLoginBonusContentResponse response = masterLoginBonusContentResponses[i];
                // Rows for other bonuses are dropped here, and kept rows stay in their input
                // order.
                if (response.loginBonusId == _masterLoginBonus.loginBonusId)
                {
                    _masterLoginBonusContents.Add(response);
                }
            }
        }

        public int loginBonusId
        {
            get { return _masterLoginBonus.loginBonusId; }
        }
        public int GroupId
        {
            get { return _masterLoginBonus.GroupId; }
        }
        public int priority
        {
            get { return _masterLoginBonus.priority; }
        }
        public string name
        {
            get { return _masterLoginBonus.name; }
        }
        public int loopNum
        {
            get { return _masterLoginBonus.loopNum; }
        }
        public long startTime
        {
            get { return _masterLoginBonus.startTime; }
        }
        public long endTime
        {
            get { return _masterLoginBonus.endTime; }
        }

        /// <summary>
        /// Scans the kept rows for the largest loginDay. With rows for days 1, 3 and 7 it returns
        /// 7; with no rows it returns the starting value -1.
        /// </summary>
        public int getMaxLoginDay()
        {
            int max = -1;

            for (int cnt = _masterLoginBonusContents.Count, i = 0; i < cnt; i++)
            {
                MasterLoginBonusContentResponse response = _masterLoginBonusContents[i];
                if (max < response.loginDay)
                {
                    max = response.loginDay;
                }
            }

            return max;
        }

        /// <summary>
        /// Returns the internal list itself, so adding or removing through it changes what
        /// getMaxLoginDay sees.
        /// </summary>
        public List<MasterLoginBonusContentResponse> getMasterLoginBonusContents()
        {
            return _masterLoginBonusContents;
        }
    }
}
