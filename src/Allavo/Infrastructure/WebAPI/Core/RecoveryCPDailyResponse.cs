/*
 * Holds, as a string, the day the CP recovery was last used, so the client can compare days
 * without parsing times.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Core
{
	/// <summary>その日のCP回復を使った日 (TimeUtil.GetDaily の形)</summary>
	[Serializable]
	public class RecoveryCPDailyResponse : JsonModel
	{
		public string daily;
	}
}
