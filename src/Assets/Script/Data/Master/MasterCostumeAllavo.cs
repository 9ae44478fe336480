/*
 * Parses allavo rate rows into a list kept in file order. Find returns the first row whose
 * inclusive start and end range contains the given value.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Data.Master
{
	public class MasterCostumeAllavoRate
	{
		private List<MasterCostumeAllavoRateRecord> _records = new List<MasterCostumeAllavoRateRecord>();
		
		public MasterCostumeAllavoRate(string text)
		{
			this.Parse(text);
		}
		
		private void Parse(string text)
		{

			// Hack: 後ろに改行が二つある
			text = text.TrimEnd('\n');
			
			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			// Trailing newlines were trimmed above, so each remaining line after the header must
			// be a complete three-column row.
			for(int i = 1; i < lineList.Length; i++){
				
				string[] data = lineList[i].Split('\t');
				
				MasterCostumeAllavoRateRecord record = new MasterCostumeAllavoRateRecord(data);
				
				this._records.Add(record);
			}
		}

		public MasterCostumeAllavoRateRecord Find(int allavo)
		{
			foreach (MasterCostumeAllavoRateRecord record in this._records)
            {
				// Both bounds are inclusive. With rows 0-9 and 10-19, the value 10 matches the
				// second row. If ranges overlap, the earlier row wins, and null is returned when
				// no range matches.
				if(record.start_allavo <= allavo && record.end_allavo >= allavo){
					return record;
				}
			}
			return null;
		}

		public List<MasterCostumeAllavoRateRecord> FindAll()
		{
			return this._records;
		}
	}
}
