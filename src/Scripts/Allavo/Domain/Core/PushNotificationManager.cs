/*
 * Holds the user's push-notification choice and starts Android registration only when that choice
 * is on.
 */
using Amazing;
using Allavo.Domain.Core;

namespace Allavo.Domain.Core {
	/// <summary>
	/// プッシュ通知の管理クラス
	/// </summary>
	public class PushNotificationManager : Singleton<PushNotificationManager> {
		
		/// <summary>ユーザーのプッシュ通知設定</summary>
		private bool _isUserSettingOn;
		
		#region プロパティ
		
		/// <summary>ユーザーのプッシュ通知設定</summary>
		public bool UserNotificationSetting {
			get {
				return _isUserSettingOn;
			}
			set {
				_isUserSettingOn = value;
			}
		}
		#endregion

		
		/// <summary>
		/// プッシュ通知を開始する
		/// </summary>
		public void StartPushNotification() {
			
			// The setting must be assigned before this call; when it is off, nothing is
			// registered.
			if(_isUserSettingOn){
				PushNotification.RegisterRemoteNotification();
			}
		}
	}
}
