/*
 * Switches a button between on and off looks by activating one of two objects, each with its own
 * label. SetOn and SetOff always set both objects, so exactly one is shown after either call.
 * SetButtonAction replaces all click listeners rather than adding another one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Allavo.View.Gadget
{
	/// <summary>
	/// 選択中(On)と非選択(Off)の見た目を切り替えるボタン (タブ等)
	/// </summary>
	public class SwitchButton : MonoBehaviour
	{
		[SerializeField]
		private Button _button;

		[SerializeField]
		private GameObject _onObject;
		[SerializeField]
		private Text _onText;

		[SerializeField]
		private GameObject _offObject;
		[SerializeField]
		private Text _offText;

		public Button Button { get { return _button; } }
		public Text OnText { get { return _onText; } }
		public Text OffText { get { return _offText; } }

		public void SetButtonAction(UnityAction action)
		{
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(action);
		}

		public void SetOn()
		{
			_onObject.SetActive(true);
			_offObject.SetActive(false);
		}

		public void SetOff()
		{
			_onObject.SetActive(false);
			_offObject.SetActive(true);
		}
	}
}
