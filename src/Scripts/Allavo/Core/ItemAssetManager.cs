/*
 * Loads item-type sprites from item asset bundles and caches them by asset name. LoadAsset turns a
 * category, size and id into an asset name through GetAssetName. LoadAssetAsync then serves a
 * cached sprite, or loads the named bundle, caches the sprite, calls back, and unloads the bundle.
 * Both LoadAsset overloads are coroutines that the caller must run.
 */
using System.Collections;
using System.Collections.Generic;
using Allavo.Domain.Core;
using UnityEngine;

using Amazing;
using Amazing.Unity;

namespace Allavo.Core {
	public class ItemAssetManager : SingletonMonoBehaviour<ItemAssetManager> {
		public enum ItemCategory {
			Item,       // Item
			RecoveryItem,
			KeyItem,
			Skill,      // Skill(技のほか,BiPetのスキルもふくめる)
			EMP,
			RoomItem,
		};

		private Dictionary<string, Sprite> _assetsDictionary = new Dictionary<string, Sprite>();

		/// <summary>
		/// 起動
		/// </summary>
		public void Startup() {
		}

		public IEnumerator LoadAsset(ItemCategory itemCategory, int id, System.Action<Sprite> callback) {
			// Uses the Normal size, so the small _s names are never chosen.
			yield return LoadAsset(itemCategory, id, ImageSize.Format.Normal, callback);
		}

		public IEnumerator LoadAsset(ItemCategory itemCategory, int id, ImageSize.Format size, System.Action<Sprite> callback) {
			string assetName = GetAssetName(itemCategory, size, id);
			yield return LoadAssetAsync(assetName, callback);
		}

		/// <summary>
		/// Digit width depends on the category: four digits for item, recovery, key and small
		/// skill, nine for skill, room and small room. Example: Skill id 5 gives skill_000000005 at
		/// Normal and skill_s_0005 at S.
		/// </summary>
		private string GetAssetName(ItemCategory itemCategory, ImageSize.Format size, int id) {
			string assetName = string.Empty;
			switch (itemCategory) {
			case ItemCategory.Item:
				if (size == ImageSize.Format.S) {
					// [Item]ファイルパス(15k)
					assetName = string.Format("item_s_{0:D4}", id);
				}
				else {
					// [Item]ファイルパス(136k)
					assetName = string.Format("item_{0:D4}", id);
				}
				break;
			case ItemCategory.RecoveryItem:
				// [RecoveryItem]ファイルパス(4k)
				assetName = string.Format("recovery_{0:D4}", id);
				break;
			case ItemCategory.KeyItem:
				// [KeyItem]ファイルパス(4k)
				assetName = string.Format("key_{0:D4}", id);
				break;
			case ItemCategory.Skill:
				if (size == ImageSize.Format.S) {
					// [Skill]ファイルパス(22k)
					assetName = string.Format("skill_s_{0:D4}", id);
				}
				else {
					// [Skill]ファイルパス(8k)
					assetName = string.Format("skill_{0:D9}", id);
				}
				break;
			case ItemCategory.EMP:
				// [EMP]ファイルパス(26k)
				assetName = string.Format("emp_0001");
				break;
			case ItemCategory.RoomItem:
				if (size == ImageSize.Format.S) {
					// [RoomItem]ファイルパス(15k)
					assetName = string.Format("room_s_{0:D9}", id);
				}
				else {
					// [RoomItem]ファイルパス(136k)
					assetName = string.Format("room_{0:D9}", id);
				}
				break;
			default:
				break;
			}
			return assetName;
		}

		private IEnumerator LoadAssetAsync(string assetName, System.Action<Sprite> callback) {
			if (_assetsDictionary.ContainsKey(assetName)) {
				callback(_assetsDictionary[assetName]);
				yield break;
			}

			string assetBundleName = assetName + ".unity3d";
			AssetBundles.ItemAssetBundleLoadAssetOperation request = AssetBundles.ItemAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(Sprite));
			if (request == null) {
				yield break;
			}
			yield return StartCoroutine(request);

			if (request.IsError()) {
				// The retry is a new run of this coroutine, repeating the cache check and the
				// load.
				IEnumerator retryCallBack = LoadAssetAsync(assetName, callback);
				yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
			} else {
				Sprite assetSprite = null;
				// A concurrent load may have cached this name during the wait, so the dictionary
				// is checked again before Add, which throws on a duplicate key.
				if (_assetsDictionary.ContainsKey(assetName)) {
					assetSprite = _assetsDictionary[assetName];
					callback(assetSprite);
				} else {
					assetSprite = request.GetAsset<Sprite>();
					_assetsDictionary.Add(assetName, assetSprite);
					callback(assetSprite);
					AssetBundles.ItemAssetBundleManager.UnloadAssetBundle(assetBundleName);
				}
			}
		}

		public void ClearLoadedAsset(){
			// After clearing, every later request loads its bundle again.
			_assetsDictionary.Clear();
		}

	}
}
