namespace Allavo.Domain.Soccer
{
	/// <summary>
	///  マスターサッカーの進行状況
	/// </summary>
	public class MasterSoccerLoadTextStart : MasterSoccerLoadText
	{
		/// <summary>
		/// マスターサッカーの進行状況の作成.
		/// </summary>
		/// <param name="text">Text.</param>
		public MasterSoccerLoadTextStart( string text ) : base(text)
		{}
	}
}
