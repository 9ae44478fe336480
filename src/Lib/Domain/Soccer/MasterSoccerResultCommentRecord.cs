/*
 * Holds one result comment row from five tab-split fields; fields 0 to 3 go through int.Parse,
 * which throws on non-numeric text.
 */
namespace Allavo.Data.Master
{
	public class MasterSoccerResultCommentRecord
	{
		public MasterSoccerResultCommentRecord( string[] data )
		{
			StatusType = int.Parse( data[0] );
			Kind = int.Parse( data[1] );
			Index = int.Parse( data[2] );
			Face = int.Parse( data[3] );
			Message = data[4];
		}

		/// <summary>
		///ステータスの種類.
		/// </summary>
		public int StatusType
		{ 
			get ; 
			private set ; 
		}

		/// <summary>
		///種類.
		/// </summary>
		public int Kind
		{ 
			get ; 
			private set ; 
		}

		/// <summary>
		///個数.
		/// </summary>
		public int Index
		{ 
			get ; 
			private set ; 
		}

		/// <summary>
		///返し顔.
		/// </summary>
		public int Face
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
			// Each read turns literal backslash-n pairs into real newlines, while _message keeps
			// the raw text.
			get {return _message.Replace("\\n","\n");} 
			private set { _message = value; } 
		}
	}
}
