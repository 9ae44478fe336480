/*
 * Holds one skill ID with its duplicate count, filled either from JSON or from a comma-separated
 * "id,count" string.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Skill
{
	/// <summary>スキル情報のレスポンス</summary>
	[Serializable]
	public class SkillResponse : JsonModel
	{
		/// <summary>スキルID</summary>
		public int skillId;
		
		/// <summary>重複数</summary>
		public int duplicateCount;
		
		/// <summary>文字列レスポンスから値を取得して、メンバに適切な値にセットする</summary>
		/// <param name="response">文字列レスポンス</param>
		public void SetFromStrResponse(string response)
		{
			// カンマ区切りで取得
			var num = response.Split(','); 
			// For "105,3", skillId becomes 105 and duplicateCount becomes 3.
			this.skillId = int.Parse(num[0]);
			// Throws if the text has no second part or either part is not an integer.
			this.duplicateCount = int.Parse(num[1]);
		}
	}
}
