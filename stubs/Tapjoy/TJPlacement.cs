// Stand-in for the Tapjoy Unity SDK: TJPlacement; a request succeeds with no content, so content is never available or ready.
using System;

namespace TapjoyUnity
{
	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		private readonly string _name;

		private TJPlacement(string name) { _name = name; }

		public static TJPlacement CreatePlacement(string name)
		{
			Tapjoy.Calls.Add("CreatePlacement " + name);
			return new TJPlacement(name);
		}

		public void RequestContent()
		{
			Tapjoy.Calls.Add("RequestContent " + _name);
			OnRequestSuccess?.Invoke(this);
		}

		public bool IsContentAvailable() { return false; }
		public bool IsContentReady() { return false; }

		// No content is ever ready: nothing is shown.
		public void ShowContent() { Tapjoy.Calls.Add("ShowContent " + _name); }
	}
}
