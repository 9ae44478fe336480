/*
 * Defines the JSON response of the album event load, which carries an array of master events and
 * an array of event map info.
 */
using System;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Event;
using Allavo.Infrastructure.WebAPI.EventMap;

namespace Allavo.Infrastructure.WebAPI.Album
{
	/// <summary>アルバムイベント情報取得のレスポンス</summary>
	[Serializable]
	public class AlbumLoadEventAPIResponse : JsonModel
	{
		public MasterEventResponse[] events;
		public EventMapInfoResponse[] eventMapInfos;
	}
}
