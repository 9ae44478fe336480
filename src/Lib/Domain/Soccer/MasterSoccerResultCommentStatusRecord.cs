/*
 * Holds one status comment row from four tab-split fields: the first three are parsed as integers
 * and the fourth is kept as text.
 */
namespace Allavo.Data.Master
{
	public class MasterSoccerResultCommentStatusRecord
	{
		public MasterSoccerResultCommentStatusRecord( string[] data )
        {
            StatusType = int.Parse(data[0]);
            IsWin = int.Parse(data[1]);
            Index = int.Parse(data[2]);
            Message = data[3];
        }

		/// <summary>
		/// ステータスの種類.
		/// </summary>
		public int StatusType
		{ 
			get ; 
			private set ; 
		}

		/// <summary>
		/// 試合は、1が勝ち、0が負け.
		/// </summary>
		public int IsWin
		{ 
			get ; 
			private set ; 
		}

		/// <summary>
		/// 個のナンバー.
		/// </summary>
		public int Index
		{ 
			get ; 
			private set ; 
		}

		private string _message;
		/// <summary>
		/// メッセージ.
		/// </summary>
		public string Message
		{ 
			// Converts literal backslash-n sequences to newlines on each read and leaves the
			// stored text unchanged.
			get {return _message.Replace("\\n","\n");} 
			private set { _message = value; } }
	}
}
