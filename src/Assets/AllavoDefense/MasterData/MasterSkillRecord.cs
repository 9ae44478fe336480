/*
 * Holds one skill row plus the constants and derived flags used to interpret it. The string-array
 * constructor maps columns 0 to 14 by position and reads an optional sixteenth column as
 * BookOpenTime through TimeUtil.ToUnixTime. The parameterless constructor backs the shared
 * NullMasterSkillRecord. The boolean properties classify Target, CalcType and Type by comparing
 * them with the constants declared here.
 */
using Amazing;

namespace Allavo.Data.Master
{
    public class MasterSkillRecord
    {
        /// <summary>
        /// Targets 1 to 6 are on the own team and 7 to 11 on the enemy team. IsValueUp and
        /// IsValueDown test exactly these two ranges, so new target codes must keep them
        /// contiguous.
        /// </summary>
        public const int TARGET_MYSELF = 1;
        public const int TARGET_MY_TEAM_FW = 2;
        public const int TARGET_MY_TEAM_MF = 3;
        public const int TARGET_MY_TEAM_DF = 4;
		public const int TARGET_MY_TEAM_GK = 5;
        public const int TARGET_MY_TEAM_ALL = 6;
        public const int TARGET_ENEMY_TEAM_FW = 7;
        public const int TARGET_ENEMY_TEAM_MF = 8;
        public const int TARGET_ENEMY_TEAM_DF = 9;
		public const int TARGET_ENEMY_TEAM_GK = 10;
        public const int TARGET_ENEMY_TEAM_ALL = 11;

        /// <summary>
        /// Codes for the Status column; StatusType below aliases only the first four.
        /// </summary>
        public const int STATUS_SHOOT = 1;
		public const int STATUS_DRIBBLE = 2;
		public const int STATUS_PASS = 3;
		public const int STATUS_DEFENSE = 4;
		public const int STATUS_EXP = 5;
		public const int STATUS_STYLE_EXP = 6;
		public const int STATUS_ALLAVO_USER = 7;
		public const int STATUS_ALLAVO_CHARA = 8;

        /// <summary>
        /// Shorter aliases for the own-team targets, with the same values as the TARGET_ constants.
        /// </summary>
        public static class TargetType
        {
            public const int Self = TARGET_MYSELF;
            public const int FW = TARGET_MY_TEAM_FW;
            public const int MF = TARGET_MY_TEAM_MF;
            public const int DF = TARGET_MY_TEAM_DF;
            public const int GK = TARGET_MY_TEAM_GK;
            public const int AllMember = TARGET_MY_TEAM_ALL;
        }

        public static class StatusType
        {
            public const int Shoot = STATUS_SHOOT;
            public const int Dribble = STATUS_DRIBBLE;
            public const int Pass = STATUS_PASS;
            public const int Defense = STATUS_DEFENSE;
        }

        public const int CALC_TYPE_ADD = 1;

        public const int CALC_TYPE_MULTIPLY = 2;

        /// <summary>
        /// Display names returned by SkillTypeName: the first for Type 1, the second for every
        /// other Type.
        /// </summary>
        public const string TYPE_NAME_FIELD = "フィールドスキル";
        public const string TYPE_NAME_BENCH = "ベンチスキル";

        /// <summary>
        /// Starts non-null, so Description on the parameterless NullMasterSkillRecord can call
        /// Replace.
        /// </summary>
        private string _description = string.Empty;

        public MasterSkillRecord()
        {
        }

        public MasterSkillRecord(string[] data)
        {
            this.SkillId = int.Parse(data[0]);
            this.Rarity = int.Parse(data[1]);
            this.Type = int.Parse(data[2]);
            this.CharaId = int.Parse(data[3]);
            this.Name = data[4];
            this.Description = data[5];
            this.Target = int.Parse(data[6]);
            this.Status = int.Parse(data[7]);
            this.Value = int.Parse(data[8]);
            this.MaxValue = int.Parse(data[9]);
            this.MaxDuplicate = int.Parse(data[10]);
            this.CalcType = int.Parse(data[11]);
            this.DuplicateType = int.Parse(data[12]);
            this.DuplicateId = int.Parse(data[13]);
            this.DuplicateNum = int.Parse(data[14]);
			// Rows with only fifteen columns leave BookOpenTime at 0.
			if(15 < data.Length)
			{
				this.BookOpenTime = TimeUtil.ToUnixTime(data[15]);
			}	
        }

		public int SkillId{ get; private set; }
        public int Rarity{ get; private set; }
        public int Type{ get; private set; }
        public int CharaId{ get; private set; }
        public string Name{ get; private set; }
        public string Description
        {
            get
            {
                // Each read converts literal backslash-n pairs into line breaks; the stored text
                // keeps the escapes.
                return this._description.Replace("\\n", "\n");
            }
            private set
            {
                this._description = value;
            }
        }
        public int Target{ get; private set; }
        public int Status{ get; private set; }
        public int Value{ get; private set; }
        public int MaxValue{ get; private set; }
        public int MaxDuplicate{ get; private set; }
        public int CalcType{ get; private set; }
        public int DuplicateType{ get; private set; }
        public int DuplicateId{ get; private set; }
        public int DuplicateNum{ get; private set; }
		public long BookOpenTime{ get; private set; }

        public bool IsValueUp
        {
            get
            {
                // Example: Target 4 (own DF) counts as up, 9 (enemy DF) counts as down, and 0, as
                // on NullMasterSkillRecord, counts as neither.
                return (TARGET_MYSELF <= this.Target && this.Target <= TARGET_MY_TEAM_ALL);
            }
        }

        public bool IsValueDown
        {
            get
            {
                return (TARGET_ENEMY_TEAM_FW <= this.Target && this.Target <= TARGET_ENEMY_TEAM_ALL);
            }
        }

        public bool IsCalcTypeAdd
        {
            get
            {
                return this.CalcType == CALC_TYPE_ADD;
            }
        }

        public bool IsCalcTypeMultiply
        {
            get
            {
                return this.CalcType == CALC_TYPE_MULTIPLY;
            }
        }

        public string SkillTypeName
        {
            get
            {
                // Type 1 gets the field name, and any other value, including 0, gets the bench
                // name. IsBenchSkill below is true only for 2.
                if (this.Type == 1)
                {
                    return TYPE_NAME_FIELD;
                }
                return TYPE_NAME_BENCH;
            }
        }

        public bool IsFieldSkill
        {
            get
            {
                return (this.Type == 1);
            }
        }

        public bool IsBenchSkill
        {
            get
            {
				return (this.Type == 2);
            }
        }

		/// <summary>
		/// Shared default that MasterSkill.Find returns for unknown ids. The empty initializer sets
		/// nothing, so every int is 0 and Name is null. Because the field is static and assignable,
		/// replacing it changes what later misses return.
		/// </summary>
		public static MasterSkillRecord NullMasterSkillRecord = new MasterSkillRecord()
		{
			
		};
    }
}
