using System;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲームスタートAPIのリクエストパラメータ</summary>
	[Serializable]
	public class SoccerGameStartAPIRequest : RequestParameter
	{
		/// <summary>消費CP</summary>
		public int costCp;

		/// <summary>作戦ID</summary>
		public int teamId = 1;

		/// <summary>模擬戦相手</summary>
		public int encounterManId = 1;
	}
}
