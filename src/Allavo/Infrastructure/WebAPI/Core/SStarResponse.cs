/*
 * Holds a free and a paid star balance as two separate ints parsed from JSON.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Core
{
	/// <summary>スター(無償・有償)のレスポンス</summary>
	[Serializable]
	public class SStarResponse : JsonModel
	{
		public int freeSStar;
		public int paySStar;
	}
}
