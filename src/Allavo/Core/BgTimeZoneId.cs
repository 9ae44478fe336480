/*
 * Time-zone IDs run Noon = 1, Evening = 2, Night = 3.
 */
namespace Allavo.Core
{
	// 背景の時間帯ID（背景IDの下2桁）
	public enum BgTimeZoneId
	{
		Noon = 1,
		Evening,
		Night,
	}
}
