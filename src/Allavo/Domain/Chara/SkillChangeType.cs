/*
 * The slot kind for a skill change: field slots are 1, bench slots are 2.
 */
namespace Allavo.Domain.Chara {

	// スキル画面で変更する枠の種類 (SceneArg.Skill_ChangeSkillType)
	public enum SkillChangeType {
		Field = 1,
		Bench = 2,
	}
}
