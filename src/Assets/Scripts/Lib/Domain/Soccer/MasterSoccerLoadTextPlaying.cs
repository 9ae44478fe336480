namespace Allavo.Domain.Soccer
{
	/// <summary>
	/// 進行中のマスターサッカーの読み込み.
	/// </summary>
	public class MasterSoccerLoadTextPlaying : MasterSoccerLoadText
	{
		/// <summary>
		/// マスターサッカーの進行状況の作成.
		/// </summary>
		/// <param name="text">Text.</param>
		public MasterSoccerLoadTextPlaying( string text ) : base(text)
		{}
	}
}
