/*
 * Static lookups that turn the numeric profile codes from master character data into display text.
 * Each method maps a small range of codes starting at 1. Any other value, including 0, returns
 * string.Empty, so unset codes display as blank.
 */
namespace Allavo.Domain.Chara {
	public class CharaProfile {
		
		public CharaProfile () { }

		// 星座番号(MasterChara)から該当する星座文字を取得
		public static string GetConstellationText(int constellation) {
			switch (constellation) {
			case 1:
				return "牡羊座";
			case 2:
				return "牡牛座";
			case 3:
				return "双子座";
			case 4:
				return "蟹座";
			case 5:
				return "獅子座";
			case 6:
				return "乙女座";
			case 7:
				return "天秤座";
			case 8:
				return "蠍座";
			case 9:
				return "射手座";
			case 10:
				return "山羊座";
			case 11:
				return "水瓶座";
			case 12:
				return "魚座";
			default:
				return string.Empty;
			}
		}
			
		// 血液型番号(MasterChara)から該当する血液型文字を取得
		public static string GetBloodTypeText (int bloodType) {

			switch (bloodType) {
			case 1:
				return "A型";
			case 2:
				return "B型";
			case 3:
				return "O型";
			case 4:
				return "AB型";
			default:
				return string.Empty;
			}
		}

		// 利き手番号(MasterChara)から該当する利き手文字を取得
		public static string GetHandText (int hand) {

			// Hand and foot use the same code table, 1 to 3.
			switch (hand) {
			case 1:
				return "右";
			case 2:
				return "左";
			case 3:
				return "両利き";
			default:
				return string.Empty;
			}
		}
			
		// 利き足番号(MasterChara)から該当する利き足文字を取得(※今はハンドとは別でフットを求める)
		public static string GetFootText (int foot) {

			switch (foot) {
			case 1:
				return "右";
			case 2:
				return "左";
			case 3:
				return "両利き";
			default:
				return string.Empty;
			}
		}

		// 高校番号(MasterChara)から該当する高校文字を取得
		public static string GetShoolText (int school) {

			// Only codes 1 and 2 have school names.
			switch (school) {
			case 1:
				return "翼白高校";
			case 2:
				return "黒翔高校";
			default:
				return string.Empty;
			}
		}
	}
}
