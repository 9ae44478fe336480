/*
 * Declares only NONE, set to zero, for comparing the duplicate type.
 */
namespace Allavo.Infrastructure.WebAPI.Skill
{
	/// <summary>スキルが重複した時の報酬の種類 (m_skill の重複タイプ、0は報酬なし)</summary>
	public enum SkillDuplicateRewardType
	{
		NONE = 0,
	}
}
