/*
 * Gives each MonoBehaviour subclass T one shared instance: the first read of Instance searches the
 * scene, and a new object is built only when none is found.
 */
using UnityEngine;

namespace Amazing.Unity
{
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// T is constrained to MonoBehaviour, so the null test uses Unity's overloaded ==. A
        /// destroyed instance therefore reads as null, and Instance looks it up again.
        /// </summary>
        private static T _instance;

        // シーン上の T を探し、無ければ T の名前の GameObject を作って付ける（作ったものはシーンをまたいで残す）
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                        DontDestroyOnLoad(_instance.gameObject);
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Only forces the Instance lookup, so the object exists before its first real use.
        /// </summary>
        public static T CreateInstance()
        {
            return Instance;
        }
    }
}
