using System;
using UnityEngine;
using Allavo.UI;
using Allavo.Infrastructure.WebAPI.Banner;
using Allavo.Data.Master;
using Allavo.Domain.SelectionBox;
using Allavo.Domain.Core;
using Allavo.Domain.Scenario;
using Allavo.Domain.AppInstanceData;
using Allavo.Domain.Collection.Background;
using Allavo.Domain.UI.Other;
using Allavo.Domain.UnitReward;
using Allavo.UI.Game;
using Allavo.UI.Common;

namespace Allavo.Domain.Banner
{
	public class EventBannerTap
	{
		//========================================
		// private変数
		//========================================

		private Action _callback;

		//========================================
		// 各種処理
		//========================================

		public EventBannerTap ()
		{
		}

		
		//========================================
		// API
		//========================================
		
		// イベントバナーのタップを送信
		public void RequestStoryScenarioAPI ()
		{
			EventBannerTapAPIRequest request = new EventBannerTapAPIRequest ();
			EventBannerTapAPI api = new EventBannerTapAPI ();
			api.Request (request, CallbackEventBannerTapAPI);
		}

		private void CallbackEventBannerTapAPI (EventBannerTapAPIResponse response)
		{
			if (_callback != null) 
			{
				_callback ();
			}
		}

		//========================================
		// Set処理
		//========================================

		public void SetCallback (Action callback)
		{
			_callback = callback;
		}
	}
}
