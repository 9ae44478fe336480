/*
 * Defines the four numbered practice kinds: shoot, dribble, pass and defense, starting at 1.
 */
namespace Allavo.View.Practice
{
	/// <summary>
	/// 練習の定義.
	/// </summary>
	public static class PracticeDefine
	{
		/// <summary>練習の種類（PracticeView.PracticeStatus と同じ値）.</summary>
		public enum PracticeType
		{
			SHOOT_PRACTICE = 1,
			DRIBBLE_PRACTICE = 2,
			PASS_PRACTICE = 3,
			DEFENSE_PRACTICE = 4,
		}
	}
}
