/*
 * A name-change dialog that pre-fills the current name and sends the trimmed input to the server.
 * It closes only when the server accepts the name; a rejected name keeps it open with an error
 * line. Callers can poll IsShow to learn when the dialog has closed.
 */
using System.Collections;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// ユーザー名変更 (初回のクラブルームでは閉じられない)
	/// </summary>
	public class UserNameChangeView : MonoBehaviour
	{
		[SerializeField]
		private InputField _nameInputField;

		[SerializeField]
		private Button _closeButton;

		[SerializeField]
		private Text _errorText;

		public bool IsShow { get { return gameObject.activeSelf; } }

		/// <summary>
		/// 表示 (isClose: 変更せずに閉じられるか)
		/// </summary>
		public void Show(bool isClose)
		{
			_nameInputField.text = GlobalData.Instance.User.Name;
			// When isClose is false, no close button is shown, so only an accepted name change
			// closes the dialog.
			_closeButton.gameObject.SetActive(isClose);
			_errorText.gameObject.SetActive(false);
			gameObject.SetActive(true);
		}

		public void OnClickDecideButton()
		{
			AudioManager.Instance.PlaySE(DefineSE.CONFIRM);
			string name = _nameInputField.text.Trim();
			// Input that is blank or only whitespace sends no request.
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			StartCoroutine(RequestUserChangeNameAPI(name));
		}

		public void OnClickCloseButton()
		{
			AudioManager.Instance.PlaySE(DefineSE.CANCEL);
			gameObject.SetActive(false);
		}

		private IEnumerator RequestUserChangeNameAPI(string name)
		{
			UserChangeNameAPIRequest requestParam = new UserChangeNameAPIRequest();
			requestParam.name = name;
			UserChangeNameAPI api = new UserChangeNameAPI();
			api.Request(requestParam, (UserChangeNameAPIResponse response) =>
			{
				// ret が 0 以外は使えない名前
				if (response.ret != 0)
				{
					_errorText.text = "この名前は使用できません";
					_errorText.gameObject.SetActive(true);
					return;
				}
				GlobalData global = GlobalData.Instance;
				global.User.SetUserName(name);
				// The response's user save is written to the save list only when its saveId is
				// nonzero.
				if (response.userSaveResponse.saveId != 0)
				{
					global.UserSaveList.UpdateUserSave(response.userSaveResponse);
				}
				gameObject.SetActive(false);
			});
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}
	}
}
