/*
 * Holds a single CG ID, and CreateCGId packs a character ID, month, number and diff into one such
 * ID.
 */
using Allavo.Infrastructure.WebAPI.Scenario;

namespace Allavo.Domain.CG
{
	public class CG
	{
		// ==============================
		// ==============================
		// ==============================  public
		
		public CG( int cgId )
		{
			Constracter(cgId);
		}		
		public CG( CG cg )
		{
			Constracter(cg.CGId);
		}

		public int CGId{ get; private set; }

		public void UpdateResponse( int cgId )
		{
			this.CGId = cgId;
		}
		
		public void Constracter( int cgId )
		{
			this.CGId = cgId;
		}

		
		public static int CreateCGId( int charaId, int month, int no, int diff )
		{
			// Each part is padded to two digits, so (12, 4, 1, 3) gives "12040103" and the ID
			// 12040103.
			return int.Parse(
				string.Format("{0:D2}{1:D2}{2:D2}{3:D2}", charaId, month, no, diff
            ));
		}
		
	}
}
