/*
 * Fills the confirm popup for equipping a skill. It shows either a single detail for an empty slot
 * or a before-and-after pair for a replacement. The single view and the pair exclude each other.
 * SetSkillDetailOne hides both pair views, and each pair setter hides the single view, so both
 * pair setters are needed to show both sides of a swap.
 */
using UnityEngine;
using Allavo.Data.Master;
using Allavo.View.Gadget;

namespace Allavo.View.Skill
{
    /// <summary>
    /// スキル装着時の確認ビュー
    /// </summary>
    public class SkillPopUpWindowView : PopUpWindow
    {
        [SerializeField]
        private ObjectDetail _skillBeforeView = null;
        [SerializeField]
        private ObjectDetail _skillAfterView = null;
        [SerializeField]
        private ObjectDetail _skillOneView = null;

        // 未装着の枠に装着する時のスキルの情報設定
        public void SetSkillDetailOne(MasterSkillRecord masterSkill)
        {
            _skillBeforeView.gameObject.SetActive(false);
            _skillAfterView.gameObject.SetActive(false);
            SetSkillDetail(_skillOneView, masterSkill);
        }

        // 装着中スキルの情報設定
        public void SetBeforeSkillDetail(MasterSkillRecord masterSkill)
        {
            _skillOneView.gameObject.SetActive(false);
            SetSkillDetail(_skillBeforeView, masterSkill);
        }

        // 装着後スキルの情報設定
        public void SetAfterSkillDetail(MasterSkillRecord masterSkill)
        {
            _skillOneView.gameObject.SetActive(false);
            SetSkillDetail(_skillAfterView, masterSkill);
        }

        /// <summary>
        /// Shows the view, sets its skill, resets its button and loads its assets through this
        /// popup's coroutines.
        /// </summary>
        private void SetSkillDetail(ObjectDetail view, MasterSkillRecord masterSkill)
        {
            view.gameObject.SetActive(true);
            view.SetSkill(masterSkill.SkillId);
            view.InitListenerButton();
            view.LoadAssetCoroutine(this, true);
        }
    }
}
