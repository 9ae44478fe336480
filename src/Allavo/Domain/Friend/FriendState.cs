namespace Allavo.Domain.Friend {

	/// <summary>
	/// フレンド状態（レスポンスの state）
	/// </summary>
	public enum FriendState {
		None = 0,		// 何もしていない
		Friend,			// フレンド
		RequestTo,		// 申請中
		RequestFrom,	// 申請を受けている
	}
}
