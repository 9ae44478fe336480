/*
 * Maps one special skill row by position into seven integers and exposes the calculation type as
 * two flags. The NullMasterSkillRecord field that MasterSkillSpecial.Find returns on a miss is
 * plain null, so callers get no default object.
 */
namespace Allavo.Data.Master
{
    public class MasterSkillSpecialRecord
    {
		public const int STATUS_EMP = 1;

		public const int CALC_TYPE_ADD = 1;
		
		public const int CALC_TYPE_MULTIPLY = 2;
		
		public MasterSkillSpecialRecord()
		{
		}
		
		public MasterSkillSpecialRecord(string[] data)
		{
			this.event_id = int.Parse(data[0]);
			this.skill_id = int.Parse(data[1]);
			this.status = int.Parse(data[2]);
			this.value = int.Parse(data[3]);
			this.max_value = int.Parse(data[4]);
			this.max_duplicate = int.Parse(data[5]);
			this.calc_type = int.Parse(data[6]);
		}

		public int event_id{ get; private set; }
		public int skill_id{ get; private set; }
		public int status{ get; private set; }
		public int value{ get; private set; }
		public int max_value{ get; private set; }
		public int max_duplicate{ get; private set; }
		public int calc_type{ get; private set; }
		
		/// <summary>
		/// A calc_type other than 1 or 2 makes both flags false.
		/// </summary>
		public bool IsCalcTypeAdd
		{
			get
			{
				return (this.calc_type == CALC_TYPE_ADD);
			}
		}
		
		public bool IsCalcTypeMultiply
		{
			get
			{
				return (this.calc_type == CALC_TYPE_MULTIPLY);
			}
		}
		
		public static MasterSkillSpecialRecord NullMasterSkillRecord = null;
	}
}
