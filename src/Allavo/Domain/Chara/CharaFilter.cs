/*
 * Holds the filter value -1, which means no narrowing.
 */
namespace Allavo.Domain.Chara {

	// キャラ絞り込み
	public static class CharaFilter {
		public const int FILTER_ALL = -1;	// 絞り込みなし
	}
}
