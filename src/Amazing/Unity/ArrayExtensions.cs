/*
 * In-place sorting of arrays by one or two keys, using LINQ ordering so equal keys keep their
 * original order.
 */
using System;
using System.Linq;

namespace Amazing.Unity
{
    public static class ArrayExtensions
    {
        // キーで安定ソートする (isDescending: 降順)
        public static void Sort<T, TKey>(this T[] array, Func<T, TKey> keySelector, bool isDescending)
        {
            var sorted = isDescending ? array.OrderByDescending(keySelector) : array.OrderBy(keySelector);
            // OrderBy is lazy and reads the array while enumerating, so the result is materialized
            // with ToArray before being copied back over the same array.
            sorted.ToArray().CopyTo(array, 0);
        }

        // 第1キー、同値なら第2キーで安定ソートする
        public static void Sort<T, TKey1, TKey2>(this T[] array, Func<T, TKey1> keySelector1, Func<T, TKey2> keySelector2, bool isDescending1, bool isDescending2 = false)
        {
            var sorted = isDescending1 ? array.OrderByDescending(keySelector1) : array.OrderBy(keySelector1);
            // The second key only breaks ties of the first, and its direction is set
            // independently.
            sorted = isDescending2 ? sorted.ThenByDescending(keySelector2) : sorted.ThenBy(keySelector2);
            sorted.ToArray().CopyTo(array, 0);
        }
    }
}
