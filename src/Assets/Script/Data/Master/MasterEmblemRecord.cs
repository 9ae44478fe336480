/*
 * Holds one emblem row of eight columns. Only the ID, rarity and condition ID are parsed as
 * integers; the condition value and the start and end times stay raw strings.
 */
using System;

namespace Allavo.Data.Master
{
	public class MasterEmblemRecord
	{
		public MasterEmblemRecord(string[] data)
		{
			// A running index reads the columns in order, so inserting a field here shifts every
			// later column by one.
			int i = 0;
			this.emblem_id = int.Parse(data[i++]);
			this.name = data[i++];
			this.description = data[i++];
			this.rarity = int.Parse(data[i++]);
			this.emblem_condition_id = int.Parse(data[i++]);
			this.emblem_condition_value = data[i++];
			this.start_time = data[i++];
			this.end_time = data[i++];
		}
		
		public int emblem_id
        {
			get; private set;
		}
		
		public string name
        {
			get; private set;
		}
		
		string _description;
		public string description
        {
			// Literal backslash-n pairs become real newlines on each read.
			get{ return this._description.Replace("\\n", "\n"); }
			private set{ this._description = value; }
		}
		
		public int rarity
        {
			get; private set;
		}
		
		public int emblem_condition_id
        {
			get; private set;
		}
		
		public string emblem_condition_value
        {
			get; private set;
		}
		
		public string start_time
        {
			get; private set;
		}
		
		public string end_time
        {
			get; private set;
		}
	}
}
