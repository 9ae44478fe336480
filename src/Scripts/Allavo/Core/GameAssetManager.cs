/*
 * Loads character and banner sprites from asset bundles and hands them to callbacks, caching
 * character sprites by file name. Each character loader builds a file name from the character id
 * (five digits) and, where given, month and number (two digits each), then starts
 * LoadCharaAssetBundle. That coroutine serves a cached sprite, or loads the bundle, caches the
 * sprite, calls back, and unloads the bundle. On a load error the request shows an alert with a
 * new run of the same coroutine as its retry. ClearLoadedAsset empties the cache so later calls
 * load again, while the banner loader never caches.
 */
using System.Collections;
using System.Collections.Generic;
using Allavo.Domain.Core;
using UnityEngine;

using Amazing;
using Amazing.Unity;

namespace Allavo.Core {
	public class GameAssetManager : SingletonMonoBehaviour<GameAssetManager> {

		private Dictionary<string, object> _loadedAssets = new Dictionary<string, object>();

		/// <summary>
		/// 起動
		/// </summary>
		public void Startup() {
		}

		/// <summary>
		/// ロード済みのアセットをクリアする
		/// </summary>
		public void ClearLoadedAsset() {
			_loadedAssets.Clear();
		}

		/// <summary>
		/// キャラ バストアップ画像のロード
		/// </summary>
		/// <param name="charaId">Identifier.</param>
		public void LoadCharaBustupImage(int charaId, System.Action<Sprite> callback) {
			// Example: charaId 12 gives chara_bustup_00012.
			string fileName = string.Format("chara_bustup_{0:D5}", charaId);
			StartCoroutine(LoadCharaAssetBundle(fileName, callback));
		}

		public void LoadCharaIconImage(int charaId, System.Action<Sprite> callback) {
			string fileName = string.Format("chara_icon_{0:D5}", charaId);
			StartCoroutine(LoadCharaAssetBundle(fileName, callback));
		}

		public void LoadCharaSdHeadImage(int charaId, System.Action<Sprite> callback) {
			string fileName = string.Format("chara_sdhead_{0:D5}", charaId);
			StartCoroutine(LoadCharaAssetBundle(fileName, callback));
		}
		
		public void LoadCharaMypageImage(int charaId, int month, int no, System.Action<Sprite> callback) {
			// トップ選手がGKの場合は画像を変える
			if (month == 0 && no == 0) {
				Allavo.Domain.Team.Team team = Allavo.Domain.Core.GlobalData.Instance.TeamList.GetTeamByTeamId(1);
				if (team.IsGK(charaId) == true) {
					no = 6;
				}
			}
			
			string fileName = string.Format("chara_mypage_{0:D5}_{1:D2}_{2:D2}", charaId, month, no);
			StartCoroutine(LoadCharaAssetBundle(fileName, callback));
		}

		public void LoadCharaAlbumImage(int charaId, int month, int no, System.Action<Sprite> callback) {
			// トップ選手がGKの場合は画像を変える
			if (month == 0 && no == 0) {
				// Same goalkeeper swap as the my-page image, applied to the album file name.
				Allavo.Domain.Team.Team team = Allavo.Domain.Core.GlobalData.Instance.TeamList.GetTeamByTeamId(1);
				if (team.IsGK(charaId) == true) {
					no = 6;
				} 
			}
			
			string fileName = string.Format("chara_album_{0:D5}_{1:D2}_{2:D2}", charaId, month, no);
			StartCoroutine(LoadCharaAssetBundle(fileName, callback));
		}
		
		public void LoadCharaCostumeImage(int charaId, int month, int no, System.Action<Sprite> callback) {
			// Uses the Normal size, which adds no suffix.
			LoadCharaCostumeImage(charaId, month, no, ImageSize.Format.Normal, callback);
		}
		
		public void LoadCharaCostumeImage(int charaId, int month, int no, ImageSize.Format size, System.Action<Sprite> callback) {
			string suffixName = string.Empty;
			// Only size S changes the name, by adding _s after costume; Default and CostumeBack
			// build the same name as Normal. Example: charaId 7, month 3, no 1 at size S gives
			// chara_costume_s_00007_03_01.
			if (size == ImageSize.Format.S) {
				suffixName = "_s";
			}
			
			string fileName = string.Format("chara_costume{0}_{1:D5}_{2:D2}_{3:D2}", suffixName, charaId, month, no);
			StartCoroutine(LoadCharaAssetBundle(fileName, callback));
		}
		
		/// <summary>
		/// Builds the same name as the Normal costume image, plus the goalkeeper swap for month 0,
		/// number 0.
		/// </summary>
		public void LoadCharaCostumeImageCheckGK(int charaId, int month, int no, System.Action<Sprite> callback) {
			// トップ選手がGKの場合は画像を変える
			if (month == 0 && no == 0) {
				Allavo.Domain.Team.Team team = Allavo.Domain.Core.GlobalData.Instance.TeamList.GetTeamByTeamId(1);
				if (team.IsGK(charaId) == true) {
					no = 6;
				} 
			}
			
			string fileName = string.Format("chara_costume_{0:D5}_{1:D2}_{2:D2}", charaId, month, no);
			StartCoroutine(LoadCharaAssetBundle(fileName, callback));
		}

		/// <summary>
		/// Reads the sprite from the download folder rather than from a bundle, after first asking
		/// the asset manager to load the path, and caches the result.
		/// </summary>
		private IEnumerator LoadSprite(string imagePath, System.Action<Sprite> callback) {
			yield return AssetManager.Instance.LoadAsset(imagePath, "dummyhash");

			if (_loadedAssets.ContainsKey(imagePath)) {
				Sprite sprite = _loadedAssets[imagePath] as Sprite;
				callback(sprite);
				yield break;
			}
			
			Amazing.LocalFileManager.Instance.readAsyncFileSprite(ApplicationConfig.DownloadFilePath + imagePath, this,
					(ThreadTask task) => {
					Sprite assetSprite = task.commonParam as Sprite;
					// The cache may have been filled while the file was being read, so the key is
					// checked before Add, which throws on a duplicate key.
					if (_loadedAssets.ContainsKey(imagePath) == false) {
						_loadedAssets.Add(imagePath, assetSprite);
					}
					
					callback(assetSprite);
				},
				TextureFormat.ARGB4444, false, false);
		}
		
		private IEnumerator LoadCharaAssetBundle(string imagePath, System.Action<Sprite> callback) {
			// A cached sprite is passed on without touching any bundle.
			if (_loadedAssets.ContainsKey(imagePath)) {
				Sprite sprite = _loadedAssets[imagePath] as Sprite;
				callback(sprite);
				yield break;
			}
			
			string assetBundleName = imagePath + ".unity3d";
			string assetName = imagePath;
			AssetBundles.CharaAssetBundleLoadAssetOperation request = AssetBundles.CharaAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(Sprite));
			// When the bundle manager returns no request, the coroutine ends and the callback is
			// never called.
			if (request == null) {
				yield break;
			}
			yield return StartCoroutine(request);

			if (request.IsError()) {
				// The retry is a new, unstarted run of this coroutine, so retrying repeats both
				// the cache check and the bundle load.
				IEnumerator retryCallback = LoadCharaAssetBundle(imagePath, callback);
				yield return StartCoroutine(request.ShowErrorAlert(retryCallback));
			} else {
				Sprite assetSprite = null;
				// Another call for the same name may have finished during the wait, so the cache
				// is checked again before Add.
				if (_loadedAssets.ContainsKey(imagePath)) {
					assetSprite = _loadedAssets[imagePath] as Sprite;
					callback(assetSprite);
				} else {
					assetSprite = request.GetAsset<Sprite>();
					_loadedAssets.Add(imagePath, assetSprite);
					callback(assetSprite);
					// The bundle is unloaded after the sprite is cached and delivered, so later
					// requests for this name are served from the cache.
					AssetBundles.CharaAssetBundleManager.UnloadAssetBundle(assetBundleName);
				}
			}
		}
		
		/// <summary>
		/// Returned to the caller, who must start it. Banners are loaded on every call with no
		/// caching, using the same error retry as characters.
		/// </summary>
		public IEnumerator LoadBannerCharaAssetBundle(string imagePath, System.Action<Sprite> callback) {
			string assetBundleName = imagePath + ".unity3d";
			string assetName = imagePath;
			AssetBundles.BannerAssetBundleLoadAssetOperation request = AssetBundles.BannerAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(Sprite));
			if (request == null) {
				yield break;
			}
			yield return StartCoroutine(request);

			if (request.IsError()) {
				IEnumerator retryCallback = LoadBannerCharaAssetBundle(imagePath, callback);
				yield return StartCoroutine(request.ShowErrorAlert(retryCallback));
			} else {
				callback(request.GetAsset<Sprite>());
				AssetBundles.BannerAssetBundleManager.UnloadAssetBundle(assetBundleName);
			}
		}

	}
}
