/*
 * Holds one tip row: an integer ID from column 0 and a message from column 1 whose literal
 * backslash-n sequences become line breaks when read.
 */
using System;

namespace Allavo.Data.Master
{
	public class MasterTipsRecord
	{
		private String _message;
		
		public MasterTipsRecord(String[] data)
		{
			TipsId = Int32.Parse(data[0]);
			Message = data[1];
		}

		/// <summary>
		/// ヒントID
		/// </summary>
		public Int32 TipsId { get; private set; }

		/// <summary>
		/// メッセージ
		/// </summary>
		public String Message 
		{
			get
			{
				return _message.Replace( "\\n", "\n" );
			}
			private set
			{
				_message = value;
			}
		}
	}
}
