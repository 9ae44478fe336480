using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Friend;

namespace Allavo.Domain.Friend {

	/// <summary>
	/// フレンドユーザークラス
	/// </summary>
	public class FriendUser {

		/// <summary>
		/// レスポンス
		/// </summary>
		private FriendUserResponse _response;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public FriendUser( FriendUserResponse response )
		{
			// Every property reads through this response, so a later UpdateResponse changes all of
			// them together.
			_response = response;
		}

		/// <summary>
		/// ユーザーID
		/// </summary>
		public int UserId {
			get { return _response.userId; }
		}

		/// <summary>
		/// フレンドコード
		/// </summary>
		public int ViewId {
			get { return _response.viewId; }
		}

		/// <summary>
		/// ユーザー名
		/// </summary>
		public string Name {
			get { return _response.name; }
		}

		/// <summary>
		/// ランク
		/// </summary>
		public int Rank {
			get { return _response.rank; }
		}

		/// <summary>
		/// 部室キャラID
		/// </summary>
		public int ClubroomCharaId {
			get { return _response.clubroomCharaId; }
		}

		/// <summary>
		/// プロフィール最終更新日時
		/// </summary>
		public long UpdatedAt{
			get { return _response.updatedAt; }
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="response">レスポンス</param>
		public void UpdateResponse( FriendUserResponse response )
		{
			_response = response;
		}
	}

	/// <summary>
	/// フレンドユーザー取得クラス
	/// </summary>
	public class FriendUserDetail {

		/// <summary>
		/// レスポンス
		/// </summary>
		private FriendUserDetailResponse _response;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public FriendUserDetail( FriendUserDetailResponse response )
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
		/// フレンドコード
		/// </summary>
		public int ViewId {
			get { return _response.viewId; }
		}

		/// <summary>
		/// ユーザー名
		/// </summary>
		public string Name {
			get { return _response.name; }
		}

		/// <summary>
		/// ランク
		/// </summary>
		public int Rank {
			get { return _response.rank; }
		}

		/// <summary>
		/// 部室キャラID
		/// </summary>
		public int ClubroomCharaId {
			get { return _response.clubroomCharaId; }
		}

		/// <summary>
		/// プロフィール最終更新日時
		/// </summary>
		public long UpdatedAt{
			get { return _response.updatedAt; }
		}

		/// <summary>
		/// コスチュームID
		/// </summary>
		public int CostumeId{
			get { return _response.costumeId; }
		}
		/// <summary>
		/// キズナ
		/// </summary>
		public int Allavo{
			get { return _response.allavo; }
		}
		/// <summary>
		/// エンブレムID
		/// </summary>
		public int EmblemId{
			get { return _response.emblemId; }
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="response">レスポンス</param>
		public void UpdateResponse( FriendUserDetailResponse response )
		{
			_response = response;
		}
	}

	/// <summary>
	/// フレンドユーザーリストクラス
	/// </summary>
	public class FriendUserList {

		/// <summary> フレンドユーザーリスト </summary>
		private List<FriendUser> _friendUsers = new List<FriendUser>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="response">レスポンス</param>
		public FriendUserList( FriendUserResponse response )
		{
			// A null response leaves the list empty; otherwise the list holds exactly one user.
			if( response == null ){
				return;
			}

			var friendUser = new FriendUser( response );
			_friendUsers.Add( friendUser );
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="responses">レスポンス</param>
		public FriendUserList( FriendUserResponse[] responses )
		{
			// A null array leaves the list empty rather than throwing.
			if( responses == null ){
				return;
			}

			for( int i = 0; i < responses.Length; i++ ){
				var friendUser = new FriendUser( responses[ i ] );
				_friendUsers.Add( friendUser );
			}
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="responses">レスポンス</param>
		public void UpdateResponse( FriendUserResponse[] responses )
		{
			if( responses == null ){
				return;
			}

			for( int i = 0; i < responses.Length; i++ ){
				var response = responses[ i ];
				for( int j = 0; j < _friendUsers.Count; j++ ){
					// Matched on UserId only; responses for users not already present are ignored,
					// not appended.
					if( _friendUsers[ j ].UserId == response.userId ){
						_friendUsers[ j ].UpdateResponse( response );
					}
				}
			}
		}

		/// <summary>
		/// フレンドユーザーを全て取得する
		/// </summary>
		/// <returns></returns>
		public List<FriendUser> GetAll()
		{
			// Returns the internal list itself, so changes made by a caller change this list too.
			return _friendUsers;
		}

		/// <summary>
		/// フレンドユーザーIDリストからフレンドユーザーを抽出する
		/// </summary>
		/// <param name="userIds">フレンドユーザーIDリスト</param>
		/// <returns></returns>
		public List<FriendUser> ExtractFriendUsersByUserIds( List<int> userIds )
		{
			var list = new List<FriendUser>();
			for( int i = 0; i < _friendUsers.Count; i++ ){
				// The result follows this list's order, not the order of userIds; ids not present
				// here are skipped, and repeated ids in userIds do not duplicate entries.
				if( userIds.Contains( _friendUsers[ i ].UserId ) ){
					list.Add( _friendUsers[ i ] );
				}
			}
			return list;
		}
	}
}
