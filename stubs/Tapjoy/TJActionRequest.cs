// Stand-in for the Tapjoy Unity SDK: TJActionRequest (a purchase or reward request of a placement).
namespace TapjoyUnity
{
	public class TJActionRequest
	{
		public void Completed() { Tapjoy.Calls.Add("Completed"); }
	}
}
