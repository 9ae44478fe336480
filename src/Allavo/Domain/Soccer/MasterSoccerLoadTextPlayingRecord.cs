namespace Allavo.Domain.Soccer
{
	/// <summary>
	/// 進行中のマスターサッカーの読み込みの記録.
	/// </summary>
	public class MasterSoccerLoadTextPlayingRecord : MasterSoccerLoadTextRecord
	{
		/// <summary>
		/// 進行中のマスターサッカーの読み込みのレコードの作成.
		/// </summary>
		/// <param name="data">Data.</param>
		public MasterSoccerLoadTextPlayingRecord( string[] data ) : base(data)
		{
		}
	}
}
