namespace Allavo.View.Room.Object
{
	public partial class RoomObjectView
	{
		/// <summary>設置の基本種別（アイテムIDの先頭2桁）</summary>
		public enum InstallBaseType
		{
			Carpet = 7,	// 床に敷く物. キャラの前後判定をしない
		}

		/// <summary>向き</summary>
		public enum ReverseMode
		{
			/// <summary>
			/// Normal is 0, the default for an unset field of this type.
			/// </summary>
			Normal,
			Reverse,
		}
	}
}
