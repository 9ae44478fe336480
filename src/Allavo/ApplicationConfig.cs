using System;

namespace Allavo
{
	/// <summary>
	/// アプリケーションの設定 (サーバーのURLは domain/get の結果で決まる)
	/// </summary>
	public static class ApplicationConfig
	{
		public enum PlatformType
		{
			IOS = 1,
			ANDROID = 2,
		}

		public const string DownloadFilePath = "LocalData/Download/";	// ダウンロードしたファイルの置き場所

		private const string APPLICATION_VERSION = "1.0.0";
		private const string DOMAIN_URL_ENV = "ALLAVO_DOMAIN_URL";		// domain/get の送り先の設定 (両サーバー共通)

		private static string _applicationServerURL;
		private static string _applicationServerHtmlURL;
		private static string _resourceServerURL;
		private static string _fileListVersion;
		private static string _storeUrl;

		// domain/get の送り先
		public static string DomainURL1 { get { return Environment.GetEnvironmentVariable(DOMAIN_URL_ENV) ?? "https://app-server-1.example/allavo_server/domain/get"; } }
		public static string DomainURL2 { get { return Environment.GetEnvironmentVariable(DOMAIN_URL_ENV) ?? "https://app-server-2.example/allavo_server/domain/get"; } }

		/// <summary>
		/// domain/get で受け取ったサーバー情報を設定する
		/// </summary>
		public static void SetDomain(string appServerUrl, string htmlServerUrl, string resServerUrl, string filelistVersion, string storeUrl)
		{
			_applicationServerURL = appServerUrl;
			_applicationServerHtmlURL = htmlServerUrl;
			_resourceServerURL = resServerUrl;
			_fileListVersion = filelistVersion;
			_storeUrl = storeUrl;
		}

		public static string GetApplicationServerURL() { return _applicationServerURL; }
		public static string GetApplicationServerHtmlURL() { return _applicationServerHtmlURL; }
		public static string GetResourceServerURL() { return _resourceServerURL; }
		public static string GetFileListVersion() { return _fileListVersion; }
		public static string GetStoreUrl() { return _storeUrl; }
		public static string GetApplicationVersion() { return APPLICATION_VERSION; }

		public static PlatformType GetPlatformType()
		{
#if UNITY_IOS
			return PlatformType.IOS;
#else
			return PlatformType.ANDROID;
#endif
		}
	}
}
