using System;
using Allavo.Infrastructure;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Album
{
	/// <summary>
	/// アルバムイベント情報取得
	/// </summary>
	public class AlbumLoadEventAPI : BaseAPI
	{
		/// <summary>
		/// パス
		/// </summary>
		public const string path = "album/load_event";
		
		/// <summary>
		/// コールバック
		/// </summary>
		private Action<AlbumLoadEventAPIResponse> _callback;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AlbumLoadEventAPI(){}

		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param">通信パラメータ</param>
		/// <param name="callback">コールバック関数</param>
		public void Request(AlbumLoadEventAPIRequest param, Action<AlbumLoadEventAPIResponse> callback)
		{
			//パラメータ設定
			_callback = callback;

			//URL作成
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			
			//ポストデータ作成
			byte[] postData = CreatePostData(param, false);
			
			//デフォルトヘッダー設定
			var headers = GetDefaultHeaders();
			
			//リクエスト
			RequestPost(url, postData, headers);
		}

		
		/// <summary>
		/// 正常完了時処理
		/// </summary>
		/// <param name="json">JSONデータ</param>
		protected override void OnCompleted(string json)
		{
			// This instance is discarded; the next line replaces it.
			AlbumLoadEventAPIResponse res = new AlbumLoadEventAPIResponse();
			// JsonUtility fills public serializable fields by name, and keys missing from the JSON
			// keep their default values. The callback set in Request runs only here, since OnError
			// does nothing.
			res = JsonUtility.FromJson<AlbumLoadEventAPIResponse>(json);
			//完了ハンドラ呼び出し
			_callback(res);	
		}

		/// <summary>
		/// エラー時処理
		/// </summary>
		protected override void OnError()
		{}
		
	}

	/// <summary>
	/// リクエストパラメータ
	/// </summary>
	[Serializable]
	public class AlbumLoadEventAPIRequest : RequestParameter
	{
		/// <summary>
		/// イベントIDリスト
		/// </summary>
		public string eventIds = string.Empty;
	}

}
