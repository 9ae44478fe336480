using System;
using System.Collections;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.View.Gadget;
using UnityEngine;

namespace Allavo.View.Common
{
	/// <summary>
	/// CP回復の確認ウィンドウ (1日1回は無料、以降はSスターで全回復)
	/// </summary>
	public class CPRecoveryPopupWindowView
	{
		// 有料回復に使うSスター
		private const int RECOVERY_SSTAR = 10;

		private MonoBehaviour _belong;

		private Transform _parent;

		private PopUpWindow _popUpWindow;

		private Action _callback;

		public bool IsOpenPopUp { get; private set; }

		public CPRecoveryPopupWindowView(MonoBehaviour belong)
		{
			_belong = belong;
			_parent = belong.transform.parent;
		}

		public void SetParent(Transform parent)
		{
			_parent = parent;
		}

		public void SetCallbackUserRecoveryCpAPI(Action callback)
		{
			_callback = callback;
		}

		/// <summary>
		/// 表示 (isShortage: CPが足りなくて開いたとき)
		/// </summary>
		public void Show(bool isShortage = false)
		{
			if (_popUpWindow == null)
			{
				_popUpWindow = UIUtil.Instantiate<PopUpWindow>(Resources.Load("Prefabs/Gadget/PopUp") as GameObject, _parent, false);
				_popUpWindow.Initialize();
			}

			GlobalData global = GlobalData.Instance;
			bool isFree = global.RecoveryCPDaily.daily != TimeUtil.GetDaily(TimeUtil.GetNowDateTime());
			string message = isShortage ? "CPが足りません。\n" : string.Empty;
			bool canRecovery = isFree || global.SStar.GetBalance() >= RECOVERY_SSTAR;
			if (isFree)
			{
				message += "本日は無料でCPを全回復できます";
			}
			else if (canRecovery)
			{
				message += string.Format("Sスター{0}個でCPを全回復します", RECOVERY_SSTAR);
			}
			else
			{
				message += "Sスターが足りません";
			}

			_popUpWindow.SetButtonOne(false);
			_popUpWindow.SetWindowText(message, 20);
			_popUpWindow.SetTrueButtonActive(canRecovery);
			_popUpWindow.SetTrueButtonText("回復する", 20);
			_popUpWindow.SetTrueOnClickCallback(() =>
			{
				Close();
				_belong.StartCoroutine(RequestUserRecoveryCpAPI(isFree));
			});
			_popUpWindow.SetFalseButtonText("やめる", 20);
			_popUpWindow.SetFalseOnClickCallback(Close);
			_popUpWindow.UpdatePopUp(true);
			IsOpenPopUp = true;
		}

		private void Close()
		{
			_popUpWindow.UpdatePopUp(false);
			IsOpenPopUp = false;
		}

		private IEnumerator RequestUserRecoveryCpAPI(bool isFree)
		{
			UserRecoveryCpAPIRequest requestParam = new UserRecoveryCpAPIRequest();
			requestParam.isFree = isFree ? 1 : 0;
			UserRecoveryCpAPI api = new UserRecoveryCpAPI();
			api.Request(requestParam, (UserRecoveryCpAPIResponse response) =>
			{
				GlobalData global = GlobalData.Instance;
				global.UpdateUser(response.user);
				if (response.updateSStar != 0)
				{
					global.UpdateSStar(response.sstar);
				}
			});
			while (!api.IsCompleted)
			{
				yield return null;
			}
			if (_callback != null)
			{
				_callback();
			}
		}
	}
}
