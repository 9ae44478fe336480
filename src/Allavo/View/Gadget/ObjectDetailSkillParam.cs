/*
 * Fills in and shows a skill panel with name, type and description. SetMasterSkill reads only the
 * master record and builds the description through TextReplacer.SkillDescription from the record's
 * description and value. SetSkill prefers the player's own skill and falls back to a new Skill
 * built from the id. Both go through SetText, which also activates the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Data.Master;


namespace Allavo.View.Gadget
{
    public class ObjectDetailSkillParam : ViewMonoBehaviour
    {
        [SerializeField]
        Image _skillImage;
        [SerializeField]
        Text _skillNameText;
        [SerializeField]
        Text _skillTypeText;
        [SerializeField]
        Text _skillDescriptionText;

        public Image SkillImage
        {
            get { return _skillImage; }
        }

        public void SetMasterSkill(int skillId)
        {
            var masterSkillRecord = MasterDataManager.Instance.MasterSkill.Find(skillId);
            SetText(masterSkillRecord.Name, masterSkillRecord.SkillTypeName, TextReplacer.SkillDescription(masterSkillRecord.Description, masterSkillRecord.Value));
        }
        public void SetSkill(int skillId)
        {
            // The fallback lets a skill the player does not hold still fill the panel.
            var skill = GlobalData.Instance.SkillList.GetSkill(skillId) ?? new Domain.Chara.Skill(skillId);
            SetText(skill.SkillName, skill.MasterSkill.SkillTypeName, skill.SkillDescription);
        }

        void SetText(string name, string typeName, string description)
        {
            gameObject.SetActive(true);
            _skillNameText.text = name;
            _skillTypeText.text = typeName;
            _skillDescriptionText.text = description;
        }
    }
}
