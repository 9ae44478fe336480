using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// データロード中コントローラー
	/// </summary>
	public class DataLoadingViewController : ViewController
	{
		/// <summary>
		/// Preafbファイル
		/// </summary>
		private static GameObject _prefab = null;

		/// <summary>
		/// インスタンス
		/// </summary>
		private static DataLoadingViewController _instance;

		/// <summary>
		/// オーバーレイ
		/// </summary>
		private static Image _overlay;

		/// <summary>
		/// 表示する
		/// </summary>
		/// <returns></returns>
		public static DataLoadingViewController Show()
		{
			// Only one loading view exists at a time. A second Show returns null, so callers must
			// check for null before calling Hide.
			if (_instance != null) {
				// 既に生成されていたら何もしない
				return null;
			}

			if (_prefab == null) {
				// The prefab is cached in a static field and loaded only once per run.
				_prefab = Resources.Load("Prefabs/Common/DataLoading") as GameObject;
			}
			GameObject obj = GameObject.Instantiate(_prefab);
			_instance = obj.GetComponent<DataLoadingViewController>();
			_overlay = obj.transform.FindChild("Overlay").GetComponent<Image>();
			return _instance;
		}

		/// <summary>
		/// 非表示にする
		/// </summary>
		public void Hide()
		{
			// The statics are cleared before Destroy so the next Show creates a fresh view.
			_instance = null;
			_overlay = null;
			GameObject.Destroy(this.gameObject);
		}

		/// <summary>
		/// RaycastTargetの有効無効設定
		/// </summary>
		/// <param name="active"></param>
		public void SetActiveRaycastTarget(bool active)
		{
			// Once Hide has cleared the overlay, this call does nothing.
			if (_overlay == null) {
				return;
			}
			_overlay.raycastTarget = active;
		}
	}
}
