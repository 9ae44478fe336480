namespace Allavo.View.Common
{
	/// <summary>
	/// 帯（BandInfoBar）で知らせる内容
	/// </summary>
	public static class BandInfoParam
	{
		/// <summary>知らせる機能. 1以上はシーン引数で渡された知らせ（監督総評の報酬など）</summary>
		public enum BandFunction
		{
			Nil = 0,
		}
	}
}
