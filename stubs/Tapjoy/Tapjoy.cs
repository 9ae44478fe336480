// Stand-in for the Tapjoy Unity SDK: Tapjoy (connect, user data, tracking, currency and video events); no ad is ever shown, calls are kept.
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		// Every call made to the SDK, in order ("TrackEvent allavo tutorial_end 1").
		public static readonly List<string> Calls = new List<string>();

		/// <summary>
		/// No code here raises these events, so their handlers never run; the real SDK raises them
		/// from its connect, currency and video callbacks.
		/// </summary>
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string, int> OnAwardCurrencyResponse;
		public static event Action<string> OnAwardCurrencyResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;
		public static event Action OnVideoStart;
		public static event Action<string> OnVideoError;
		public static event Action OnVideoComplete;

		public static void SetAppDataVersion(string version) { Calls.Add("SetAppDataVersion " + version); }
		public static void SetUserID(string userId) { Calls.Add("SetUserID " + userId); }
		public static void SetUserLevel(int level) { Calls.Add("SetUserLevel " + level); }
		public static void SetUserFriendCount(int count) { Calls.Add("SetUserFriendCount " + count); }
		public static void TrackEvent(string category, string name, long value) { Calls.Add("TrackEvent " + category + " " + name + " " + value); }
		/// <summary>
		/// campaignId is left out of the recorded line.
		/// </summary>
		public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId) { Calls.Add("TrackPurchase " + productId + " " + currencyCode + " " + price); }
		public static void ShowDefaultEarnedCurrencyAlert() { Calls.Add("ShowDefaultEarnedCurrencyAlert"); }
	}
}
