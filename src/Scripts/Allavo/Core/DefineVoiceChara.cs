/*
 * Holds six-digit voice ids as string constants, grouped by the game situation they belong to. The
 * groups are title call, login bonus, club room, room voices by time of day and season, practice,
 * practice items, match start, and match results. The trailing comments name the situation each id
 * is used for.
 */
using UnityEngine;

namespace Allavo.Core
{
	/// <summary>
	/// 書き込むボイスキャラID定義クラス
	/// </summary>
	public class DefineVoiceChara {
		/// <summary>
		/// Kept as strings so the leading zeros stay part of each six-digit id.
		/// </summary>
		public const string TITLE_CALL					= "000000";

		// ログインボーナス
		public const string LOGIN_BONUS_1				= "010000";	// ログインボーナス①,②
		public const string LOGIN_BONUS_2				= "010001";	// ログインボーナス④,⑩,⑰,㉕
		public const string LOGIN_BONUS_BENCH			= "010002";	// ログインボーナス③,⑦,⑭

		// 部室
		public const string CLUB_ROOM_1					= "020000";	// 朝,昼,夜、以外
		public const string CLUB_ROOM_2					= "020001";	// 力関係のイベント進行
		public const string CLUB_ROOM_3					= "020002";	// 何かの招集
		public const string CLUB_ROOM_4					= "020003";	// 新人加入
		public const string CLUB_ROOM_5					= "020004";	// 力関係のイベント終了
		public const string CLUB_ROOM_RARE_1			= "020005";	// 部員レアキャラ 1
		public const string CLUB_ROOM_RARE_2			= "020006";	// 部員レアキャラ 2
		public const string CLUB_ROOM_RARE_3			= "020007";	// 部員レアキャラ 3

		// 部室ボイス
		public const string CLUB_MORNING_1				= "021300";	// 朝_主人公内
		public const string CLUB_MORNING_2				= "021301";	// 朝_ドメスティックほか
		public const string CLUB_NOON_1					= "021400";	// 昼_主人公内
		public const string CLUB_NOON_2					= "021401";	// 昼_ドメスティックほか
		public const string CLUB_NIGHT_1				= "021500";	// 夜_主人公内
		public const string CLUB_NIGHT_2				= "021501";	// 夜_ドメスティックほか
		public const string CLUB_SPRING_1				= "021600";	// 春_主人公内
		public const string CLUB_SPRING_2				= "021601";	// 春_ドメスティックほか
		public const string CLUB_SUMMER_1				= "021700";	// 夏_主人公内
		public const string CLUB_SUMMER_2				= "021701";	// 夏_ドメスティックほか
		public const string CLUB_AUTUMN_1				= "021800";	// 秋_主人公内
		public const string CLUB_AUTUMN_2				= "021801";	// 秋_ドメスティックほか
		public const string CLUB_WINTER_1				= "021900";	// 冬_主人公内
		public const string CLUB_WINTER_2				= "021901";	// 冬_ドメスティックほか
		/// <summary>
		/// A single id for birthdays; per its comment it is voiced individually.
		/// </summary>
		public const string CLUB_BIRTHDAY				= "022000";	// 誕生日のボイス（個別）

		// 特訓
		public const string PRACTICE_1					= "030000";	// 遊びに行く（成功）
		public const string PRACTICE_2					= "030001";	// 遊びに行く（失敗）
		public const string PRACTICE_3					= "030002";	// アイテムあげる（失敗）

		/// <summary>
		/// Shares the 03 leading digits with the three PRACTICE ids above but is listed separately.
		/// </summary>
		public const string PRACTICE_BIG_SUCCESS		= "030003";	// 特訓大成功

		/// <summary>
		/// Item voices use the 04 leading digits: one id for a normal item whether it succeeds or
		/// fails, and one for a favourite item.
		/// </summary>
		public const string PRACTICE_ITEM_NOMAL			= "040000";	// 練習アイテム投与（成功と失敗）
		public const string PRACTICE_ITEM_FAVORITE		= "040001";	// 練習アイテム投与（好み）

		// 試合開始
		public const string SOCCER_START_1				= "070000";	// 試合開始 1
		public const string SOCCER_START_2				= "070001";	// 試合開始 2
		public const string SOCCER_START_3				= "070002";	// 試合開始 3

		// サッカー試合結果_勝利
		public const string SOCCER_WIN_1				= "140000";
		public const string SOCCER_WIN_2				= "140001";
		public const string SOCCER_WIN_3				= "140002";
		// サッカー試合結果_敗北
		public const string SOCCER_LOSE_1				= "150000";
		public const string SOCCER_LOSE_2				= "150001";
		public const string SOCCER_LOSE_3				= "150002";
	}
}
