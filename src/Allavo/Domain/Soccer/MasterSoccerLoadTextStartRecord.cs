/*
 * Start-phase load text record; adds nothing to the inherited parsing.
 */
namespace Allavo.Domain.Soccer
{
	public class MasterSoccerLoadTextStartRecord : MasterSoccerLoadTextRecord
	{
		public MasterSoccerLoadTextStartRecord( string[] data ) : base(data)
		{
		}
	}
}
