using System;


namespace Allavo.Domain.Soccer
{
	/// <summary>
	/// マスターサッカーマンガテキストレコード.
	/// </summary>
	public class MasterSoccerMangaTextRecord
	{
		/// <summary>
		/// マスターサッカーマンガテキストレコードの作成.
		/// </summary>
		/// <param name="data">Data.</param>
		public MasterSoccerMangaTextRecord( string[] data )
		{
			// Expects ten columns. Message (6) and voice id (7) stay text, and the rest must be
			// integers.
			CharaId = Int32.Parse( data[0] );
			TargetCharaId = Int32.Parse( data[1] );
			CutNo = Int32.Parse( data[2] );
			MessageNo = Int32.Parse( data[3] );
			VariationNo = Int32.Parse( data[4] );
			MessageType = Int32.Parse( data[5] );
			Message = Convert.ToString(data[6]);
			VoiceId = Convert.ToString(data[7]);
			UnlockConditionId = Int32.Parse( data[8] );
			UnlockConditionValue = Int32.Parse( data[9] );
		}

		/// <summary>
		/// キャラクターID
		/// </summary>
		public int CharaId { get; private set; }

		/// <summary> 会話ターゲットキャラクターID </summary>
		public int TargetCharaId { get; private set; }

		/// <summary> コマ番号 </summary>
		public int CutNo { get; private set; }

		/// <summary> メッセージ番号 </summary>
		public int MessageNo { get; private set; }

		/// <summary> バリエーション番号 </summary>
		public int VariationNo { get; private set; }

		/// <summary> メッセージの種類 </summary>
		public int MessageType { get; private set; }

		/// <summary>
		///メッセージ </summary>
		string _message;
		/// <summary>
		/// Stored raw; each read turns literal "\n" pairs into newlines.
		/// </summary>
		public string Message { get {return _message.Replace("\\n","\n");} private set { _message = value; } }

		/// <summary> ボイス </summary>
		public string VoiceId { get; private set; }

		/// <summary> アンロックの条件</summary>
		public int UnlockConditionId { get; private set; }

		/// <summary> アンロック条件挿入値</summary>
		public int UnlockConditionValue { get; private set; }

	}
}
