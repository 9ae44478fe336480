/*
 * Runs the CP recovery popup for a host MonoBehaviour that lends its coroutines and parent
 * transform. Show creates the popup once, rebuilds one selectable row per recovery option, and
 * uses the stored daily value to decide whether the free full-recovery button appears. Picking a
 * row or the free button closes the popup and starts the recovery API request on the host. The
 * response updates GlobalData, and the registered callback runs once the request completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Domain.Item;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.View.Gadget;
using UnityEngine;

namespace Allavo.View.Common
{
	/// <summary>
	/// CP回復の選択ウィンドウ (1日1回は無料、以降はSスターか回復アイテムを選んで回復)
	/// </summary>
	public class CPRecoveryPopupWindowView
	{
		// 有料回復に使うSスター
		private const int RECOVERY_SSTAR = 10;

		private MonoBehaviour _belong;

		private Transform _parent;

		private PopUpWindow _popUpWindow;

		// 回復に使うものの行 (0: Sスター、ほかは持っている回復アイテム)
		private List<CPRecoverySelectView> _selectViews = new List<CPRecoverySelectView>();

		private Action _callback;

		public bool IsOpenPopUp { get; private set; }

		public CPRecoveryPopupWindowView(MonoBehaviour belong)
		{
			_belong = belong;
			// The popup is parented to the host's parent by default. SetParent only has an effect
			// before the first Show, because the popup is created just once.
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
		public void Show(bool isShortage = true)
		{
			if (_popUpWindow == null)
			{
				_popUpWindow = UIUtil.Instantiate<PopUpWindow>(Resources.Load("Prefabs/Gadget/PopUp") as GameObject, _parent, false);
				_popUpWindow.Initialize();
			}

			GlobalData global = GlobalData.Instance;
			// Recovery is free when the stored daily value differs from today's. After a request,
			// any recoveryCPDaily that the response flags replaces that stored value.
			bool isFree = global.RecoveryCPDaily.daily != TimeUtil.GetDaily(TimeUtil.GetNowDateTime());
			string message = isShortage ? "CPが足りません。\n" : string.Empty;
			message += isFree ? "本日は無料でCPを全回復できます" : "CPの回復に使うものを選んでください";

			// Rows from the previous Show are destroyed first, so reopening the popup does not
			// stack duplicate rows.
			for (int i = 0; i < _selectViews.Count; i++)
			{
				UnityEngine.Object.Destroy(_selectViews[i].gameObject);
			}
			_selectViews.Clear();
			// Id 0, the S star row, is always listed; an item is added only while at least one is
			// held.
			List<int> ids = new List<int> { 0 };
			foreach (RecoveryItem item in global.RecoveryItemList.GetItems())
			{
				if (item.ItemNum > 0)
				{
					ids.Add(item.ItemId);
				}
			}
			foreach (int id in ids)
			{
				CPRecoverySelectView selectView = UIUtil.Instantiate<CPRecoverySelectView>(Resources.Load("Prefabs/Common/CPRecoverySelect") as GameObject, _popUpWindow.transform, false);
				selectView.SetObject(id, OnSelect);
				selectView.LoadAsset(_belong);
				// Item rows are always clickable. The S star row is clickable only when the
				// balance covers RECOVERY_SSTAR: 9 stars disables it, 10 enables it.
				selectView.Button.interactable = id != 0 || global.SStar.GetBalance() >= RECOVERY_SSTAR;
				_selectViews.Add(selectView);
			}

			_popUpWindow.SetButtonOne(false);
			_popUpWindow.SetWindowText(message, 20);
			_popUpWindow.SetTrueButtonActive(isFree);
			_popUpWindow.SetTrueButtonText("無料で回復する", 20);
			// Free recovery sends id 0 with num 0 and isFree set, which the request encodes as 1.
			_popUpWindow.SetTrueOnClickCallback(() => Recover(0, 0, true));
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

		/// <summary>
		/// 選んだもの (0: Sスター、ほかは回復アイテム) を1つ使って回復する
		/// </summary>
		private void OnSelect(int id)
		{
			Recover(id, 1, false);
		}

		private void Recover(int id, int num, bool isFree)
		{
			// The popup is hidden before the request starts, so IsOpenPopUp is already false while
			// the request is in flight.
			Close();
			_belong.StartCoroutine(RequestUserRecoveryCpAPI(id, num, isFree));
		}

		private IEnumerator RequestUserRecoveryCpAPI(int id, int num, bool isFree)
		{
			UserRecoveryCpAPIRequest requestParam = new UserRecoveryCpAPIRequest();
			requestParam.id = id;
			requestParam.num = num;
			requestParam.isFree = isFree ? 1 : 0;
			UserRecoveryCpAPI api = new UserRecoveryCpAPI();
			api.Request(requestParam, (UserRecoveryCpAPIResponse response) =>
			{
				GlobalData global = GlobalData.Instance;
				global.UpdateUser(response.user);
				// S stars and the daily value are replaced only when the response flags them as
				// updated. The user and recovery items are replaced on every response.
				if (response.updateSStar != 0)
				{
					global.UpdateSStar(response.sstar);
				}
				global.RecoveryItemList.UpdateItems(response.recoveryItems);
				if (response.updateRecoveryCPDaily != 0)
				{
					global.UpdateRecoveryCPDaily(response.recoveryCPDaily);
				}
			});
			// Waits frame by frame for IsCompleted; the optional callback then runs once.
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
