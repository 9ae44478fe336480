using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Skill
{
	/// <summary>リーダー技変更APIで使用するレスポンス</summary>
	[Serializable]
	public class CharaChangeLeaderSkillAPIResponse : JsonModel
	{		
		/// <summary>キャラクターID</summary>
		public int charaId;
		
		/// <summary>リーダースキルID</summary>
		public int leaderSkillId;
		
		/// <summary>衣装ID</summary>
		public int costumeId;
		
		/// <summary>所持しているスキル情報IDがフィールド技、打ち上げ、全身と続けて指定されるのでそれをアサインするために配列で受け取る</summary>
		public int[] skillIds;
	}
}
