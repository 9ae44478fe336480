/*
 * Holds one tutorial message row: progress and message index come from columns 0 and 1, and the
 * column 2 text has its literal backslash-n sequences turned into line breaks on every read.
 */
using System;

namespace Allavo.Data.Master
{
	public class MasterTutorialMessageRecord
	{
		private String _message;

		public MasterTutorialMessageRecord(String[] data)
		{
			tutorial_progress = Int32.Parse(data[0]);
			message_index = Int32.Parse(data[1]);
			message = data[2];
		}

		/// <summary>
		/// チュートリアル進捗
		/// </summary>
		public Int32 tutorial_progress { get; private set; }
		
		/// <summary>
		/// メッセージインデックス
		/// </summary>
		public Int32 message_index { get; private set; }
		
		/// <summary>
		/// メッセージ
		/// </summary>
		public String message 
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
