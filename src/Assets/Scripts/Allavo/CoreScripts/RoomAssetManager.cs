/*
 * Loads room sprites and prefabs from asset bundles by numeric id and caches them by asset name.
 * The public LoadAsset overloads pack id, color and level digits into one number. They pick Image
 * for any T other than GameObject and funnel into the assetType overload, which builds the asset
 * name and runs LoadAssetAsync. LoadAssetAsync serves a cache hit at once; otherwise it loads
 * through RoomAssetBundleManager, caches the result and unloads that bundle. Results come back
 * only through the callback, so these must be run as coroutines.
 */
namespace Allavo.Core
{
    using AssetBundles;
    using System.Collections;
    using UnityEngine;

    public class RoomAssetManager : Amazing.Unity.SingletonMonoBehaviour<RoomAssetManager>
    {
        /// <summary>
        /// Sprite cache keyed by asset name with "_r" appended for reversed sprites, so a sprite
        /// and its reversed form are cached as separate entries.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Sprite> _assetsSpriteDictionary = new System.Collections.Generic.Dictionary<string, Sprite>();
        /// <summary>
        /// Prefab cache keyed by the plain asset name; ClearLoadedAsset empties both caches
        /// together.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, GameObject> _assetsGameObjectDictionary = new System.Collections.Generic.Dictionary<string, GameObject>();

        /// <summary>
        /// Image names are bare digits, while Object names get the "ObjectView_" prefix in
        /// GetAssetName.
        /// </summary>
        public enum AssetType : int
        {
            Image = 0,
            Object,
        }

        /// <summary>
        /// The numeric value becomes the two leading digits of every asset name, e.g. Wall gives
        /// "01".
        /// </summary>
        public enum LocationCategory : int
        {
            Floor = 0,
            Wall = 1,
        }

        public RoomAssetManager()
        {

        }

        public void Startup()
        {

        }

        public IEnumerator LoadAsset<T>(
            RoomAssetManager.LocationCategory locationCategory,
            int id,
            int colorNo,
            int lv,
            System.Action<T> callback)
            where T : UnityEngine.Object
        {
            // Packs the parts into one number: id 5, colorNo 3, lv 1 gives "0050301", which parses
            // to 50301. D3 is only a minimum width, so an id above 999 widens the string and moves
            // the later digits left.
            string idStr = string.Format("{0:D3}{1:D2}{2:D2}", id, colorNo, lv);

            // T of GameObject selects a prefab; any other T is treated as an image.
            RoomAssetManager.AssetType assetType = AssetType.Image;
            if (typeof(T) == typeof(UnityEngine.GameObject))
            {
                assetType = AssetType.Object;
            }

            yield return LoadAsset<T>(assetType,
                                      locationCategory,
                                      int.Parse(idStr),
                                      callback);
        }

        public IEnumerator LoadAsset<T>(
            RoomAssetManager.LocationCategory locationCategory,
            int id,
            int lv,
            System.Action<T> callback)
            where T : UnityEngine.Object
        {
            // Same packing without color: id 5, lv 1 gives "00501", which parses to 501.
            string idStr = string.Format("{0:D3}{1:D2}", id, lv);

            RoomAssetManager.AssetType assetType = AssetType.Image;
            if (typeof(T) == typeof(UnityEngine.GameObject))
            {
                assetType = AssetType.Object;
            }

            yield return LoadAsset<T>(assetType,
                                      locationCategory,
                                      int.Parse(idStr),
                                      callback);
        }

        public IEnumerator LoadAsset<T>(
            RoomAssetManager.LocationCategory locationCategory,
            int id,
            System.Action<T> callback)
            where T : UnityEngine.Object
        {
            RoomAssetManager.AssetType assetType = AssetType.Image;
            if (typeof(T) == typeof(UnityEngine.GameObject))
            {
                assetType = AssetType.Object;
            }

            yield return LoadAsset<T>(assetType,
                                      locationCategory,
                                      id,
                                      callback);
        }

        /// <summary>
        /// Without a location the packed number goes to the single-id overload, which reads the top
        /// two of nine digits as the location. For an id below 1000 the packed value has at most
        /// seven digits, so the location comes out as 00 (Floor).
        /// </summary>
        public IEnumerator LoadAsset<T>(int id, int colorNo, int lv, System.Action<T> callback)
            where T : UnityEngine.Object
        {
            string idStr = string.Format("{0:D3}{1:D2}{2:D2}", id, colorNo, lv);

            yield return LoadAsset<T>(int.Parse(idStr), callback);
        }

        public IEnumerator LoadAsset<T>(int id, int lv, System.Action<T> callback)
            where T : UnityEngine.Object
        {
            // Here id gets seven digits: id 50301, lv 2 gives "005030102", parsed to 5030102. The
            // nine-digit split then gives location 00 and object id 5030102.
            string idStr = string.Format("{0:D7}{1:D2}", id, lv);

            yield return LoadAsset<T>(int.Parse(idStr), callback);
        }

        public IEnumerator LoadAsset<T>(int id, System.Action<T> callback, bool isReverse = false)
            where T : UnityEngine.Object
        {
            RoomAssetManager.AssetType assetType = AssetType.Image;
            if (typeof(T) == typeof(UnityEngine.GameObject))
            {
                assetType = AssetType.Object;
            }

            // Splits a nine-digit combined id: 10050301 pads to "010050301", giving location "01"
            // (Wall) and object id "0050301", i.e. 50301. Any two-digit location is cast to the
            // enum even if it names no member, and GetAssetName formats the number either way.
            string idStr = string.Format("{0:D9}", id);
            string locationStr = idStr.Substring(0, 2);
            string objectIdStr = idStr.Substring(2, 7);
            id = int.Parse(objectIdStr);
            int location = int.Parse(locationStr);
            yield return LoadAsset<T>(assetType,
                                      (RoomAssetManager.LocationCategory)location,
                                      id,
                                      callback,
                                      isReverse);
        }

        public IEnumerator LoadAsset<T>(RoomAssetManager.AssetType assetType, RoomAssetManager.LocationCategory locationCategory, int id, System.Action<T> callback, bool isReverse = false)
            where T : UnityEngine.Object
        {
            // Image, Floor, 50301 gives "000050301"; Object gives "ObjectView_000050301". Any
            // other assetType value leaves the name empty.
            string assetName = GetAssetName(assetType, locationCategory, id);
            yield return LoadAssetAsync<T>(assetName, isReverse, callback);
        }

        private string GetAssetName(RoomAssetManager.AssetType assetType,
                                    RoomAssetManager.LocationCategory locationCategory,
                                    int id)
        {
            string assetName = string.Empty;
            int locationCategoryNum = (int)locationCategory;

            switch (assetType)
            {
                case AssetType.Image:
                    assetName = string.Format("{0:D2}{1:D7}", locationCategoryNum, id);
                    break;
                case AssetType.Object:
                    assetName = string.Format("ObjectView_{0:D2}{1:D7}", locationCategoryNum, id);
                    break;
                default:
                    break;
            }

            return assetName;
        }

        /// <summary>
        /// The Sprite path looks up the cache by name plus the optional "_r", but builds the bundle
        /// name from the file name without it. A reversed sprite is therefore read from the same
        /// bundle, e.g. asset "000050301_r" from "texture_000050301.unity3d".
        /// </summary>
        private IEnumerator LoadAssetAsync<T>(string assetFileName, bool isReverse, System.Action<T> callback) where T : UnityEngine.Object
        {
            // アセットバンドル名
            string assetBundleName = string.Empty;
            string assetName = assetFileName;

            if (typeof(T) == typeof(UnityEngine.Sprite))
            {
                if (isReverse == true)
                {
                    assetName += "_r";
                }

                if (_assetsSpriteDictionary.ContainsKey(assetName))
                {
                    T asset = _assetsSpriteDictionary[assetName] as T;
                    callback(asset);
                    yield break;
                }
                assetBundleName = "texture_" + assetFileName + ".unity3d";
            }

            // The GameObject path adds no suffix for isReverse, and its bundle name is the
            // lower-cased file name, e.g. "objectview_000050301.unity3d".
            if (typeof(T) == typeof(UnityEngine.GameObject))
            {
                if (_assetsGameObjectDictionary.ContainsKey(assetName))
                {
                    T asset = _assetsGameObjectDictionary[assetName] as T;
                    callback(asset);
                    yield break;
                }

                assetBundleName = string.Empty + assetFileName.ToLower() + ".unity3d";
            }

            // ローード.
            var request = RoomAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));

            // A null request ends the coroutine without calling the callback. For a T other than
            // Sprite or GameObject, neither cache was consulted and the bundle name is still empty
            // here.
            if (request == null)
            {
                yield break;
            }

            // Waits for the bundle load to finish before the error check reads its result.
            yield return StartCoroutine(request);

            if (request.IsError() == true)
            {
                // Builds a new run of this same load with the same arguments and passes it to
                // ShowErrorAlert; this path calls no callback itself.
                System.Collections.IEnumerator retryCallBack = LoadAssetAsync<T>(assetFileName, isReverse, callback);
                yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
            }
            else
            {
                T asset = null;

                if (typeof(T) == typeof(UnityEngine.Sprite))
                {
                    // Checked again because another load of the same name may have finished while
                    // this one waited, and Dictionary.Add would throw on the duplicate key.
                    if (_assetsSpriteDictionary.ContainsKey(assetName))
                    {
                        asset = _assetsSpriteDictionary[assetName] as T;
                        callback(asset);
                    }
                    else
                    {
                        asset = request.GetAsset<Sprite>() as T;
                        _assetsSpriteDictionary.Add(assetName, asset as Sprite);
                        callback(asset);

                        // The bundle is unloaded only after an asset's first load; later requests
                        // for it are served from the cache.
                        RoomAssetBundleManager.UnloadAssetBundle(assetBundleName);
                    }
                }
                else if (typeof(T) == typeof(UnityEngine.GameObject))
                {
                    if (_assetsGameObjectDictionary.ContainsKey(assetName))
                    {
                        asset = _assetsGameObjectDictionary[assetName] as T;
                        callback(asset);
                    }
                    else
                    {
                        asset = request.GetAsset<GameObject>() as T;
                        _assetsGameObjectDictionary.Add(assetName, asset as GameObject);
                        callback(asset);

                        RoomAssetBundleManager.UnloadAssetBundle(assetBundleName);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the cached references, so the next request for any asset goes back to its bundle.
        /// </summary>
        public void ClearLoadedAsset()
        {
            _assetsSpriteDictionary.Clear();
            _assetsGameObjectDictionary.Clear();
        }
    }
}
