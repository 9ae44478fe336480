/*
 * Parses tab-separated scenario text into a dictionary keyed by scenario_id, with the header
 * skipped and trailing newlines trimmed. Find returns null instead of throwing when the id is
 * absent.
 */
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterScenario
	{
		private Dictionary<int,MasterScenarioRecord> _records = new Dictionary<int, MasterScenarioRecord>();
		
		public MasterScenario(string text)
		{
			this.Parse(text);
		}
		
		private void Parse(string text)
		{
			// Trimming trailing newlines keeps an empty last line from reaching the record
			// constructor.
			text = text.TrimEnd(new char[]{'\n'});
			
			string[] lines = text.Split(new string[]{"\n"},System.StringSplitOptions.None);
			for(int index = 1; index < lines.Length;index++)
			{
				string[] data = lines[index].Split('\t');
				
				MasterScenarioRecord record = new MasterScenarioRecord(data);
				
				this._records.Add(record.scenario_id,record);
			}
		}
		
		public MasterScenarioRecord Find(int scenarioId)
		{
            if (!_records.ContainsKey(scenarioId))
            {
                return null;
            }
			return this._records[scenarioId];
		}
	}
}
