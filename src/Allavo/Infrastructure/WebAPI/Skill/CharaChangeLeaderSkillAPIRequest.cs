using System;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Skill
{
	/// <summary>リーダー技変更APIのパラメータ</summary>
	[Serializable]
	public class CharaChangeLeaderSkillAPIRequest : RequestParameter
	{
		/// <summary>キャラクターID</summary>
		public int charaId;
		
		/// <summary>リーダー技変更で設定するフィールド技ID</summary>
		public int fieldSkillId;
		
		/// <summary>リーダー技変更で設定するフィールド技のレベル</summary>
		public int fieldSkillNum;
		
		/// <summary>リーダー技変更で設定する最大３つの全身技IDが格納されたカンマ区切り文字列</summary>
		public string skillIds;
	}
}
