/*
 * Wraps one banner entry from a server response, exposing its ID, image path, type, parameter,
 * sort order and start and end times as read-only properties. Each property reads through to the
 * wrapped response object.
 */
using System;
using Allavo.Infrastructure.WebAPI.Banner;
using Allavo.Domain;
using Allavo.Domain.Core;
using Allavo.Domain.Banner;
using Allavo.Domain.Scenario;


namespace Allavo.Domain.Banner
{
	/// <summary>
	/// バナー情報
	/// </summary>
	public class MasterBanner
	{
		private MasterBannerResponse _response;
		
		public MasterBanner (MasterBannerResponse response)
		{
			_response = response;
		}
		
		public Int32 BannerId {
			get { return _response.bannerId; }
		}
		
		public String ImagePath {
			get{ return _response.imagePath; }
		}
		
		public Int32 BannerType {
			get{ return _response.bannerType; }
		}
		
		public String Param {
			get{ return _response.param; }
		}
		
		public Int32 Sort {
			get{ return _response.sort; }
		}
		
		public Int64 StartTime {
			get{ return _response.startTime; }
		}
		
		public Int64 EndTime {
			get{ return _response.endTime; }
		}
	}
}
