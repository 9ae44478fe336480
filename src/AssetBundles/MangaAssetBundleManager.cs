/*
 * Opens a manga bundle with the shared base coroutine, then loads a scene from it by name, but
 * only when opening recorded no error. Nothing runs until the returned operation is iterated, and
 * the request counters are left untouched.
 */
using System.Collections;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
	/// <summary>
	/// 試合マンガのアセットバンドル。マンガはバンドルの中のシーンとして読み込む
	/// </summary>
	public class MangaAssetBundleManager : AssetBundleManager<MangaAssetBundleLoadAssetOperation>
	{
		public static MangaAssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
		{
			if (string.IsNullOrEmpty(assetBundleName))
			{
				return null;
			}
			var operation = new MangaAssetBundleLoadOperation();
			operation.Start(LoadLevelCoroutine(operation, assetBundleName, levelName, isAdditive));
			return operation;
		}

		private static IEnumerator LoadLevelCoroutine(MangaAssetBundleLoadOperation operation, string assetBundleName, string levelName, bool isAdditive)
		{
			yield return LoadAssetBundleCoroutine(operation, assetBundleName);
			if (!operation.IsError())
			{
				// Single mode unloads all current scenes; Additive keeps them.
				yield return SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
			}
		}
	}
}
