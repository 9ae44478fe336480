/*
 * Parses tab-separated text rows into two tables keyed by "charaId_messageIndex": rows with
 * RundomChoice 0 go to the specified table, and the rest go to the random table plus a
 * per-character key list. ChoiceRandom draws distinct unlocked random messages for a character. As
 * a side effect it stores a linked specified record in _conectionRecord, which FindConection reads
 * and resetConectionRecord clears. Unlock checks map UnlockConditionId 1, 2 and 3 to the
 * SoccerMangaCondition voice, story and scenario checks; any other ID counts as unlocked.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Domain.Soccer
{
	/// <summary>
	/// マスターサッカー読み込みテキスト.
	/// </summary>
	public class MasterSoccerLoadText
	{
		/// <summary>
		/// マスターサッカー読み込みテキストの作成.
		/// </summary>
		/// <param name="text">Text.</param>
		public MasterSoccerLoadText( string text )
		{
			Parse( text );

		}

		// 接続調査用レコード


		MasterSoccerLoadTextRecord _conectionRecord = null;
		/// <summary>
		/// Null until ChoiceRandom meets an unlocked link; after that it keeps the last one found
		/// until resetConectionRecord runs.
		/// </summary>
		public MasterSoccerLoadTextRecord ConectionRecord
		{
			get{ return _conectionRecord; }
		}

		public bool IsConectionRecord
		{
			get{ return _conectionRecord == null ? false:true; }
		}

	
		/// <summary>
		/// Keys look like "12_3" for chara 12, message index 3; a key repeated within one table
		/// makes Add throw during Parse.
		/// </summary>
		Dictionary<string/*chara_id : message_index*/ , MasterSoccerLoadTextRecord> _randomRecords = new Dictionary<string/*chara_id : message_index*/, MasterSoccerLoadTextRecord>();
		Dictionary<string/*chara_id : message_index*/ , MasterSoccerLoadTextRecord> _specifyRecords = new Dictionary<string/*chara_id : message_index*/, MasterSoccerLoadTextRecord>();

		/// <summary>
		/// Per character, the random-table keys in file order; ChoiceRandom picks entries by their
		/// position in this list.
		/// </summary>
		Dictionary<int/*chara.id*/,MessageData> _charaRandomMessageData = new Dictionary<int, MessageData>();

		protected class MessageData
		{
			public List<string>keyList = new List<string>();
			public MessageData( string key ){
				Add(key);
			}
			public int Count{
				get{ return keyList.Count; }
			}

			public void Add( string key ){
				keyList.Add( key );
			}

			public string GetKeyOfIndex( int index )
			{
				return keyList[index];
			}
		}

		/// <summary>
		/// テキストの分割.
		/// </summary>
		/// <param name="text">Text.</param>
		protected void Parse( string text )
		{
			// There is no trailing trim here; the loop instead stops at the first empty line, so
			// rows after a blank line are ignored, and index 1 skips the header.
			var split = text.Split( new string[]{ "\n" }, System.StringSplitOptions.None );
			for( int i = 1; i < split.Length; i++ ) 
			{
				// 終端まで見たらブレイク
				if( split [i] == string.Empty ) {
					break;
				}

				var line = split[i].Split( new char[]{'\t'} );
				MasterSoccerLoadTextRecord rec = new MasterSoccerLoadTextRecord(line);

				string keyStr = string.Empty 
								+ rec.CharaId
								+ "_" 
								+ rec.MessageIndex;


				if( rec.RundomChoice == 0 ){
					_specifyRecords.Add( keyStr , rec );					
				}else{
					if( !_charaRandomMessageData.ContainsKey( rec.CharaId )  )
					{
						MessageData mData = new MessageData( keyStr );
						_charaRandomMessageData.Add( rec.CharaId , mData );
					}else{
						_charaRandomMessageData[rec.CharaId].Add( keyStr );
					}
					_randomRecords.Add( keyStr , rec );					
				}
			}
		}

		/// <summary>
		/// レコードのサーチ.
		/// </summary>
		/// <param name="charaId">Chara identifier.</param>
		/// <param name="index">Index.</param>
		public MasterSoccerLoadTextRecord Find( int charaId , int index )
		{
			MasterSoccerLoadTextRecord rec = null;
			string keyStr = string.Empty 
							+ charaId
							+ "_" 
							+ index;

			// The random table is checked first, so a key present in both tables returns the
			// random record; the result is null when neither table has the key.
			if( _randomRecords.ContainsKey( keyStr ) ){
				rec = _randomRecords[keyStr];			
			}else if( _specifyRecords.ContainsKey( keyStr ) ){
				rec = _specifyRecords[keyStr];		
			}
			return rec;
		}

		public MasterSoccerLoadTextRecord FindConection( int charaId )
		{
			MasterSoccerLoadTextRecord rec = null;
			// 接続台詞が読まれていたのであればすでに接続台詞があるのでそちらが検索したキャラIDのものかを比較する.
			if( ConectionRecord!= null && ConectionRecord.CharaId == charaId  ){
				rec = ConectionRecord;
			}
			return rec;
		}

		public void resetConectionRecord()
		{
			_conectionRecord = null;
		}



		/// <summary>
		/// These scratch lists are reused across calls: _choiceList is cleared before returning,
		/// and ToArray hands back a separate copy of the results.
		/// </summary>
		List<int/*ランダムチョイス*/> _choiceList = new List<int>();
		List<MasterSoccerLoadTextRecord>_choiceResultArray = new List<MasterSoccerLoadTextRecord>();
		public MasterSoccerLoadTextRecord[] ChoiceRandom( int charaId , int choiceNum )
		{
			// An unknown character yields an empty array instead of throwing.
			if( !_charaRandomMessageData.ContainsKey( charaId ) ){
				return new MasterSoccerLoadTextRecord[0];
			}
			int length = _charaRandomMessageData[charaId].Count;

			// Collects positions of unlocked keys only, so locked messages are never drawn.
			for( int i = 0 ; i < length ; i++ )
			{
				string keyStr = _charaRandomMessageData[charaId].GetKeyOfIndex( i );
				bool isUnLock = IsRandomMessageUnLock( keyStr );
				// 解除の判定もする
				if(isUnLock){
					_choiceList.Add( i );
				}
			}

			length = _choiceList.Count;
			_choiceResultArray.Clear();

			// Each pick removes its position from _choiceList, so picks never repeat; for example,
			// 3 unlocked keys with choiceNum 5 give 3 results.
			for( int i = 0 ; i < choiceNum && length > 0; i++ ) // 配列の作成
			{
				int r = UnityEngine.Random.Range( 0 , length );
				int index = _choiceList[r];	// 選択位置を保存する

				string key = _charaRandomMessageData[charaId].GetKeyOfIndex( index ); // データ任せ作りのため処理がわかりにくくなっている
				_choiceResultArray.Add( _randomRecords[key] );	// 所得

				// 接続台詞に接続先が記録されている場合、選択した配列に対して接続先のレコードを入れる


				if( _randomRecords[key].Connection != string.Empty ){

					// Connection is read as pipe-separated "charaId,index" pairs; each unlocked
					// link overwrites _conectionRecord, so the last unlocked link across all picks
					// wins, and an earlier value stays when none unlocks.
					var connectionDatas = _randomRecords[key].Connection.Split( new string[]{ "|" }, System.StringSplitOptions.RemoveEmptyEntries );
					int csize = connectionDatas.Length;

					for( int cd = 0; cd < csize ; cd++ ){
						var connection = connectionDatas[cd].Split( new char[]{','} );

						int cCharaId = int.Parse( connection[0] );
						int cIndex = int.Parse( connection[1] );

						// This indexes the specified table directly, so a link naming a missing
						// key throws here.
						bool isUnLock = IsSpecifyMessageUnLock( cCharaId , cIndex );
						// 解除の判定もする
						if(isUnLock){
							string cKey = cCharaId + "_"+cIndex;
							this._conectionRecord = _specifyRecords[cKey];
						}
					}
				}
				_choiceList.RemoveAt( r );
				length--;

				if( length <= 0 )
				{
					break;// 終端までみたので終了
				}
			}

			_choiceList.Clear();

			return _choiceResultArray.ToArray();

		}

		public bool IsRandomMessageUnLock( int charaId , int messageIndex ){
			return IsMessageUnLock( charaId , messageIndex , _randomRecords );
		}
		public bool IsRandomMessageUnLock( string key ){
			return IsMessageUnLock( key , _randomRecords );
		}

		public bool IsSpecifyMessageUnLock( int charaId , int messageIndex ){
			bool isIsMessageUnLock = IsMessageUnLock( charaId , messageIndex , _specifyRecords );
			return isIsMessageUnLock;
		}

		public bool IsSpecifyMessageUnLock( string key ){
			return IsMessageUnLock( key , _specifyRecords );
		}

		public bool IsMessageUnLock( int charaId , int messageIndex , Dictionary<string,MasterSoccerLoadTextRecord> records )
		{
			string keyStr = string.Empty 
				+ charaId
				+ "_" 
				+ messageIndex;
			return IsMessageUnLock( keyStr , records );
		}
		/// <summary>
		/// Throws KeyNotFoundException when the key is not in the given table.
		/// </summary>
		public bool IsMessageUnLock( string key , Dictionary<string,MasterSoccerLoadTextRecord> records )
		{
			bool result = false;
			int cID = records[key].UnlockConditionId;
			int cVal = records[key].UnlockConditionValue;
			// UnlockConditionValue is passed to the chosen check; IDs other than 1 to 3, including
			// 0, unlock without any check.
			switch( cID )
			{
				// ボイス
				case 1:
					result = SoccerMangaCondition.CheckVoice( cVal );
					break;
				// 恋愛物語
				case 2:
					result = SoccerMangaCondition.CheckStory( cVal );
					break;
				// サッカー物語
				case 3:
					result = SoccerMangaCondition.CheckScenario( cVal );
					break;
				default:
					result = true;
					break;
			}
			return result;
		}
	}
}
