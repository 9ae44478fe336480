/*
 * Integer flag values used in responses: OFF is 0, and ON and True are both 1.
 */
namespace Allavo
{
	// レスポンスのフラグ値
	public static class FlagState
	{
		public const int OFF = 0;
		public const int ON = 1;
		public const int True = ON;
	}
}
