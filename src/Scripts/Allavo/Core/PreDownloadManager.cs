/*
 * Fetches a file list from the resource server and preloads every listed asset whose path and hash
 * need loading. Execute requests the list, which RequestFileListCallback parses into
 * _downloadAssets. It then starts the loads in small batches and waits until WaitLoadAsync has
 * counted every completion and set COMPLETE. GetMax and GetNow expose progress while loading, and
 * Cleanup resets all state between runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.Core {
	public class PreDownloadManager : Amazing.Unity.SingletonMonoBehaviour<PreDownloadManager> {
		public enum State
		{
			NONE,
			FILELIST_DOWNLOADING,
			FILE_DOWNLOADING,
			COMPLETE
		};
		
		public class DownloadAsset {
			public DownloadAsset(string filePath, string fileHash) {
				this.FilePath = filePath;
				this.FileHash = fileHash;
			}

			public string FilePath {get; private set;}
			public string FileHash {get; private set;}
		}

		private State _executeState = State.NONE;
		public State ExecuteState {
			get { return _executeState; }
		}
		
		private Dictionary<string, DownloadAsset> _downloadAssets = new Dictionary<string, DownloadAsset>();
		/// <summary>
		/// _max is the number of loads started; _now counts finished loads through the completion
		/// callback.
		/// </summary>
		private int _max = 0;
		private int _now = 0;
		
		/// <summary> 終了処理 </summary>
		public void Cleanup() {
			_executeState = State.NONE;
			_downloadAssets.Clear();
			_max = 0;
			_now = 0;
		}

		/// <summary>メインループ</summary>
		public IEnumerator Execute(string file, float timeOutSec = 30.0f) {
			_executeState = State.FILELIST_DOWNLOADING;
			yield return RequestFileListCoroutine(file);
			
			// ダウンロードするアセットのあるファイルリストを作成する
			List<DownloadAsset> downloadAssetList = new List<DownloadAsset>();
			var assetManager = Amazing.Unity.AssetManager.Instance;
			Dictionary<string, DownloadAsset>.KeyCollection keys = _downloadAssets.Keys;
			foreach(string keyString in keys) {
				var asset = _downloadAssets[keyString];
				// Only assets that the asset manager reports as needing a load, judged by path and
				// hash, are added to the list.
				if (assetManager.NeedsLoadAsset(asset.FilePath, asset.FileHash)) {
					downloadAssetList.Add(asset);
				}
			}
			
			// ファイルのプレロード
			if (downloadAssetList.Count > 0) {
				_executeState = State.FILE_DOWNLOADING;

				_max = downloadAssetList.Count;
				_now = 0;
				
				// ロード完了時のアクション
				System.Action loadEndAction = () => {
					// Runs once per finished load; WaitLoadAsync compares this count with _max.
					++_now;
				};

				// 一気にロードするとメモリオーバーで落ちてしまうため数件づつに分けてロード開始する
				for (int i = 0; i < downloadAssetList.Count; i++) {
					DownloadAsset downloadAsset = downloadAssetList[i];
					StartCoroutine(assetManager.LoadAssetAsync(downloadAsset.FilePath, downloadAsset.FileHash, loadEndAction, true, true, timeOutSec));
					Amazing.LocalFileManager localFileManager = Amazing.Singleton<Amazing.LocalFileManager>.Instance;
					// After every fifth start the loop pauses 0.1 seconds, otherwise it waits one
					// frame. Example: with 12 assets, the pauses come after the 5th and the 10th
					// start.
					if ((i + 1) % 5 == 0)
					{
						yield return new WaitForSeconds(0.1f);
					}
					else
					{
						yield return null;
					}
				}
				
				// 全てのアセットのロードが完了するまで待つ
				StartCoroutine(WaitLoadAsync());
			} else {
				// With nothing to load, the state is set to COMPLETE at once and the wait loop
				// below exits immediately.
				_executeState = State.COMPLETE;
			}

			// Execute ends only once the state is COMPLETE, so a caller can yield on it to wait
			// for the whole preload.
			while (_executeState != State.COMPLETE) {
				yield return null;
			}
		}
		
		/// <summary>
		/// Polls every 0.1 seconds until _now reaches _max, then waits one more frame before
		/// setting COMPLETE.
		/// </summary>
		private IEnumerator WaitLoadAsync() {
			while (_now < _max) {
				yield return new WaitForSeconds(0.1f);
			}
			
			yield return null;
			_executeState = State.COMPLETE;
		}

		public int GetMax(){
			return _max;
		}

		public int GetNow(){
			return _now;
		}
		
		/* ファイルリスト */

		/// <summary>
		/// DLするファイルリストを読み出す
		/// </summary>
		private IEnumerator RequestFileListCoroutine(string file) {
			// The file-list version is appended as a query value to the list URL.
			string url = ApplicationConfig.GetResourceServerURL() + file + "?v=" + ApplicationConfig.GetFileListVersion();
			yield return Amazing.Unity.NetworkManager.Instance.Request(url, RequestFileListCallback);
		}

		private void RequestFileListCallback(WWW www) {
			string listString = www.text;
			// Each non-empty line holds a path and a hash separated by a comma, and the path
			// becomes the dictionary key.
			string[] lines = listString.Split(new string[] { "\n" }, System.StringSplitOptions.None);
			for (int i = 0; i < lines.Length; i++) {
				if ( string.IsNullOrEmpty(lines[i])) {
					continue;
				}

				string[] keyItems = lines[i].Split(',');
				
				// キーのパスがDLするかどうかわからない為いったんDownloadAssetに詰めておく
				DownloadAsset asset = new DownloadAsset(keyItems[0], keyItems[1]);
				// Add throws when the same path appears twice, including across runs without
				// Cleanup in between.
				_downloadAssets.Add(asset.FilePath, asset);
			}
		}
	}
}
