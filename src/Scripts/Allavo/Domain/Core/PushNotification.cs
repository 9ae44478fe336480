/*
 * Gets the Android activity's singleton through JNI and passes 0 to one of its notification
 * settings.
 */
using UnityEngine;

namespace Allavo.Domain.Core {
	public static class PushNotification {
		private static AndroidJavaObject _clsObj = null;

		/// <summary>Unityから呼ぶ</summary>
		public static void RegisterRemoteNotification() {
			AndroidJavaClass activityClass = new AndroidJavaClass("jp.co.amazing.zalrinixjar.zalrinixActivity");
			if (activityClass != null) {
				_clsObj = activityClass.CallStatic<AndroidJavaObject>("GetInstance");
				_clsObj.Call("SetTapjoyNotificationEnable", 0);
			}
		}
	}
}
