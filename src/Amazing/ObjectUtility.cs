/*
 * Helpers that find a child GameObject by relative path and destroy all children of an object;
 * both return quietly when the object is null.
 */
using UnityEngine;

namespace Amazing
{
    public static class ObjectUtility
    {
        // obj からの相対パス("Canvas/Top" など)で子オブジェクトを探す。無ければ null
        public static GameObject GetFindGameObjFormPath(GameObject obj, string path)
        {
            if (obj == null) return null;
            // Transform.Find accepts slash-separated paths and searches only beneath obj, not the
            // whole scene.
            Transform child = obj.transform.Find(path);
            return child == null ? null : child.gameObject;
        }

        // 子オブジェクトを全て破棄する
        public static void DeleteChildAll(GameObject obj)
        {
            if (obj == null) return;
            Transform parent = obj.transform;
            // Runs from the last child down because each SetParent(null) removes a child and would
            // shift the indices of later ones.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                GameObject child = parent.GetChild(i).gameObject;
                // Detaching first matters because Destroy is deferred to the end of the frame;
                // without it, childCount would still count the dying children this frame.
                child.transform.SetParent(null);
                Object.Destroy(child);
            }
        }
    }
}
