using UnityEngine;

namespace Amazing.Unity
{
    public static class ComponentExtensions
    {
        // prefab.Instantiate(parent, false) の形で prefab を parent の子として複製する
        public static T Instantiate<T>(this T prefab, Transform parent, bool worldPositionStays) where T : Component
        {
            return UIUtil.Instantiate(prefab, parent, worldPositionStays);
        }
    }
}
