/*
 * Holds one owned character's level, stats, worn costume and three skill slots as JsonUtility
 * fills them from server JSON.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Chara
{
	/// <summary>キャラ情報のレスポンス</summary>
	[Serializable]
	public class CharaResponse : JsonModel
	{
		public int charaId;
		public int lv;
		public int maxLv;
		public int exp;
		public int shoot;
		public int dribble;
		public int pass;
		public int defense;
		public int costumeId;
		/// <summary>
		/// Two field skill slots and one bench skill slot, each stored as an id.
		/// </summary>
		public int fieldSkillId1;
		public int fieldSkillId2;
		public int benchSkillId;
	}
}
