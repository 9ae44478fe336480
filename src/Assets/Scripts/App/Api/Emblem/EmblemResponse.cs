/*
 * Holds one emblem's id and its newFlag integer as parsed from server JSON.
 */
using System;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;

namespace Allavo.Infrastructure.WebAPI.Emblem
{
	[Serializable]
	public class EmblemResponse : JsonModel
	{
		public int emblemId;
		public int newFlag; // userEmblemの情報
	}
}
