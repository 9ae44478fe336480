/*
 * Debug-menu panel with two server calls. One adds exchange points and stores the returned total
 * in GlobalData. The other resets exchange counts for an entered exchange id and stores the
 * returned list.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Scene;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;

namespace Allavo.View.DebugMenu
{
	public class DebugMenuExchangeView : DebugMenuViewBase
	{
		[SerializeField]
		InputField _exchangePointInputField;
		[SerializeField]
		InputField _exchangeIdInputField;

		public override void InitView (DebugMenuScene root)
		{
			base.InitView (root);
		}

		public void OnClickAddExchangePointButton()
		{
			var globalData = GlobalData.Instance;

			// Stays 0 when GlobalData has no exchange point yet, so the message then reads e.g.
			// 0->500.
			int beforeExchangePoint = 0;
			if (globalData.ExchangePoint != null)
			{
				beforeExchangePoint = globalData.ExchangePoint.Point;
			}

			var exchangePointStr = _exchangePointInputField.text;

			var request = new DebugExchangeAddExchangePointAPIRequest();
			// The field must hold integer text; int.Parse throws otherwise and no request is made.
			request.exchangePoint = int.Parse (exchangePointStr);

			var api = new DebugExchangeAddExchangePointAPI();
			api.Request (request, (response) => {
				globalData.UpdateExchangePoint(response.exchangePoint);

				var message = string.Format ("交換Pを加算しました({0}->{1})", beforeExchangePoint, response.exchangePoint);
				_root.SetDebugInfoTextSuccess (message);
			});
		}

		public void OnClickResetExchangeNumButton()
		{
			var exchangeIdStr = _exchangeIdInputField.text;

			var request = new DebugExchangeResetExchangeNumAPIRequest();
			request.exchangeId = int.Parse (exchangeIdStr);

			var api = new DebugExchangeResetExchangeNumAPI();
			api.Request (request, (response) => {
				// The response carries a list of exchange counts, and the whole list is passed to
				// GlobalData rather than a single entry for exchangeId.
				var globalData = GlobalData.Instance;
				globalData.UpdateExchangeNumList(response.exchangeNums);

				var message = string.Format ("交換回数をリセット加算しました");
				_root.SetDebugInfoTextSuccess (message);
			});
		}
	}
}
