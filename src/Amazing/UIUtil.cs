/*
 * Extension wrappers around Object.Instantiate that clone a prefab under a parent, one returning
 * the clone and the other a component on it.
 */
using UnityEngine;

namespace Amazing
{
    public static class UIUtil
    {
        // prefab を parent の子として複製する
        public static T Instantiate<T>(this T prefab, Transform parent, bool worldPositionStays = true) where T : Object
        {
            return Object.Instantiate(prefab, parent, worldPositionStays);
        }

        // GameObject の prefab を複製し、付いている T を返す
        public static T Instantiate<T>(this GameObject prefab, Transform parent, bool worldPositionStays = true) where T : Component
        {
            GameObject obj = Object.Instantiate(prefab, parent, worldPositionStays);
            // GetComponent returns null when the clone has no T, and the clone itself stays in the
            // scene.
            return obj.GetComponent<T>();
        }
    }
}
