/*
 * Splits a packed CG ID into its four two-digit parts from the right; 12040103 yields diff 3, No
 * 1, month 4 and character 12.
 */
namespace Allavo.Domain.CG
{
	// CG Idを分解して、キャラID,月,No,diffで構成されている
	public class CGId
	{
		public CGId( int cgId )
		{
			Diff = cgId % 100;
			
			cgId /= 100;
			No = cgId % 100;
			
			cgId /= 100;
			Month = cgId % 100;
			
			cgId /= 100;
			CharaId = cgId % 100;
			
			cgId /= 100;
		}

		public int CharaId { get; private set; }
		
		public int Month { get; private set; }
		
		public int No { get; private set; }
		
		public int Diff { get; private set; }
		
	}
}
