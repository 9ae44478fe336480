/*
 * Parses emblem rows into a dictionary keyed by emblem_id. Find looks up a single emblem, and
 * FindAll returns all emblems in a new list.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterEmblem
	{
		private Dictionary<int, MasterEmblemRecord> _records = new Dictionary<int, MasterEmblemRecord>();
		
		public MasterEmblem(string text)
		{
			this.Parse(text);
		}
		
		private void Parse(string text)
		{
			// Hack: 後ろに改行が二つある
			text = text.TrimEnd('\n');
			
			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			// Trailing newlines were trimmed, so every line after the header must be a full
			// eight-column row. A repeated emblem_id throws on Add.
			for(int i = 1; i < lineList.Length; i++)
			{
				string[] data = lineList[i].Split('\t');
				
				MasterEmblemRecord record = new MasterEmblemRecord(data);
				
				this._records.Add(record.emblem_id, record);
			}
		}
		
		public MasterEmblemRecord Find(int emblemId)
		{
			// Throws KeyNotFoundException for an unknown emblemId.
			return this._records[emblemId];
		}

		public List<MasterEmblemRecord> FindAll()
		{
			// Copies the values into a new list, so callers can reorder or change that list
			// without touching the table. The order follows dictionary enumeration.
			return new List<MasterEmblemRecord>(_records.Values);
		}
	}
	
}
