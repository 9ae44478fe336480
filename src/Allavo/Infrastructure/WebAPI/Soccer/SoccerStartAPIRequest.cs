using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Soccer
{
	/// <summary>サッカースタートAPIのリクエストパラメータ</summary>
	[SerializeField]
	public class SoccerStartAPIRequest : RequestParameter
	{
		// ストーリーＩＤ
		public int story_id = 10101;
	}
}
