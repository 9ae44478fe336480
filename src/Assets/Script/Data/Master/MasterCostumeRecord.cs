/*
 * Holds one costume row with eighteen fixed columns, from ID and rarity through stats, skills,
 * duplicate settings and background. It also has an optional nineteenth column giving the book
 * open time. All fixed columns except name and description are parsed with int.Parse.
 */
using System;

using Allavo.Domain.Core;

namespace Allavo.Data.Master
{
	public class MasterCostumeRecord
	{
		public MasterCostumeRecord(string[] data)
        {
			this.costumeId = int.Parse(data[0]);
			this.rarity = int.Parse(data[1]);
			this.charaId = int.Parse(data[2]);
			this.month = int.Parse(data[3]);
			this.no = int.Parse(data[4]);
			this.name = data[5];
			this.description = data[6];
			this.shoot = int.Parse(data[7]);
			this.dribble = int.Parse(data[8]);
			this.pass = int.Parse(data[9]);
			this.defense = int.Parse(data[10]);
			this.leaderSkillId = int.Parse(data[11]);
			this.benchSkillId = int.Parse(data[12]);
			this.wazaId = int.Parse(data[13]);
			this.duplicateType = int.Parse(data[14]);
			this.duplicateId = int.Parse(data[15]);
			this.duplicateNum = int.Parse(data[16]);
			this.bg = int.Parse(data[17]);

			// 追加項目なのでデータがない場合は0
			this.bookOpenTime = (data.Length > 18) ? Amazing.TimeUtil.ToUnixTime(data[18]) : 0;
        }

		public int costumeId
        {
			get; private set;
		}

		public int rarity
        {
			get; private set;
		}

		public int charaId
        {
			get; private set;
		}

		public int month
        {
			get; private set;
		}

		public int no
        {
			get; private set;
		}

		public string name
        {
			get; private set;
		}

		string _description;
		public string description
        {
			// Literal backslash-n pairs become real newlines on each read.
			get{ return this._description.Replace("\\n", "\n"); }
			private set{ this._description = value; }
		}

		public int shoot
        {
			get; private set;
		}

		public int dribble
        {
			get; private set;
		}

		public int pass
        {
			get; private set;
		}

		public int defense
        {
			get; private set;
		}

		public int leaderSkillId
        {
			get; private set;
		}

		public int benchSkillId
        {
			get; private set;
		}

		public int wazaId
        {
			get; private set;
		}

 		public int duplicateType
        {
			get; private set;
		}

		public int duplicateId
        {
			get; private set;
		}

		public int duplicateNum
        {
			get; private set;
		}

		public int bg
        {
			get; private set;
		}

		public long bookOpenTime
        {
			get; private set;
		}

		/** 一枚絵持っているコスチュームかどうか */
		public bool IsCGRarity{
			get
			{
				// Any rarity of 2 or more counts as having the illustration; rarity 1 or lower
				// does not.
				return this.rarity > 1;
			}
		}
	}
}
