/*
 * Wraps an Android Java singleton that reports whether the app was opened through a URL scheme and
 * which parameters came with it. Init must run first. Until it has fetched the instance, the
 * queries return false or null and the delete does nothing.
 */
namespace Allavo.Core
{
    using Allavo.Data.Master;

    using UnityEngine;

    public class URLSchemeReader
    {
        static AndroidJavaObject _clsObj = null;

        public URLSchemeReader()
        {

        }

        public static void Init()
        {
            // GetInstance is called statically on this Java class, and the object it returns backs
            // every later call.
            AndroidJavaClass cls = new AndroidJavaClass("jp.co.amazing.amz1602jar.amz1602Activity");
            if (cls != null)
            {
                _clsObj = cls.CallStatic<AndroidJavaObject>("GetInstance");
            }
        }

        /// <summary>
        /// URLScheme起動されたかどうかを確認する
        /// </summary>
        /// <returns></returns>
        public static bool ExistURLSchemeData()
        {
            bool result = false;
            if (_clsObj != null)
            {
                // Asks the Java side whether URL scheme data is currently stored.
                result = _clsObj.Call<bool>("existURLSchemeData");
            }
            return result;
        }

        /// <summary>
        ///  URLScheme起動された時パラメータを取得する
        /// </summary>
        /// <returns></returns>
        public static string GetURLSchemeParam(string key)
        {
            string result = null;
            if (_clsObj != null)
            {
                // Returns null before Init; otherwise whatever the Java side returns for the key.
                result = _clsObj.Call<string>("getURLSchemeParam", key);
            }
            return result;
        }

        /// <summary>
        /// URLScheme起動された時パラメータをクリアする
        /// </summary>
        public static void DeleteURLSchemeData()
        {
            if (_clsObj != null)
            {
                _clsObj.Call("deleteURLSchemeData");
            }
        }
    }
}
