/*
 * Shows a loading overlay by instantiating a prefab from Resources, and removes it again with
 * Hide.
 */
using UnityEngine;

namespace Allavo.View.Common
{
	public class TapjoyLoadingViewController : ViewController
	{
		private static GameObject _prefab = null;

		public static TapjoyLoadingViewController Show()
		{
			// The prefab is loaded once and kept in a static field shared by all calls; each Show
			// still creates a new copy.
			if (_prefab == null)
			{
				_prefab = Resources.Load("Prefabs/Common/TapjoyLoading") as GameObject;
			}

			var instance = GameObject.Instantiate(_prefab) as GameObject;

			var viewController = instance.GetComponent<TapjoyLoadingViewController>();

			return viewController;
		}

		public void Hide()
		{
			GameObject.Destroy(gameObject);
		}
	}
}
