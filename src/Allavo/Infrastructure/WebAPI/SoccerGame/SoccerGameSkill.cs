using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.SoccerGame
{
	/// <summary>サッカーゲームスキル情報</summary>
	[Serializable]
	public class SoccerGameSkillCharaDataResponse : JsonModel
	{
		/// <summary>キャラID</summary>
		public int charaId;

		/// <summary>スキルID</summary>
		public int skillId;
		
	}
}
