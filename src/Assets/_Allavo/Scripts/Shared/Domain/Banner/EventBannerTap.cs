/*
 * Sends an event banner tap to the server through EventBannerTapAPI and, when the response
 * arrives, invokes the callback registered through SetCallback. The callback is read only at
 * response time, so it must be set by then; if it is still null, nothing is invoked.
 */
using System;
using UnityEngine;
using Allavo.Infrastructure.WebAPI.Banner;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Scenario;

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
			// No request fields are set here, and the callback ignores the response content.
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
