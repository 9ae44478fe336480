/*
 * Scene names held as string constants, so callers pass the exact scene string by constant instead
 * of typing it.
 */
namespace Allavo.Core
{
	/// <summary>
	/// ビルドに含まれるシーン名（デバッグメニューのシーン一覧にも使う）
	/// </summary>
	public static class SceneName
	{
		/// <summary>
		/// The start scene; it holds the BootLoader object, and reloading it brings a new
		/// BootLoader that BootLoader.Awake discards.
		/// </summary>
		public const string Title = "Title";
		public const string Clubroom = "Clubroom";
		public const string LoginBonus = "LoginBonus";
		public const string Adv = "Adv";
		public const string Practice = "Practice";
		public const string TeamEdit = "TeamEdit";
		public const string ClubMemberList = "ClubMemberList";
		/// <summary>
		/// The value keeps a lower-case m, unlike the constant's name, so use the constant rather
		/// than retyping the string.
		/// </summary>
		public const string ClubMember = "Clubmember";
		public const string Costume = "Costume";
		public const string Skill = "Skill";
		public const string AllavoMap = "AllavoMap";
		public const string Gacha = "Gacha";
		public const string Item = "Item";
		public const string Book = "Book";
		public const string Album = "Album";
		public const string Emblem = "Emblem";
		public const string Friend = "Friend";
		public const string Room = "Room";
		public const string Post = "Post";
		public const string Challenge = "Challenge";
		public const string Exchange = "Exchange";
		public const string EventMap = "EventMap";
		public const string Shop = "Shop";
		public const string SoccerConfirm = "SoccerConfirm";
		public const string SoccerLoad2 = "SoccerLoad2";
		public const string SoccerResult = "SoccerResult";
		public const string SoccerGameConfirm = "SoccerGameConfirm";
		public const string SoccerGame = "SoccerGame";
		public const string SoccerGameResult = "SoccerGameResult";
		public const string DebugChara = "DebugChara";
	}
}
