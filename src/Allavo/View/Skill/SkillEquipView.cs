/*
 * Fills one equipped skill slot with the skill's name and description, marks it when selected, and
 * makes its Button report the slot index to SkillScene.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;
using Allavo.Scene;

namespace Allavo.View.Skill
{
    /// <summary>
    /// 装着中スキルの枠 (フィールドスキル1, 2とベンチスキル)
    /// </summary>
    public class SkillEquipView : MonoBehaviour
    {
        [SerializeField]
        private Text _nameText = null;
        [SerializeField]
        private Text _descriptionText = null;
        [SerializeField]
        private GameObject _selectedObject = null;

        // skillType: 1 フィールド 2 ベンチ, fieldSkillNum: フィールドスキルの枠番号 1 ～ 2
        public void SetSkillData(SkillScene root, int skillType, int fieldSkillNum, int skillId, int selectedIndex)
        {
            // Slot index: field slot 1 is 0, field slot 2 is 1, and any other type is 2.
            int index = (skillType == SkillScene.SkillTypeField) ? fieldSkillNum - 1 : 2;
            _selectedObject.SetActive(index == selectedIndex);

            // A skill id of zero or less means an empty slot.
            if (skillId <= 0)
            {
                _nameText.text = "未設定";
                _descriptionText.text = string.Empty;
            }
            else
            {
                // If the skill list has no entry, a Skill built from the id is shown instead.
                var skill = GlobalData.Instance.SkillList.GetSkill(skillId) ?? new Domain.Chara.Skill(skillId);
                _nameText.text = skill.SkillName;
                _descriptionText.text = skill.SkillDescription;
            }

            var button = GetComponent<Button>();
            // Clearing first keeps repeated calls from stacking click handlers.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => root.OnCkickChangeSkill(index));
        }
    }
}
