namespace Allavo.Domain.Soccer
{
	/// <summary>
	/// マスターサッカー読み込みテキスト終了.
	/// </summary>
	public class MasterSoccerLoadTextEnd : MasterSoccerLoadText
	{
		/// <summary>
		/// マスターサッカー読み込みテキスト終了の作成.
		/// </summary>
		/// <param name="text">Text.</param>
		public MasterSoccerLoadTextEnd( string text ) : base(text)
		{}
	}
}
