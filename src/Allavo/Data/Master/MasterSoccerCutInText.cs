/*
 * Holds one cut-in text row built from five tab-split fields; Int32.Parse on fields 0, 1, 3 and 4
 * throws on a non-numeric cell.
 */
using System;

namespace Allavo.Data.Master
{
	public class MasterSoccerCutInTextRecord
	{
		public MasterSoccerCutInTextRecord( string[] data )
		{
			CostumeId = Int32.Parse( data[0] );
			MessageIndex = Int32.Parse( data[1] );
			Message = data[2];
			Face = Int32.Parse( data[3] );
			Rate = Int32.Parse( data[4] );
		}

		///<summary>costume_id</summary>
		public int CostumeId { get; private set; }

		///<summary>message_index</summary>
		public int MessageIndex { get; private set; }


		/// <summary>
		/// Stored raw; the Message getter turns each literal backslash-n pair into a real newline
		/// on every read.
		/// </summary>
		string _message;
		///<summary>message</summary>
		public string Message { get {return _message.Replace("\\n","\n");} private set { _message = value; } }

		///<summary>face</summary>
		public int Face { get; private set; }

		///<summary>rate</summary>
		public int Rate { get; private set; }
	}
}
