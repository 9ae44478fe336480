using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Friend;
using Allavo.Domain.Core;

namespace Allavo.Domain.Friend {

	/// <summary>
	/// フレンドクラス
	/// </summary>
	public class Friend {

		/// <summary> レスポンス </summary>
		private FriendResponse _response;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public Friend( FriendResponse response )
		{
			_response = response;
		}

		/// <summary>
		/// ユーザーID
		/// </summary>
		public int UserId {
			get {	return _response.userId; }
		}

		/// <summary>
		/// フレンドユーザーID
		/// </summary>
		public int FriendUserId {
			get { return _response.friendUserId; }
		}

		/// <summary>
		/// フレンド状態
		/// </summary>
		public FriendState State {
			// The raw int is cast unchecked; a value outside FriendState matches none of the Is*
			// properties.
			get { return ( FriendState )_response.state; }
		}

		/// <summary>
		///  新着かどうか
		/// </summary>
		public bool NewFlag {
			// Only exactly 1 counts as new; 0 or any other value is false.
			get { return _response.newFlag == 1 ? true : false; }
		}

		/// <summary>
		/// フレンド状態が Friend かどうか
		/// </summary>
		public bool IsFriend {
			get { return State == FriendState.Friend; }
		}

		/// <summary>
		/// フレンド状態が RequestTo かどうか
		/// </summary>
		public bool IsRequestTo {
			get { return State == FriendState.RequestTo; }
		}

		/// <summary>
		/// フレンド状態が RequestFrom かどうか
		/// </summary>
		public bool IsRequestFrom {
			get { return State == FriendState.RequestFrom; }
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="response">レスポンス</param>
		public void UpdateResponse( FriendResponse response )
		{
			_response = response;
		}
	}

	/// <summary>
	/// フレンドリストクラス
	/// </summary>
	public class FriendList {

		/// <summary> フレンドリスト </summary>
		private List<Friend> _friends = new List<Friend>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="response">レスポンス</param>
		public FriendList( FriendResponse response )
		{
			// A null response leaves the list empty; otherwise the list holds exactly one entry.
			if( response == null ){
				return;
			}

			var friend = new Friend( response );
			_friends.Add( friend );
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="responses">レスポンス</param>
		public FriendList( FriendResponse[] responses )
		{
			// A null array leaves the list empty rather than throwing.
			if( responses == null ){
				return;
			}

			for( int i = 0; i < responses.Length; i++ ){
				var friend = new Friend( responses[ i ] );
				_friends.Add( friend );
			}
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="responses">レスポンス</param>
		public void UpdateResponse( FriendResponse[] responses )
		{
			if( responses == null ){
				return;
			}
			for( int i = 0; i < responses.Length; i++ ){
				var response = responses[ i ];
				for( int j = 0; j < _friends.Count; j++ ){
					// Entries are matched on the UserId and FriendUserId pair; responses for pairs
					// not already present are not added.
					if( _friends[ j ].UserId == response.userId &&
						_friends[ j ].FriendUserId == response.friendUserId ){
						_friends[ j ].UpdateResponse( response );
					}
				}
			}
		}

		/// <summary>
		/// フレンド状態からフレンドユーザーIDのリストを抽出する
		/// </summary>
		/// <param name="friendState">フレンド状態</param>
		/// <returns>フレンドユーザーIDのリスト</returns>
		public List<int> ExtractFriendUserIdsByFriendState( FriendState friendState )
		{
			var list = new List<int>();
			for( int i = 0; i < _friends.Count; i++ ){
				if( _friends[ i ].State == friendState ){
					list.Add( _friends[ i ].FriendUserId );
				}
			}
			return list;
		}

		/// <summary>
		/// フレンドリストから該当フレンドユーザーを取得する
		/// </summary>
		/// <param name="friendUserId">フレンドユーザーID</param>
		/// <returns>見つからない場合は null で返す</returns>
		public Friend GetByFriendUserId( int friendUserId )
		{
			// Matches on FriendUserId alone and returns the first hit, so entries with the same
			// friend id but different states are not distinguished.
			for( int i = 0; i < _friends.Count; i++ ){
				if( _friends[ i ].FriendUserId == friendUserId ){
					return _friends[ i ];
				}
			}
			return null;
		}

		/// <summary>
		/// 挨拶できるフレンドが存在するかどうか
		/// </summary>
		/// <returns></returns>
		public bool ExistCanGreetFriend()
		{
			var globalData = GlobalData.Instance;

			// Returns true at the first Friend-state entry with no greet record or whose last
			// greet is before the current daily reset; request-state entries never count.
			for( int i = 0; i < _friends.Count; i++ ){
				var friend = _friends[ i ];
				if( !friend.IsFriend ){
					continue;
				}
				var greet = globalData.GreetList.GetByFriendUserId( friend.FriendUserId );
				if( greet != null && greet.IsGreetToday() ){
					continue;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// フレンド人数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetFriendCount()
		{
			var friendCount = 0;
			for( int i = 0; i < _friends.Count; i++ ){
				if( _friends[ i ].IsFriend ){
					friendCount++;
				}
			}
			return friendCount;
		}

		/// <summary>
		/// 申請中人数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetRequestToCount()
		{
			var requestToCount = 0;
			for( int i = 0; i < _friends.Count; i++ ){
				if( _friends[ i ].IsRequestTo ){
					requestToCount++;
				}
			}
			return requestToCount;
		}

		/// <summary>
		/// 承認待ち人数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetRequestFromCount()
		{
			var requestFromCount = 0;
			for( int i = 0; i < _friends.Count; i++ ){
				if( _friends[ i ].IsRequestFrom ){
					requestFromCount++;
				}
			}
			return requestFromCount;
		}

		/// <summary>
		/// フレンド状態のNewFlag数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetNewFlagCount( FriendState friendState )
		{
			var newFlagCount = 0;
			for( int i = 0; i < _friends.Count; i++ ){
				// Both the state and the new flag must match; a new entry in another state is not
				// counted.
				if( _friends[ i ].State == friendState && _friends[ i ].NewFlag ){
					newFlagCount++;
				}
			}
			return newFlagCount;
		}

		/// <summary>
		/// フレンド人数 + 申請中人数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetFriendAndRequestToCount()
		{
			// Each count is a separate full pass; e.g. 20 friends and 3 sent requests give 23,
			// with received requests excluded.
			var friendCount = GetFriendCount();
			var requestToCount = GetRequestToCount();
			return friendCount + requestToCount;
		}
	}
}
