/*
 * Holds one enemy team row: its id, name, leader, formation and eleven member character ids,
 * parsed from tab-split tokens into read-only properties.
 */
namespace Allavo.Data.Master
{
    public class MasterEnemyTeamRecord
    {
        /// <summary>
        /// Tokens are read by position: 0 is the id, 1 the name kept as text, 2 the leader, 3 the
        /// formation, and 4 to 14 members one to eleven. Fewer than fifteen tokens throws
        /// IndexOutOfRangeException, and any non-numeric cell other than the name throws
        /// FormatException.
        /// </summary>
        public MasterEnemyTeamRecord(string[] data)
        {
			EnemyTeamId = int.Parse(data[0]);
            EnemyTeamName = data[1];
            EnemyLeaderCharaId = int.Parse(data[2]);
			EnemyFormationId = int.Parse(data[3]);
			MemberEnemyCharaId1 = int.Parse(data[4]);
			MemberEnemyCharaId2 = int.Parse(data[5]);
			MemberEnemyCharaId3 = int.Parse(data[6]);
			MemberEnemyCharaId4 = int.Parse(data[7]);
			MemberEnemyCharaId5 = int.Parse(data[8]);
			MemberEnemyCharaId6 = int.Parse(data[9]);
			MemberEnemyCharaId7 = int.Parse(data[10]);
			MemberEnemyCharaId8 = int.Parse(data[11]);
			MemberEnemyCharaId9 = int.Parse(data[12]);
			MemberEnemyCharaId10 = int.Parse(data[13]);
			MemberEnemyCharaId11 = int.Parse(data[14]);
        }

        public int EnemyTeamId { get; private set; }
		public string EnemyTeamName { get; private set; }
		public int EnemyLeaderCharaId { get; private set; }
		public int EnemyFormationId { get; private set; }
        public int MemberEnemyCharaId1 { get; private set; }
		public int MemberEnemyCharaId2 { get; private set; }
		public int MemberEnemyCharaId3 { get; private set; }
		public int MemberEnemyCharaId4 { get; private set; }
		public int MemberEnemyCharaId5 { get; private set; }
		public int MemberEnemyCharaId6 { get; private set; }
		public int MemberEnemyCharaId7 { get; private set; }
		public int MemberEnemyCharaId8 { get; private set; }
		public int MemberEnemyCharaId9 { get; private set; }
		public int MemberEnemyCharaId10 { get; private set; }
		public int MemberEnemyCharaId11 { get; private set; }
    }
}
