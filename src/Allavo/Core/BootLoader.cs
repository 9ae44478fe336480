/*
 * Runs the app's start-up sequence as a coroutine on a singleton that is kept across scene loads.
 * It fetches the server URLs and downloads the boot file list, then builds the audio manager and
 * loads every sound effect. Next it applies the saved volume and notification settings, starts the
 * asset and master-data managers, and marks itself ready for callers that poll IsReady. The other
 * coroutines fetch more file lists, or register or sign in the user, when asked; each one waits
 * frame by frame until its API call reports completion. Cleanup resets the URL flag so that the
 * next URL fetch requests again.
 */
using System.Collections;
using UnityEngine;

using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI;
using Allavo.Infrastructure.WebAPI.Domain;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.View.Common;

namespace Allavo.Core {
	/// <summary>
	/// 起動処理。タイトルシーンの "BootLoader" オブジェクトに付いていて、シーンをまたいで残る
	/// </summary>
	public class BootLoader : SingletonMonoBehaviour<BootLoader> {
		// リソースサーバーのファイルリスト
		private const string BOOT_FILE_LIST = "filelist_boot.csv";		// 起動に要るもの(マスターデータ、SE)
		private const string MOVIE_FILE_LIST = "filelist_movie.csv";	// オープニングムービー
		private const string FILE_LIST = "filelist.csv";				// 残りのアセット

		private bool _isDomainGet = false;
		private bool _isReady = false;

		// タイトルを読み直すとシーンの新しい BootLoader が来る: 最初のものを残し、新しいものは捨てる
		private void Awake() {
			// When Instance is a different object, this copy removes itself and returns early, so
			// only the first BootLoader is kept alive across scenes.
			if (Instance != this) {
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Each yield return of a nested IEnumerator waits until that step is done, so the order is
		/// strict: URLs before downloads, downloads before the audio manager reads local files.
		/// </summary>
		private IEnumerator Start() {
			// With false, the request is skipped if the URLs were already fetched.
			yield return DomainGetAPICoroutine(false);
			yield return PreDownloadCoroutine();

			// サウンド
			var cri = SingletonMonoBehaviour<CriAudioAssetManager>.CreateInstance();
			// The audio manager reads from the local download folder, which the boot list just
			// filled with the SE files.
			cri.CreateAudioManager(Singleton<LocalFileManager>.Instance.Path + "/" + ApplicationConfig.DownloadFilePath);
			yield return cri.LoadSEFromSheetNames(cri.GetCueSheetNameListAllSE());

			CrashReport.Init();
			URLSchemeReader.Init();
			// Runs after the sound setup; with nothing saved, each volume is 1 and notifications
			// are on.
			ApplyConfig();
			Singleton<PushNotificationManager>.Instance.StartPushNotification();
			AdvertiseTapjoy.GetInstance().Initialize();
			AdvertiseTapjoy.GetInstance().SetAPPDataVersion();

			SingletonMonoBehaviour<Loading>.Instance.Startup();
			SingletonMonoBehaviour<GameAssetManager>.Instance.Startup();
			SingletonMonoBehaviour<BgAssetManager>.Instance.Startup();
			SingletonMonoBehaviour<ItemAssetManager>.Instance.Startup();
			SingletonMonoBehaviour<RoomAssetManager>.Instance.Startup();
			Singleton<MasterDataManager>.Instance.Startup();

			// Set only at the very end, so IsReady stays false if any earlier step never finishes.
			_isReady = true;
			Debug.Log("BootLoader: ready");
		}

		/// <summary>
		/// 起動処理が終わったか
		/// </summary>
		public bool IsReady() {
			return _isReady;
		}

		/// <summary>
		/// サーバーのURLを取得する。取得済みなら isForce の時だけ取り直す
		/// </summary>
		public IEnumerator DomainGetAPICoroutine(bool isForce) {
			// Example: a first call with false sends a request; a second call with false returns
			// at once; a call with true requests again and overwrites the stored URLs.
			if (_isDomainGet && !isForce) {
				yield break;
			}
			var api = new DomainGetAPI();
			// _isDomainGet becomes true only inside this callback, so a completed request that
			// never invokes it leaves the flag false and the next call asks again.
			api.Request(new DomainGetAPIRequest(), (DomainGetAPIResponse response) => {
				ApplicationConfig.SetDomain(response.appServerUrl, response.htmlServerUrl, response.resServerUrl, response.filelistVersion, response.storeUrl);
				_isDomainGet = true;
				Debug.Log("BootLoader: domain/get " + response.appServerUrl);
			});
			// Checks once per frame, so a caller's yield return waits here until the API reports
			// completion.
			while (!api.IsCompleted) {
				yield return null;
			}
		}

		public IEnumerator PreDownloadCoroutine() {
			yield return DownloadFileListCoroutine(BOOT_FILE_LIST);
		}

		public IEnumerator MovieDonwloadCoroutine() {
			yield return DownloadFileListCoroutine(MOVIE_FILE_LIST);
		}

		public IEnumerator DownloadCoroutine() {
			yield return DownloadFileListCoroutine(FILE_LIST);
		}

		private IEnumerator DownloadFileListCoroutine(string fileList) {
			var downloader = SingletonMonoBehaviour<PreDownloadManager>.Instance;
			// The one PreDownloadManager instance serves the boot, movie and full lists, so it is
			// cleaned before each list.
			downloader.Cleanup();
			yield return downloader.Execute(fileList);
			Debug.Log(string.Format("BootLoader: {0} {1}/{2} downloaded", fileList, downloader.GetNow(), downloader.GetMax()));
		}

		/// <summary>
		/// 端末にユーザーが無ければ新規登録、あればサインインしてGlobalDataを作る
		/// </summary>
		public IEnumerator UserRegister() {
			BaseAPI api;
			// A missing stored user ID means this device has not registered yet, so it registers;
			// otherwise it signs in.
			if (!PlayerPrefs.HasKey(PlayerPrefsKey.UserId)) {
				var request = new UserRegisterAPIRequest();
				request.device_name = SystemInfo.deviceName;
				request.device = SystemInfo.deviceModel;
				request.osVer = SystemInfo.operatingSystem;
				var registerAPI = new UserRegisterAPI();
				registerAPI.Request(request, (UserRegisterAPIResponse response) => {
					SaveUser(response.user, response.userAuth, response.userConfig);
					GlobalData.Instance.UpdateUserRegister(response);
				});
				api = registerAPI;
			} else {
				var request = new UserSigninAPIRequest();
				request.device_name = SystemInfo.deviceName;
				request.device = SystemInfo.deviceModel;
				request.osVer = SystemInfo.operatingSystem;
				var signinAPI = new UserSigninAPI();
				signinAPI.Request(request, (UserSigninAPIResponse response) => {
					SaveUser(response.user, response.userAuth, response.userConfig);
					GlobalData.Instance.UpdateUserSignin(response);
				});
				api = signinAPI;
			}
			// Both API types are held as BaseAPI, so one loop waits for whichever request was
			// sent.
			while (!api.IsCompleted) {
				yield return null;
			}
		}

		/// <summary>
		/// Stores the user ID, view ID, and the key and IV from the auth response in PlayerPrefs.
		/// Once UserId is stored, the next UserRegister signs in instead of registering.
		/// </summary>
		private void SaveUser(UserResponse user, UserAuthResponse userAuth, UserConfigResponse userConfig) {
			PlayerPrefs.SetInt(PlayerPrefsKey.UserId, user.userId);
			PlayerPrefs.SetInt(PlayerPrefsKey.ViewId, user.viewId);
			PlayerPrefs.SetString(PlayerPrefsKey.CryptKey, userAuth.key);
			PlayerPrefs.SetString(PlayerPrefsKey.CryptIV, userAuth.iv);
			SaveConfig(userConfig);
			AdvertiseTapjoy.GetInstance().SetUserID(user.userId.ToString());
			Debug.Log("BootLoader: user " + user.userId);
		}

		/// <summary>
		/// ユーザー設定の音量と通知を端末に保存して反映する(サインインと設定画面から)
		/// </summary>
		public static void SaveConfig(UserConfigResponse config) {
			PlayerPrefs.SetFloat(PlayerPrefsKey.BGM_VOLUME, config.bgmVolume);
			PlayerPrefs.SetFloat(PlayerPrefsKey.SE_VOLUME, config.seVolume);
			PlayerPrefs.SetFloat(PlayerPrefsKey.VOICE_VOLUME, config.voiceVolume);
			PlayerPrefs.SetInt(PlayerPrefsKey.IS_NOTIFICATION, config.isNotification);
			// Writes the preferences to disk before ApplyConfig reads them back.
			PlayerPrefs.Save();
			ApplyConfig();
			AdvertiseTapjoy.GetInstance().SetPushNotificationEnable(config.isNotification);
		}

		// 端末に保存した音量と通知設定を反映する(未設定なら音量1、通知オン)
		private static void ApplyConfig() {
			var audio = AudioManager.Instance;
			// The second argument is the default, so a device with nothing saved plays each
			// category at volume 1.
			audio.ControlCategoryVolume(AudioTypeEnum.BGM, PlayerPrefs.GetFloat(PlayerPrefsKey.BGM_VOLUME, 1f));
			audio.ControlCategoryVolume(AudioTypeEnum.SE, PlayerPrefs.GetFloat(PlayerPrefsKey.SE_VOLUME, 1f));
			audio.ControlCategoryVolume(AudioTypeEnum.VOICE, PlayerPrefs.GetFloat(PlayerPrefsKey.VOICE_VOLUME, 1f));
			// The setting is stored as an int: only 1 means on, and a missing key reads as 1.
			Singleton<PushNotificationManager>.Instance.UserNotificationSetting = PlayerPrefs.GetInt(PlayerPrefsKey.IS_NOTIFICATION, 1) == 1;
		}

		/// <summary>
		/// キャッシュクリア前に起動時の状態を捨てる(この後URL取得からやり直す)
		/// </summary>
		public void Cleanup() {
			// Makes the next DomainGetAPICoroutine(false) request the URLs again.
			_isDomainGet = false;
			SingletonMonoBehaviour<PreDownloadManager>.Instance.Cleanup();
			SingletonMonoBehaviour<CriAudioAssetManager>.Instance.ClernUp();
		}
	}
}
