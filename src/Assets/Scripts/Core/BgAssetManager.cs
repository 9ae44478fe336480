/*
 * Builds numeric background IDs from a base ID and the current time of day, and loads the matching
 * sprites from asset bundles, caching them by asset name. LoadAsset turns a category and ID into
 * an asset name. LoadAssetAsync serves the sprite from the cache or loads it through
 * BgAssetBundleManager. On a successful first load the sprite is cached, passed to the callback,
 * and its bundle is unloaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Amazing;
using Amazing.Unity;
using System.Runtime.InteropServices;
using Allavo;
using AssetBundles;

namespace Allavo.Core
{
	public class BgAssetManager : SingletonMonoBehaviour<BgAssetManager>
	{
		/// <summary>
		/// Keyed by asset name, e.g. "background_01203"; entries stay until ClearLoadedAsset.
		/// </summary>
		Dictionary<string, Sprite> _assetsDictionary = new Dictionary<string, Sprite>();

		public void Startup()
		{
		}

		public int GetBgId(BgBaseId bgBaseId)
		{
			BgTimeZoneId bgTimeZoneId = GetBgTimeZoneId();
			return GetBgId(bgBaseId,bgTimeZoneId);
		}

		// 背景のIdを作る
		public int GetBgId(BgBaseId bgBaseId, BgTimeZoneId bgTimeZoneId)
		{
			// The base is padded to three digits and the zone to two, then parsed. For example,
			// base 12 and zone 3 give "01203", which parses to 1203, dropping the leading zero.
			int bgId = int.Parse (string.Format ("{0:D3}{1:D2}",(int)bgBaseId,(int)bgTimeZoneId));
			return bgId;
		}

		// 時間帯のIdを取得する
		BgTimeZoneId GetBgTimeZoneId()
		{
			DateTimeOffset nowDateTimeOffset = TimeUtil.GetNowDateTime();
			int nowHour = nowDateTimeOffset.Hour;

			// Hours 4 to 15 give Noon, 16 and 17 give Evening, and every other hour, including 0
			// to 3, gives Night.
			if (4 <= nowHour && nowHour < 16) {			// 4時〜15時59分
				return BgTimeZoneId.Noon;
			} else if (16 <= nowHour && nowHour < 18) {	// 16時〜17時59分
				return BgTimeZoneId.Evening;
			} else {									// 18時〜3時59分
				return BgTimeZoneId.Night;
			}
		}

		public IEnumerator LoadAsset(int bgId, Action<Sprite> callback)
		{
			yield return LoadAsset(bgId, BgCategory.BackGround, callback);
		}

		public IEnumerator LoadAsset(int bgId, BgCategory category, Action<Sprite> callback){
			string categoryName = "background";
			if (category == BgCategory.Costume) {
				categoryName = "bg_costume";
			}

			// The D5 padding restores the zeros that int.Parse dropped, e.g. 1203 becomes
			// "background_01203".
			string assetName = string.Format ("{0}_{1:D5}",categoryName,bgId);

			yield return LoadAssetAsync (assetName,callback);
		}

		IEnumerator LoadAssetAsync(string assetName, Action<Sprite> callback)
		{
			// A cache hit calls the callback immediately, without touching any bundle.
			if (_assetsDictionary.ContainsKey (assetName)) {
				callback (_assetsDictionary [assetName]);
				yield break;
			}

			string assetBundleName = assetName + ".unity3d";

			BgAssetBundleLoadAssetOperation request = BgAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(Sprite));
			// When no request is returned, the coroutine ends without ever calling the callback.
			if (request == null) {
				yield break;
			}
			yield return StartCoroutine(request);

			if (request.IsError()) {
				// A fresh coroutine for the same asset is passed to the alert as the retry action.
				IEnumerator retryCallback = LoadAssetAsync (assetName,callback);
				yield return StartCoroutine (request.ShowErrorAlert (retryCallback));
			} else {
				Sprite obj = null;
				// The cache is checked again because another load may have stored this name while
				// this one was waiting; calling Add on an existing key would throw.
				if (_assetsDictionary.ContainsKey (assetName)) {
					obj = _assetsDictionary [assetName];
					callback (obj);

				} else {
					obj = request.GetAsset <Sprite> ();
					_assetsDictionary.Add (assetName, obj);
					callback (obj);
					// The bundle is unloaded only after its sprite has been taken and cached, and
					// only on this first-load path.
					BgAssetBundleManager.UnloadAssetBundle (assetBundleName);
				}
			}
		}

		public void ClearLoadedAsset()
		{
			// This only drops the cached references; it does not unload any bundles.
			_assetsDictionary.Clear();
		}
	}
}
