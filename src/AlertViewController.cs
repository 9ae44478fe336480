/*
 * Builds an alert dialog from a prefab that is loaded from Resources once and then cached, fills
 * in its title, message and up to two buttons, and returns the controller. Each button's click
 * first destroys the whole dialog and then runs the caller's callback, if one was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アラートビュー (タイトル、メッセージ、OK/キャンセルボタン)
/// </summary>
public class AlertViewController : ViewController
{
	/// <summary>
	/// エラーコード
	/// </summary>
	public static class ERROR_TYPE
	{
		public const int NET_ERROR = 10000016;
	}

	/// <summary>
	/// Stays null until the first Show; a later Show reuses the loaded prefab.
	/// </summary>
	private static GameObject _prefab = null;

	[SerializeField] private Text _titleText;
	[SerializeField] private Text _messageText;
	[SerializeField] private Button _okButton;
	[SerializeField] private Text _okButtonText;
	[SerializeField] private Button _cancelButton;
	[SerializeField] private Text _cancelButtonText;

	public static AlertViewController Show(string title, string message, AlertViewOptions options)
	{
		if (_prefab == null) {
			_prefab = Resources.Load("Prefabs/Common/AlertView") as GameObject;
		}
		GameObject obj = GameObject.Instantiate(_prefab);
		AlertViewController con = obj.GetComponent<AlertViewController>();
		con.UpdateContent(title, message, options);
		return con;
	}

	/// <summary>
	/// 表示内容を設定する (ボタンのタイトルが無ければそのボタンは出さない)
	/// </summary>
	public void UpdateContent(string title, string message, AlertViewOptions options)
	{
		_titleText.text = title;
		_messageText.text = message;
		SetButton(_okButton, _okButtonText, options.okButtonTitle, options.okButtonDelegate);
		SetButton(_cancelButton, _cancelButtonText, options.cancelButtonTitle, options.cancelButtonDelegate);
	}

	private void SetButton(Button button, Text text, string title, Action callback)
	{
		// Only a null title hides the button; an empty string still shows it.
		button.gameObject.SetActive(title != null);
		text.text = title;
		// Clearing old listeners lets UpdateContent run again on a dialog already shown without
		// one click calling two callbacks.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() =>
		{
			// 押されたら閉じてから呼ぶ
			Destroy(gameObject);
			if (callback != null) {
				callback();
			}
		});
	}
}
