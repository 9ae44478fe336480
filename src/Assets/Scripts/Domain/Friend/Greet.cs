using System.Collections.Generic;
using Amazing;
using Allavo.Infrastructure.WebAPI.Friend;

namespace Allavo.Domain.Friend {

	/// <summary>
	/// 挨拶クラス
	/// </summary>
	public class Greet {

		/// <summary> 挨拶を実行可能になる時刻 </summary>
		public static string RESET_TIME_INTERVAL = "03:59:59";

		/// <summary> レスポンス</summary>
		private GreetResponse _response;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Greet( GreetResponse response )
		{
			_response = response;
		}

		/// <summary>
		/// ユーザーID
		/// </summary>
		public int UserId {
			get { return _response.userId; }
		}

		/// <summary>
		/// フレンドユーザーID
		/// </summary>
		public int FriendUserId {
			get { return _response.friendUserId; }
		}

		/// <summary>
		/// 最終挨拶日時
		/// </summary>
		public long UpdatedAt {
			get { return _response.updatedAt; }
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="response">レスポンス</param>
		public void UpdateResponse( GreetResponse response )
		{
			_response = response;
		}

		/// <summary>
		/// 挨拶が今日実行済みかどうか
		/// </summary>
		/// <returns></returns>
		/// <note>
		/// ・最終挨拶日時の翌日以降の挨拶可能時刻が今日より小さい場合挨拶できる。
		/// </note>
		public bool IsGreetToday()
		{
			var now = TimeUtil.GetNowDateTime();
			var yesterday = now.AddDays( -1 );
			// The reset boundary is taken from a moment one day before now, so it is the daily
			// reset the current day is measured from; e.g. reset 03:59:59 and now 10:00 should
			// give today 03:59:59.
			var dateTimeOffset = TimeUtil.GetNextDailyDateTimeOffset( yesterday, RESET_TIME_INTERVAL );
			var updatedAt = TimeUtil.ToDateTimeOffset( UpdatedAt );
			// A greeting exactly at the boundary already counts as today's; one a second earlier
			// does not.
			if( dateTimeOffset <= updatedAt ){
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 挨拶リストクラス
	/// </summary>
	public class GreetList {

		/// <summary> 挨拶リスト</summary>
		private List<Greet> _greets = new List<Greet>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="responses">レスポンス</param>
		public GreetList( GreetResponse[] responses )
		{
			// A null array leaves the list empty rather than throwing.
			if( responses == null ){
				return;
			}
				
			for( int i = 0; i < responses.Length; i++ ){
				var greet = new Greet( responses[ i ] );
				_greets.Add( greet );
			}
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="response">レスポンス</param>
		public void UpdateResponse( GreetResponse response )
		{
			// Matched on the UserId and FriendUserId pair; only the first match is updated before
			// returning.
			for( int i = 0; i < _greets.Count; i++ ){
				var greet = _greets[ i ];
				if( greet.UserId == response.userId &&
				   greet.FriendUserId == response.friendUserId ){
					greet.UpdateResponse( response );
					return;
				}
			}
			// 挨拶リストに存在しないユーザーだったら、追加する。
			var newGreet = new Greet( response );
			_greets.Add( newGreet );
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="responses">複数レスポンス</param>
		public void UpdateResponse( GreetResponse[] responses )
		{
			// A null array is ignored; each element goes through the single update, so unknown
			// pairs are appended.
			if( responses == null ){
				return;
			}
			for( int i = 0; i < responses.Length; i++ ){
				UpdateResponse( responses[ i ] );
			}
		}

		/// <summary>
		/// フレンドユーザーIDで挨拶クラスを取得する
		/// </summary>
		/// <param name="friendUserId">フレンドユーザーID</param>
		/// <returns>見つからなかった場合は null を返す</returns>
		public Greet GetByFriendUserId( int friendUserId )
		{
			// Matches on FriendUserId alone, ignoring UserId, and the first hit wins; null means
			// no greet has been recorded for that friend.
			for( int i = 0; i < _greets.Count; i++ ){
				if( _greets[ i ].FriendUserId == friendUserId ){
					return _greets[ i ];
				}
			}
			return null;
		}
	}
}
