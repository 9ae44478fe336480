/*
 * Holds one costume's level, exp, bond, stats, rate and duplicate count. SetFromStrResponse fills
 * it from one comma-separated string in the field order.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Costume
{
	/// <summary>衣装情報のレスポンス</summary>
	[Serializable]
	public class CostumeResponse : JsonModel
	{
		public int costumeId;
		public int lv;
		public int exp;
		public int allavo;
		public int shoot;
		public int dribble;
		public int pass;
		public int defense;
		public int percent;
		public int duplicateCount;

		/// <summary>文字列レスポンスから値を取得して、メンバに適切な値にセットする</summary>
		/// <param name="response">文字列レスポンス (上のメンバの順にカンマ区切り)</param>
		public void SetFromStrResponse(string response)
		{
			// "101,3,250,40,12,8,9,7,30,2" gives costumeId 101, lv 3 and so on up to
			// duplicateCount 2. Fewer than ten parts throws IndexOutOfRangeException, and extra
			// parts are ignored.
			var num = response.Split(',');
			// int.Parse throws on a non-numeric part. Fields are set one by one, so earlier fields
			// keep their new values if a later part fails.
			this.costumeId = int.Parse(num[0]);
			this.lv = int.Parse(num[1]);
			this.exp = int.Parse(num[2]);
			this.allavo = int.Parse(num[3]);
			this.shoot = int.Parse(num[4]);
			this.dribble = int.Parse(num[5]);
			this.pass = int.Parse(num[6]);
			this.defense = int.Parse(num[7]);
			this.percent = int.Parse(num[8]);
			this.duplicateCount = int.Parse(num[9]);
		}
	}
}
