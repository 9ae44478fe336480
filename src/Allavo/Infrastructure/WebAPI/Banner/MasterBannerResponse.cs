/*
 * Holds one banner master row as JsonUtility fills it from server JSON; ClubroomLoadAPIResponse
 * carries these in its masterBanners array.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Banner
{
	/// <summary>バナーのマスタのレスポンス</summary>
	[Serializable]
	public class MasterBannerResponse : JsonModel
	{
		public int bannerId;
		public string imagePath;
		public int bannerType;
		public string param;
		public int sort;
		public long startTime;
		public long endTime;
	}
}
