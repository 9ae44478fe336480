/*
 * Parses tab-separated manga text rows into records keyed by chara, target chara, cut, message and
 * variation numbers joined with underscores. While parsing, it also collects each distinct
 * MessageType in first-seen order and counts rows per chara, target, cut and message, so callers
 * can ask how many variations a message has and whether it has any. IsMessageUnLock uses the same
 * condition mapping as the load text: IDs 1, 2 and 3 go to the SoccerMangaCondition voice, story
 * and scenario checks, and anything else is unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Allavo.Domain.Soccer
{
	/// <summary>
	/// マスターサッカーマンガテキスト.
	/// </summary>
	public class MasterSoccerMangaText
	{
		/// <summary>
		/// マスターサッカーマンガテキストの作成.
		/// </summary>
		/// <param name="text">Text.</param>
		public MasterSoccerMangaText( string text )
		{
			Parse( text );
		}

		/// <summary>
		/// Example key: chara 5, target 7, cut 2, message 1, variation 0 gives "5_7_2_1_0"; a
		/// duplicate row makes Add throw.
		/// </summary>
		Dictionary<string/*chara_id : target_chara_id : cut_no : message_no : variation_no*/ , MasterSoccerMangaTextRecord> _records = new Dictionary<string/*chara_id : target_chara_id : cut_no : message_no : variation_no*/, MasterSoccerMangaTextRecord>();

		List<int> _messageTypeList = new List<int>();
		public List<int> MessageTypeList
		{
			get{ return _messageTypeList; }
		}

		/// <summary>
		/// Counts rows per key without the variation part; it counts rows, not the highest
		/// variation number, so variations 0 and 2 give 2.
		/// </summary>
		Dictionary<string/*chara_id : target_chara_id : cut_no : message_no*/ , int> _variationNumDic = new Dictionary<string/*chara_id : target_chara_id : cut_no : message_no*/, int>();

		/// <summary>
		/// テキストの分割.
		/// </summary>
		/// <param name="text">Text.</param>
		protected void Parse( string text )
		{
			// Parsing stops at the first empty line, and index 1 skips the header.
			var split = text.Split( new string[]{ "\n" }, System.StringSplitOptions.None );
			for( int i = 1; i < split.Length; i++ ) 
			{
				// 終端まで見たらブレイク
				if( split [i] == string.Empty ) {
					break;
				}

				var line = split[i].Split( new char[]{'\t'} );
				MasterSoccerMangaTextRecord rec = new MasterSoccerMangaTextRecord(line);

				string keyStr = string.Empty 
								+ rec.CharaId
								+ "_"
								+ rec.TargetCharaId
								+ "_"
								+ rec.CutNo
								+ "_"
								+ rec.MessageNo
								+ "_"
								+ rec.VariationNo;
				if( !_messageTypeList.Contains( rec.MessageType ) )
				{
					_messageTypeList.Add( rec.MessageType );
				}

				string diclKey = string.Empty 
					+ rec.CharaId
					+ "_"
					+ rec.TargetCharaId
					+ "_"
					+ rec.CutNo
					+ "_"
					+ rec.MessageNo;

				if( !_variationNumDic.ContainsKey( diclKey ) )
				{
					_variationNumDic.Add( diclKey , 1 );
				}else{
					_variationNumDic[ diclKey ]++;
				}

				_records.Add( keyStr , rec );
			}
		}

		/// <summary>
		/// レコードのサーチ.
		/// </summary>
		/// <param name="charaId">Chara identifier.</param>
		/// <param name="targetId">Target identifier.</param>
		/// <param name="cutNo">Cut no.</param>
		/// <param name="messageNo">Message no.</param>
		/// <param name="variationNo">Variation no.</param>
		public MasterSoccerMangaTextRecord Find( int charaId , int targetId , int cutNo , int messageNo , int variationNo )
		{
			string keyStr = string.Empty 
							+ charaId
							+ "_"
							+ targetId
							+ "_"
							+ cutNo
							+ "_"
							+ messageNo
							+ "_"
							+ variationNo;
			// Throws KeyNotFoundException for an unknown combination.
			return _records[keyStr];
		}

		/// <summary>
		/// バリエーションの数取得.
		/// </summary>
		/// <returns>The variation number.</returns>
		/// <param name="charaId">Chara identifier.</param>
		/// <param name="targetId">Target identifier.</param>
		/// <param name="cutNo">Cut no.</param>
		/// <param name="messageNo">Message no.</param>
		public int GetVariationNum( int charaId , int targetId , int cutNo , int messageNo  )
		{
			string diclKey = string.Empty 
				+ charaId
				+ "_"
				+ targetId
				+ "_"
				+ cutNo
				+ "_"
				+ messageNo;

			// Throws for a message with no rows; IsMessageNoData can be checked first.
			return _variationNumDic[ diclKey ];
		}

		public bool IsMessageNoData( int charaId , int targetId , int cutNo , int messageNo )
		{
			string diclKey = string.Empty 
				+ charaId
				+ "_"
				+ targetId
				+ "_"
				+ cutNo
				+ "_"
				+ messageNo;

			// True when at least one row exists for this chara, target, cut and message.
			return _variationNumDic.ContainsKey( diclKey );
		}

		public bool IsMessageUnLock( int charaId , int targetId , int cutNo , int messageNo , int variationNo )
		{
			
			string keyStr = string.Empty 
				+ charaId
				+ "_"
				+ targetId
				+ "_"
				+ cutNo
				+ "_"
				+ messageNo
				+ "_"
				+ variationNo;
			bool result = false;
			// Throws KeyNotFoundException if the five-part key is unknown.
			int cID = _records[keyStr].UnlockConditionId;
			int cVal = _records[keyStr].UnlockConditionValue;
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
