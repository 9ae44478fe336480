/*
 * Creates a network loading overlay from a prefab that is loaded once and cached in a static
 * field. Each Show makes a new instance and returns its controller; Hide destroys that instance.
 */
using UnityEngine;

namespace Allavo.View.Common
{
    public class NetworkLoadingViewController : ViewController
    {
        private static GameObject _prefab = null;

        public static NetworkLoadingViewController Show()
        {
            if (_prefab == null)
            {
                _prefab = Resources.Load("Prefabs/Common/NetworkLoading") as GameObject;
            }
            GameObject gameObject = Instantiate(_prefab);
            var controller = gameObject.GetComponent<NetworkLoadingViewController>();
            return controller;
        }

        public void Hide()
        {
            Destroy(gameObject);
        }
    }
}
