/*
 * Two-value enum of skill slot kinds, numbered 1 and 2.
 */
namespace Allavo.View.Skill
{
    // スキル画面で変更する枠 (SkillScene.SkillTypeField / SkillTypeBench)
    public enum ChangeSkillType
    {
        FIELD = 1,
        BUTTON = 2,
    }
}
