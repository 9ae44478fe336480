using System;

namespace Allavo.Data.Master
{
	public class MasterSoccerGameEnemyCharaRecord
	{
		/// <summary>
		/// Seven integer columns in this order. EnemyCharaId keys the table; CharaId is a separate
		/// column and need not be unique.
		/// </summary>
		public MasterSoccerGameEnemyCharaRecord( string[] data )
		{
			EnemyCharaId = Int32.Parse( data[0] );
			CharaId = Int32.Parse( data[1] );
			Lv = Int32.Parse( data[2] );
			Shoot = Int32.Parse( data[3] );
			Dribble = Int32.Parse( data[4] );
			Pass = Int32.Parse( data[5] );
			Defense = Int32.Parse( data[6] );
		}

		/// <summary> Enemy character ID </summary>
		public int EnemyCharaId { get; private set; }

		/// <summary> Character ID </summary>
		public int CharaId { get; private set; }

		/// <summary> Character level </summary>
		public int Lv { get; private set; }

		/// <summary> Shoot </summary>
		public int Shoot { get; private set; }

		/// <summary> dribble </summary>
		public int Dribble { get; private set; }

		/// <summary> pass </summary>
		public int Pass { get; private set; }

		/// <summary> defense </summary>
		public int Defense { get; private set; }
	}
}
