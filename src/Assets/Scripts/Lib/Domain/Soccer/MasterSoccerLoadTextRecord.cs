using System;


namespace Allavo.Domain.Soccer
{
	/// <summary>
	/// マスターサッカーの進行状況を記録
	/// </summary>
	public class MasterSoccerLoadTextRecord
	{
		/// <summary>
		/// マスターサッカーの進行状況記録の作成.
		/// </summary>
		/// <param name="data">Data.</param>
		public MasterSoccerLoadTextRecord( string[] data )
		{
			// Expects eight tab-separated columns, where indices 0 to 2, 4, 6 and 7 must be
			// integers. A non-zero RundomChoice makes the record a random candidate.
			CharaId = Int32.Parse( data[0] );
			MessageIndex = Int32.Parse( data[1] );
			MessageType = Int32.Parse( data[2] );
			Message = Convert.ToString(data[3]);
			RundomChoice = Int32.Parse( data[4] );
			Connection = Convert.ToString(data[5]);
			UnlockConditionId = Int32.Parse( data[6] );
			UnlockConditionValue = Int32.Parse( data[7] );
		}

		/// <summary>
		/// キャラクターID
		/// </summary>
		public int CharaId { get; private set; }

		/// <summary> メッセージインデックス </summary>
		public int MessageIndex { get; private set; }

		/// <summary> メッセージの種類 </summary>
		public int MessageType { get; private set; }

		/// <summary>
		///メッセージ </summary>
		string _message;
		/// <summary>
		/// Stored raw; each read turns literal "\n" pairs into newlines.
		/// </summary>
		public string Message { get {return _message.Replace("\\n","\n");} private set { _message = value; } }

		/// <summary> ランダムチョイス</summary>
		public int RundomChoice { get; private set; }

		/// <summary> 接続</summary>
		public string Connection { get; private set; }

		/// <summary> アンロックの条件</summary>
		public int UnlockConditionId { get; private set; }

		/// <summary> アンロック条件挿入値</summary>
		public int UnlockConditionValue { get; private set; }

	}
}
