/*
 * Tutorial tip panel: Show(prefab) instantiates it, and Initialize reparents it without keeping
 * world position and binds the close button. A close hides it, runs the callback and destroys it
 * when isDestroy was set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Tutorial
{
	/// <summary>
	/// チュートリアルのTIPS表示 (閉じるボタンで閉じる)
	/// </summary>
	public class TutorialTipsView : MonoBehaviour
	{
		[SerializeField]
		private Button _closeButton;

		private Action _closeCallback;

		// 閉じたら破棄するか (しなければ Show で再表示できる)
		private bool _isDestroy;

		public static TutorialTipsView Show(GameObject prefab)
		{
			return Instantiate(prefab).GetComponent<TutorialTipsView>();
		}

		public void Initialize(Transform parent, Action closeCallback, bool isDestroy)
		{
			transform.SetParent(parent, false);
			_closeCallback = closeCallback;
			_isDestroy = isDestroy;
			// Clearing first leaves a single handler when Initialize runs again.
			_closeButton.onClick.RemoveAllListeners();
			_closeButton.onClick.AddListener(OnClickCloseButton);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		private void OnClickCloseButton()
		{
			gameObject.SetActive(false);
			_closeCallback();
			if (_isDestroy)
			{
				Destroy(gameObject);
			}
		}
	}
}
