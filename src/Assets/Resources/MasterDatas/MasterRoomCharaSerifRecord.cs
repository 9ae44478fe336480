/*
 * Maps one room character line row by position: eight fields followed by the line itself, whose
 * literal backslash-n pairs become line breaks once, at construction. MasterRoomCharaSerif groups
 * these records by CharaId and then by Index, so that pair must be unique.
 */
using UnityEngine;
using System;

namespace Allavo.Data.Master
{
	public class MasterRoomCharaSerifRecord
    {
        //---------------------------------------------
        // accessor
        //---------------------------------------------
		public int CharaId{ get; private set; }
		public int Index{ get; private set; }
		public int Time{ get; private set; }
		public int Month{ get; private set; }
		public string Birthday { get; private set; }
		public int Rate { get; private set; }
		public int UnlockConditionId{ get; private set; }
		public int UnlockConditionValue{ get; private set; }
		public string Serif{ get; private set; }

        //---------------------------------------------
        // functions
        //---------------------------------------------
        public MasterRoomCharaSerifRecord(string[] data)
        {   
			CharaId = int.Parse(data[0]);
			Index = int.Parse(data[1]);
			Time = int.Parse(data[2]);
			Month = int.Parse(data[3]);
			// Birthday is the only field besides Serif kept as text.
			Birthday = data[4];
			Rate = int.Parse(data[5]);
			UnlockConditionId = int.Parse(data[6]);
			UnlockConditionValue = int.Parse(data[7]);
			Serif = data[8].Replace("\\n" , "\n");
        }

    }
}
