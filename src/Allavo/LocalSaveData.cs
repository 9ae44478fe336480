/*
 * Each AgeTypes member takes its numeric value from a Define constant, not from its own name.
 */
using Allavo.Core;

namespace Allavo
{
	// 端末に保存する値
	public static class LocalSaveData
	{
		// 年齢区分（PlayerPrefs "AgeType"）
		public enum AgeTypes
		{
			AGE_10 = Define.AGE_TYPE_15,
			AGE_16 = Define.AGE_TYPE_16_19,
			AGE_18 = Define.AGE_TYPE_20,
		}
	}
}
