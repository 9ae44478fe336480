
/*
 * Holds a player's free and paid S-star counts as read-only values; GetBalance returns their sum.
 */
namespace Allavo.Domain.Core
{
	public class SStar
	{
		public static int SSTAR_MIN = 0;
		public static int SSTAR_MAX = 999999999;

		public int FreeSStar { get; private set; }
		public int PaySStar { get; private set; }
		
		public SStar(int freeSStar, int paySStar){
			FreeSStar = freeSStar;
			PaySStar = paySStar;
		}

		public int GetBalance(){
			return FreeSStar + PaySStar;
		}
	}
}
