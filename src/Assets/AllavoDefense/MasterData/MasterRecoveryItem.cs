/*
 * Parses tab-separated recovery item text into a dictionary keyed by item_id, skipping the header
 * line. Find indexes that dictionary directly, and FindAll returns the same dictionary object, so
 * changes made through it are seen by later Find calls.
 */
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterRecoveryItem
	{
		private Dictionary<int, MasterRecoveryItemRecord> _records = new Dictionary<int, MasterRecoveryItemRecord>();

		public MasterRecoveryItem(string text)
		{
			this.Parse(text);
		}
		
		private void Parse(string text)
		{
			text = text.TrimEnd(new char[]{'\n'});
			
			string[] lines = text.Split(new string[]{"\n"},System.StringSplitOptions.None);
			for(int index = 1; index < lines.Length;index++)
			{
				string[] data = lines[index].Split('\t');
				
				MasterRecoveryItemRecord record = new MasterRecoveryItemRecord(data);
				
				// A repeated item_id makes Add throw ArgumentException.
				this._records.Add(record.item_id,record);
			}
		}
		
		public MasterRecoveryItemRecord Find(int itemId)
		{
			return this._records[itemId];
		}

		public Dictionary<int, MasterRecoveryItemRecord> FindAll()
		{
			return this._records;
		}
	}
}
