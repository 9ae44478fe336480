/*
 * Wraps each exchange-shop master record from a server response in a MasterExchange, which exposes
 * the record's fields as typed properties. It combines those fields with per-player state from
 * GlobalData to decide whether an item can be exchanged and to build display texts.
 * MasterExchangeList owns all wrappers and builds them once from a response array. Later updates
 * only replace the response inside wrappers whose ExchangeId already exists, so entries are never
 * added or removed. Lookups filter the list by object type or tab ID, and tab extraction yields
 * the distinct tab IDs in ascending order.
 */
using System.Collections.Generic;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Infrastructure.WebAPI.Exchange;

namespace Allavo.Domain.Exchange {

	/// <summary>
	/// 交換所マスタデータ
	/// </summary>
	public class MasterExchange {

		/// <summary> 交換リセット時刻 </summary>
		public static string RESET_TIME_INTERVAL = "03:59:59";

		/// <summary> 終了時刻がない場合に設定される日時 </summary>
		public static string NO_LIMIT_END_TIME = "2030-12-31 23:59:59";

		/// <summary> レスポンス </summary>
		private MasterExchangeResponse _response;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MasterExchange( MasterExchangeResponse response )
		{
			// Every getter reads straight from this response, so a later UpdateResponse changes
			// all properties at once.
			_response = response;
		}

		/// <summary>
		/// GUID
		/// </summary>
		public int ExchangeId {
			get { return _response.exchangeId; }
		}

		/// <summary>
		/// タブID
		/// </summary>
		public int TabId {
			get { return _response.tabId; }
		}

		/// <summary>
		/// オブジェクト種別
		/// </summary>
		public int ObjectType {
			get { return _response.objectType; }
		}

		/// <summary>
		/// オブジェクトID
		/// </summary>
		public int ObjectId {
			get { return _response.objectId; }
		}

		/// <summary>
		/// オブジェクト枚数
		/// </summary>
		public int ObjectNum {
			get { return _response.objectNum; }
		}

		/// <summary>
		/// 交換に必要なポイント
		/// </summary>
		public int ExchangePoint {
			get { return _response.exchangePoint; }
		}

		/// <summary>
		/// 交換可能回数
		/// </summary>
		public int ExchangeMaxNum {
			get { return _response.exchangeMaxNum; }
		}

		/// <summary>
		/// リセットタイプ
		/// </summary>
		public ExchangeResetType ResetType {
			// The raw int is cast with no range check, so an unknown value still passes here and
			// lands in the default branch of GetExchangeResetTypeText.
			get { return ( ExchangeResetType )_response.resetType; }
		}

		/// <summary>
		/// 交換条件種別
		/// </summary>
		public ExchangeConditionType ExchangeConditionType {
			get { return ( ExchangeConditionType )_response.exchangeConditionType; }
		}

		/// <summary>
		/// 交換条件引数
		/// </summary>
		public string ExchangeConditionArg {
			get { return _response.exchangeConditionArg; }
		}

		/// <summary>
		/// 開始日時
		/// </summary>
		public long StartTime {
			get { return _response.startTime; }
		}

		/// <summary>
		/// 終了日時
		/// </summary>
		public long EndTime {
			get { return _response.endTime; }
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="response">レスポンス</param>
		public void UpdateResponse( MasterExchangeResponse response )
		{
			_response = response;
		}

		/// <summary>
		/// 交換可能かどうか
		/// </summary>
		/// <returns></returns>
		public bool CanExchange()
		{
			var globalData = GlobalData.Instance;

			// An ExchangeMaxNum of 0 means no count limit, so the count check is skipped and only
			// points decide.
			if( ExchangeMaxNum != 0 ){
				var remainExchangeNum = 0;
				// A null record means the player has not exchanged this item yet, so the full
				// maximum remains; with a maximum of 5 and Num 2, 3 remain.
				var exchangeNum = globalData.ExchangeNumList.GetExchangeNum( ExchangeId );
				if( exchangeNum == null ){
					remainExchangeNum = ExchangeMaxNum;
				}else{
					remainExchangeNum = ExchangeMaxNum - exchangeNum.Num;
				}
				if( remainExchangeNum == 0 ){
					return false;
				}
			}

			// The point check runs only after the count check passes, and both must pass for a
			// true result.
			if( !globalData.ExchangePoint.HasPoint( ExchangePoint ) ){
				return false;
			}
			return true;
		}

		/// <summary>
		/// 交換条件を満たすかどうか
		/// </summary>
		/// <returns></returns>
		public bool CheckExchangeCondition()
		{
			// None returns true before the switch, and condition types with no case also fall
			// through to true.
			if( ExchangeConditionType == ExchangeConditionType.None ){
				return true;
			}
			switch( ExchangeConditionType ){
			case ExchangeConditionType.CostumeDuplicateCount:
				// The argument must read "costumeId,count", e.g. "101,3" for costume 101 held at
				// least 3 times. int.Parse throws on a non-numeric part, and a missing comma
				// throws an index error.
				var strs = ExchangeConditionArg.Split( ',' );
				var costumeId = int.Parse( strs[ 0 ] );
				var count = int.Parse( strs[ 1 ] );
				var masterCostume = MasterDataManager.Instance.MasterCostume.Find( costumeId );
				// A costume the player does not own fails the condition.
				var costume = GlobalData.Instance.CostumeList.GetCostume( costumeId );
				if( costume == null ){
					return false;
				}
				// One is added before comparing with count. With count 3, DuplicateCount 2 gives 3
				// and passes, while DuplicateCount 1 gives 2 and fails.
				var duplicateCount = ( costume.DuplicateCount + 1 );
				if( duplicateCount < count ){
					return false;
				}
				break;
			}
			return true;
		}

		/// <summary>
		/// 残りの交換回数テキストを取得する
		/// </summary>
		/// <returns>残りの交換回数テキスト</returns>
		public string GetRemainExchangeNumText()
		{
			// Uses the same zero-means-unlimited rule as CanExchange and returns a label instead
			// of a count.
			if( ExchangeMaxNum == 0 ){
				return "回数制限なし";
			}
			var globalData = GlobalData.Instance;
			var exchangeNum = globalData.ExchangeNumList.GetExchangeNum( ExchangeId );
			// With a maximum of 5 and Num 2 this yields "残 3/5".
			var remain = exchangeNum == null ? ExchangeMaxNum : ExchangeMaxNum - exchangeNum.Num;
			var str = string.Format( "残 {0}/{1}", remain, ExchangeMaxNum );
			return str;
		}

		/// <summary>
		/// 交換リセットテキストを取得する
		/// </summary>
		/// <returns>交換リセットテキスト</returns>
		public string GetExchangeResetTypeText()
		{
			// Each branch passes the current time and the shared RESET_TIME_INTERVAL clock time to
			// the TimeUtil helper for its reset type, then formats the result in the same date
			// pattern.
			var now = TimeUtil.GetNowDateTime();
			switch( ResetType ){
			case ExchangeResetType.Daily:
				var dateTimeOffsetDaily = TimeUtil.GetNextDailyDateTimeOffset( now, RESET_TIME_INTERVAL );
				var timeTextDaily = dateTimeOffsetDaily.ToString( "yyyy/MM/dd HH:mm:ss" );
				return timeTextDaily + "にリセット";
			case ExchangeResetType.Weekly:
				var dateTimeOffsetWeekly = TimeUtil.GetNextWeeklyDateTimeOffset( now, RESET_TIME_INTERVAL );
				var timeTextWeekly = dateTimeOffsetWeekly.ToString( "yyyy/MM/dd HH:mm:ss" );
				return timeTextWeekly + "にリセット";
			case ExchangeResetType.Monthly:
				var dateTimeOffsetMonthly = TimeUtil.GetNextMonthlyDateTimeOffset( now, RESET_TIME_INTERVAL );
				var timeTextMonthly = dateTimeOffsetMonthly.ToString( "yyyy/MM/dd HH:mm:ss" );
				return timeTextMonthly + "にリセット";
			// Any other reset type value yields an empty string, so no reset text is shown.
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// 終了時刻テキストを取得する
		/// </summary>
		public string GetEndTimeText()
		{
			// The NO_LIMIT_END_TIME sentinel is converted with the same TimeUtil conversion. An
			// exact match shows the no-end label instead of a date.
			if( EndTime == TimeUtil.ToUnixTime( NO_LIMIT_END_TIME ) ){
				return "なし";
			}else{
				var endTime = TimeUtil.ToDateTimeOffset( EndTime );
				return endTime.ToString( "yyyy/MM/dd HH:mm:ss" );
			}
		}

		/// <summary>
		/// 交換条件のテキスト取得
		/// </summary>
		/// <returns>交換条件テキスト</returns>
		public string GetExchangeConditionText()
		{
			if( ExchangeConditionType == ExchangeConditionType.None ){
				return string.Empty;
			}
			// Stays empty for condition types that have no case below.
			var str = string.Empty;
			switch( ExchangeConditionType ){
			case ExchangeConditionType.CostumeDuplicateCount:
				var strs = ExchangeConditionArg.Split( ',' );
				var costumeId = int.Parse( strs[ 0 ] );
				var count = int.Parse( strs[ 1 ] );
				// Unlike CheckExchangeCondition, this does not look at the player's costumes. It
				// needs only the costume master for the name and uses the same "costumeId,count"
				// argument format.
				var masterCostume = MasterDataManager.Instance.MasterCostume.Find( costumeId );
				str = string.Format( "{0}を{1}着以上所持", masterCostume.name, count );
				break;
			}
			return str;
		}
	}

	/// <summary>
	/// 交換所マスタデータリスト
	/// </summary>
	public class MasterExchangeList {

		/// <summary> 交換マスタリスト </summary>
		private List<MasterExchange> _masterExchanges = new List<MasterExchange>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MasterExchangeList( MasterExchangeResponse[] responses )
		{
			// A null array leaves the list empty instead of throwing.
			if( responses == null ){
				return;
			}
			for( int i = 0; i < responses.Length; i++ ){
				var masterExchange = new MasterExchange( responses[ i ] );
				_masterExchanges.Add( masterExchange );
			}
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="responses">レスポンス</param>
		public void UpdateMasterExchangeList( MasterExchangeResponse[] responses )
		{
			if( responses == null ){
				return;
			}
			// Each response is compared with every entry by ExchangeId. Responses with an unknown
			// ID are dropped, so new items appear only when a new list is built.
			for( int i = 0; i < responses.Length; i++ ){
				var response = responses[ i ];
				for( int j = 0; j < _masterExchanges.Count; j++ ){
					if( _masterExchanges[ j ].ExchangeId == response.exchangeId ){
						_masterExchanges[ j ].UpdateResponse( response );
					}
				}
			}
		}

		/// <summary>
		/// オブジェクト種別でマスタ交換所アイテムリスト取得する
		/// </summary>
		/// <param name="objectType">オブジェクト種別</param>
		/// <returns>マスタ交換所アイテムリスト</returns>
		public List<MasterExchange> GetMasterExchangesByObjectType( int objectType )
		{
			// Returns a fresh list on each call, in the original response order, and an empty list
			// when nothing matches.
			var list = new List<MasterExchange>();
			for( int i = 0; i < _masterExchanges.Count; i++ ){
				if( _masterExchanges[ i ].ObjectType == objectType ){
					list.Add( _masterExchanges[ i ] );
				}
			}
			return list;
		}

		/// <summary>
		/// 交換ﾀﾌﾞIDでマスタ交換所アイテムリスト取得する
		/// </summary>
		/// <param name="tabId">交換ﾀﾌﾞID</param>
		/// <returns>マスタ交換所アイテムリスト</returns>
		public List<MasterExchange> GetMasterExchangesByTabId( int tabId )
		{
			var list = new List<MasterExchange>();
			for( int i = 0; i < _masterExchanges.Count; i++ ){
				if( _masterExchanges[ i ].TabId == tabId ){
					list.Add( _masterExchanges[ i ] );
				}
			}
			return list;
		}

		/// <summary>
		/// 交換ﾀﾌﾞIDリストを抽出する
		/// </summary>
		/// <returns>交換ﾀﾌﾞIDリスト</returns>
		public List<int> ExtractExchangeTabIdList()
		{
			var list = new List<int>();

			for( int i = 0; i < _masterExchanges.Count; i++ ){
				var tabId = _masterExchanges[ i ].TabId;
				// Contains keeps each tab ID once, and Sort then orders the IDs ascending whatever
				// the response order was.
				if( !list.Contains( tabId ) ){
					list.Add( tabId );
				}
			}
			list.Sort();
			return list;
		}
	}
}
