using UnityEngine;

namespace Amazing.Unity
{
    // prefab.Instantiate(parent, false) の形で prefab を parent の子として複製する
    public static class InstantiateExtensions
    {
        public static T Instantiate<T>(this T prefab, Transform parent, bool worldPositionStays) where T : Component
        {
            return UIUtil.Instantiate(prefab, parent, worldPositionStays);
        }

        // GameObject の prefab を複製し、付いている T を返す
        public static T Instantiate<T>(this GameObject prefab, Transform parent, bool worldPositionStays) where T : Component
        {
            return UIUtil.Instantiate<T>(prefab, parent, worldPositionStays);
        }
    }
}
