/*
 * Wraps banner responses and returns them ordered by Sort, optionally dropping banners whose end
 * time has passed.
 */
using System;
using Allavo.Infrastructure.WebAPI.Banner;
using System.Collections.Generic;
using System.Linq;
using Allavo.Domain.Core;
using Allavo.Domain.Scenario;


namespace Allavo.Domain.Banner
{
	public class MasterBannerList
	{	
		private List<MasterBanner> _masterBanners = new List<MasterBanner> ();

		public MasterBannerList (MasterBannerResponse[] responses)
		{
			for (int idx = 0; idx < responses.Length; ++idx) 
			{
				_masterBanners.Add (new MasterBanner (responses [idx]));
			}
		}
		
		public int GetCount ()
		{
			return _masterBanners.Count ();
		}
		
		public List<MasterBanner> GetSortedMasterBanners ()
		{
			var masterBanners = _masterBanners.OrderBy (masterBanner => masterBanner.Sort).ToList ();
			return masterBanners;
		}
		
		public List<MasterBanner> GetSortedMasterBanners (Int64 nowTime)
		{
			// Only EndTime is compared, and a banner ending exactly at nowTime is kept. OrderBy is
			// stable, so equal Sort values keep their received order.
			var masterBanners = _masterBanners.Where (masterBanner => masterBanner.EndTime >= nowTime).OrderBy (masterBanner => masterBanner.Sort).ToList ();
			return masterBanners;
		}
		
		/// <summary>
		/// APIから最新のバナーリクエストの値で更新
		/// </summary>
		public void UpdateResponses (MasterBannerResponse[] responses)
		{
			// An empty array leaves the current banners in place rather than clearing them.
			if (responses.Length == 0) {
				return;
			}
			_masterBanners.Clear ();
			for (int idx = 0; idx < responses.Length; ++idx) {
				_masterBanners.Add (new MasterBanner (responses [idx]));
			}
		}
	}
}
