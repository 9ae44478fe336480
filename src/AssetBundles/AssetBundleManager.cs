/*
 * Loads assets from bundle files under the download folder, fetching a missing file through
 * AssetManager first. Every opened bundle goes into one static dictionary shared by all manager
 * types. LoadAssetAsync returns an operation wrapping LoadAssetCoroutine, which opens the bundle
 * with LoadAssetBundleCoroutine and then loads the named asset. Nothing runs until the caller
 * iterates the operation, and failures are recorded on it rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Amazing;
using Amazing.Unity;
using Allavo;

namespace AssetBundles
{
	/// <summary>
	/// 開いたバンドルはどの種類の管理クラスでもひとつのキャッシュに持つ(どの種類からでも閉じられる)
	/// </summary>
	public class AssetBundleManager
	{
		/// <summary>
		/// Keyed by bundle name alone, so two manager types asking for the same name share one open
		/// bundle.
		/// </summary>
		protected static Dictionary<string, AssetBundle> _loadedAssetBundles = new Dictionary<string, AssetBundle>();
	}

	/// <summary>
	/// 種類ごとのアセットバンドル管理。バンドルはダウンロードフォルダの assetbundle/ から開き、無ければリソースサーバーから取る
	/// </summary>
	public class AssetBundleManager<TOperation> : AssetBundleManager where TOperation : AssetBundleLoadAssetOperation, new()
	{
		private const string AssetBundleFolder = "assetbundle/";

		// ローディング画面の進捗表示用
		public static int LoadRequestCount { get; private set; }
		/// <summary>
		/// As static members of a generic class, both counters are kept separately for each
		/// TOperation; they are only ever increased.
		/// </summary>
		public static int LoadCompleteCount { get; private set; }

		/// <summary>
		/// アセットの読み込みを始める。バンドル名が無ければ null
		/// </summary>
		public static TOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			if (string.IsNullOrEmpty(assetBundleName))
			{
				return null;
			}
			var operation = new TOperation();
			operation.Start(LoadAssetCoroutine(operation, assetBundleName, assetName, type));
			return operation;
		}

		public static void UnloadAssetBundle(string assetBundleName)
		{
			AssetBundle assetBundle;
			if (_loadedAssetBundles.TryGetValue(assetBundleName, out assetBundle))
			{
				// Unload(false) frees the bundle but keeps assets already loaded from it alive.
				assetBundle.Unload(false);
				_loadedAssetBundles.Remove(assetBundleName);
			}
		}

		private static IEnumerator LoadAssetCoroutine(TOperation operation, string assetBundleName, string assetName, Type type)
		{
			// The request is counted when iteration starts, not when LoadAssetAsync is called.
			// LoadCompleteCount rises after both success and failure.
			LoadRequestCount++;
			yield return LoadAssetBundleCoroutine(operation, assetBundleName);
			AssetBundle assetBundle;
			// A failed open adds no entry, so the asset step is skipped and the bundle error stays
			// on the operation.
			if (_loadedAssetBundles.TryGetValue(assetBundleName, out assetBundle))
			{
				var request = assetBundle.LoadAssetAsync(assetName, type);
				yield return request;
				operation._asset = request.asset;
				if (request.asset == null)
				{
					operation.SetError(assetName + " is not in " + assetBundleName);
				}
			}
			LoadCompleteCount++;
		}

		/// <summary>
		/// バンドルを開く(開いたものは UnloadAssetBundle まで使い回す)
		/// </summary>
		protected static IEnumerator LoadAssetBundleCoroutine(AssetBundleLoadOperation operation, string assetBundleName)
		{
			// A bundle that is already open returns at once, with no file check or download.
			if (_loadedAssetBundles.ContainsKey(assetBundleName))
			{
				yield break;
			}
			string path = AssetBundleFolder + assetBundleName;
			var localFileManager = Singleton<LocalFileManager>.Instance;
			if (!localFileManager.isFile(ApplicationConfig.DownloadFilePath + path))
			{
				yield return AssetManager.Instance.LoadAsset(path, string.Empty);
			}
			// Checked again after the download attempt; a file that is still absent counts as a
			// failure.
			if (!localFileManager.isFile(ApplicationConfig.DownloadFilePath + path))
			{
				operation.SetError("failed to download " + path);
				yield break;
			}
			// The open path is LocalFileManager.Path, a slash, then the same relative path the
			// existence checks used.
			var request = AssetBundle.LoadFromFileAsync(localFileManager.Path + "/" + ApplicationConfig.DownloadFilePath + path);
			yield return request;
			if (request.assetBundle == null)
			{
				operation.SetError("failed to open " + path);
			}
			else if (!_loadedAssetBundles.ContainsKey(assetBundleName))
			{
				// The second ContainsKey covers another coroutine opening the same name while this
				// one waited; the first bundle stored stays the cached one.
				_loadedAssetBundles.Add(assetBundleName, request.assetBundle);
			}
		}
	}
}
