/*
 * Holds one enemy character row of seven integer columns: enemy ID, base character ID, level, and
 * the shoot, dribble, pass and defense stats. Every column goes through int.Parse, so a
 * non-integer value in any of them throws FormatException.
 */
namespace Allavo.Data.Master
{
	public class MasterEnemyCharaRecord	{
		public MasterEnemyCharaRecord(string[] data)
		{
			this.EnemyCharaId = int.Parse(data[0]);
			this.CharaId = int.Parse(data[1]);
			this.Lv = int.Parse(data[2]);
			this.Shoot = int.Parse(data[3]);
			this.Dribble = int.Parse(data[4]);
			this.Pass = int.Parse(data[5]);
			this.Defense = int.Parse(data[6]);
		}
		
		public int EnemyCharaId
        {
			get; private set;
		}
		public int CharaId
        {
			get; private set;
		}
		public int Lv
        {
			get; private set;
		}
		public int Shoot
        {
			get; private set;
		}
		public int Dribble
        {
			get; private set;
		}
		public int Pass
        {
			get; private set;
		}
		public int Defense
        {
			get; private set;
		}
	}
}
