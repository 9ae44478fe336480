/*
 * Sorts practice messages from tab-separated text into one list per message type, reading rows
 * after the header until the first blank line. Rows whose type matches no MessageType value are
 * dropped. The Shoot, Dribble, Pass and Defense getters each draw one message at random from the
 * common list together with that type's list. GetSuccessMessage draws only from the success list.
 * Every drawn message has #NAME# replaced with the given character name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
    public class MasterPracticeMessage
    {
		private enum MessageType{
			Commmon = 0,
			Shoot = 1 ,
			Dribble = 2,
			Pass = 3,
			Defense = 4,
			Success = 999
		}
		private List<MasterPracticeMessageRecord> _commonRecords = new List<MasterPracticeMessageRecord>();
		private List<MasterPracticeMessageRecord> _shootRecords = new List<MasterPracticeMessageRecord>();
		private List<MasterPracticeMessageRecord> _dribbleRecords = new List<MasterPracticeMessageRecord>();
		private List<MasterPracticeMessageRecord> _passRecords = new List<MasterPracticeMessageRecord>();
		private List<MasterPracticeMessageRecord> _defenseRecords = new List<MasterPracticeMessageRecord>();
		private List<MasterPracticeMessageRecord> _successRecords = new List<MasterPracticeMessageRecord>();


        public MasterPracticeMessage(string text)
        {
            this.Parse(text);
        }

        protected void Parse(string text)
        {
			string[] lines = text.Split(new string[]{"\n"},System.StringSplitOptions.None);
			for(int index = 1 ;index < lines.Length ;index ++)
			{
				if(lines[index] == string.Empty)
				{
					// Rows after the first empty line are never read.
					break;
				}
				string[] data = lines[index].Split('\t');

				MasterPracticeMessageRecord record = new MasterPracticeMessageRecord(data);

				//messageType毎にRecord格納
				switch(record.MessageType){
					case (int)MessageType.Commmon:
							_commonRecords.Add(record);
					break;
					case (int)MessageType.Shoot:
							_shootRecords.Add(record);
					break;
					case (int)MessageType.Dribble:
							_dribbleRecords.Add(record);
					break;
					case (int)MessageType.Pass:
							_passRecords.Add(record);
					break;
					case (int)MessageType.Defense:
							_defenseRecords.Add(record);
					break;
					case (int)MessageType.Success:
							_successRecords.Add(record);
					break;
					default:
					break;
				}
            }
        }

		/// <summary>
		/// Draws one index over both lists as if they were joined, so every message is equally
		/// likely. With 3 common and 2 shoot messages, Range(0, 5) gives 0 to 4; 0 to 2 pick common
		/// entries, and 3 or 4 pick shoot entries 0 or 1.
		/// </summary>
		private string GetMessage(string charaName , List<MasterPracticeMessageRecord> records)
		{
			string msg = string.Empty;
			//乱数
			int count = _commonRecords.Count + records.Count;
			// The int overload of UnityEngine.Random.Range excludes the upper bound, which keeps
			// random a valid index whenever either list has entries.
			int random = UnityEngine.Random.Range(0,count);
			//配列のIndex算出
			if(random < _commonRecords.Count)
			{	
				msg = _commonRecords[random].Message;
			}
			else
			{
				random = random - _commonRecords.Count;
				msg = records[random].Message;
			}
			//キャラ名置き換え
			msg = msg.Replace("#NAME#" , charaName);
			return msg;
		}

		public string GetShootMessage(string charaName)
		{
			return GetMessage(charaName , _shootRecords);
		}

		public string GetDribbleMessage(string charaName)
		{
			return GetMessage(charaName , _dribbleRecords);
		}
		public string GetPassMessage(string charaName)
		{
			return GetMessage(charaName , _passRecords);
		}
		public string GetDefenseMessage(string charaName)
		{
			return GetMessage(charaName , _defenseRecords);
		}

        public string GetSuccessMessage(string charaName)
        {
            string msg = string.Empty;
            //乱数
            int count = _successRecords.Count;
            // Common messages are not mixed in here; an empty success list makes the index lookup
            // throw.
            int random = UnityEngine.Random.Range(0, count);

            msg = _successRecords[random].Message;
            //キャラ名置き換え
            msg = msg.Replace("#NAME#", charaName);
            return msg;
        }
    }
}
