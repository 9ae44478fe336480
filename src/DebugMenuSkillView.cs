/*
 * Debug panel that grants skills to characters through a debug web API. It has two parallel
 * sections: one for skills whose master Type is 1 and one for Type 2. InitView loads the skill
 * master and fills each section's character dropdown from the chara master, then fills the
 * section's skill dropdown with that character's skills of the matching type. Every option's text
 * has the form "id:name", and later steps recover the id by parsing the text before the first
 * colon. The add buttons send character, skill and amount, then store the returned skill in
 * GlobalData and report the duplicate count before and after.
 */
using Amazing;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.DebugMenu
{
    /// <summary>
    /// Each section's character dropdown must hold at least one option before its skill dropdown is
    /// rebuilt or its add button is used, because the selected option is read by index.
    /// </summary>
    public class DebugMenuSkillView : DebugMenuViewBase
    {
        [SerializeField]
        private Dropdown _addFieldSkillCharaIdDropdown;

        [SerializeField]
        private Dropdown _addFieldSkillIdDropdown;

        [SerializeField]
        private InputField _addFieldSkillNumInputField;

        [SerializeField]
        private Dropdown _addBenchSkillCharaIdDropdown;

        [SerializeField]
        private Dropdown _addBenchSkillIdDropdown;

        [SerializeField]
        private InputField _addBenchSkillNumInputField;

        /// <summary>
        /// Chara master records keyed by chara id, filled once in InitView and shared by both
        /// sections to build their character dropdowns.
        /// </summary>
        private Dictionary<int, MasterCharaRecord> _masterCharas;

        /// <summary>
        /// Fills both sections in order, so each character dropdown is populated before its skill
        /// dropdown reads the selected character from it.
        /// </summary>
        public override void InitView(global::Allavo.Scene.DebugMenuScene root)
        {
            base.InitView(root);

            // マスター初期化
            var manager = MasterDataManager.Instance;
            // The skill master must be loaded before InitFieldSkill and InitBenchSkill run, since
            // their skill dropdowns are built from MasterSkill.FindAll.
            manager.LoadMasterSkill();

            _masterCharas = manager.MasterChara.FindAll();

            // フィールドスキル初期化
            InitFieldSkill();

            // ベンチスキル初期化
            InitBenchSkill();
        }

        /// <summary>
        /// Clears both field dropdowns and adds one option per chara, e.g. key 3 gives "3:"
        /// followed by that record's Name. It then rebuilds the skill list for whichever character
        /// the dropdown now shows.
        /// </summary>
        private void InitFieldSkill()
        {
            // クリア
            _addFieldSkillCharaIdDropdown.options.Clear();
            _addFieldSkillIdDropdown.options.Clear();

            // 全キャラをドロップダウンに追加
            foreach (var key in _masterCharas.Keys)
            {
                Dropdown.OptionData option = new Dropdown.OptionData(string.Format("{0}:{1}", key, _masterCharas[key].Name));
                _addFieldSkillCharaIdDropdown.options.Add(option);
            }

            // 表示をリフレッシュして更新する
            _addFieldSkillCharaIdDropdown.RefreshShownValue();

            // フィールドスキルドロップダウン更新
            SetFieldSkillIdDropDown();
        }

        /// <summary>
        /// Same steps as InitFieldSkill but on the bench dropdowns, so the bench skill list is
        /// filtered by Type 2.
        /// </summary>
        private void InitBenchSkill()
        {
            // クリア
            _addBenchSkillCharaIdDropdown.options.Clear();
            _addBenchSkillIdDropdown.options.Clear();

            // 全キャラをドロップダウンに追加
            foreach (var key in _masterCharas.Keys)
            {
                Dropdown.OptionData option = new Dropdown.OptionData(string.Format("{0}:{1}", key, _masterCharas[key].Name));
                _addBenchSkillCharaIdDropdown.options.Add(option);
            }

            // 表示をリフレッシュして更新する
            _addBenchSkillCharaIdDropdown.RefreshShownValue();

            // ベンチスキルドロップダウン更新
            SetBenchSkillIdDropDown();
        }

        /// <summary>
        /// Bound to the character dropdowns with a number that picks the section: 1 rebuilds the
        /// field skill list, 2 the bench list, and any other number does nothing.
        /// </summary>
        public void OnValueChangedSkillCharaId(int num)
        {
            switch (num)
            {
                // フィールド
                case 1:
                    SetFieldSkillIdDropDown();
                    break;

                // ベンチ
                case 2:
                    SetBenchSkillIdDropDown();
            break;
            }
        }

        /// <summary>
        /// Rebuilds the field skill dropdown from the skill master. It keeps only records that are
        /// non-null, have a non-zero key, belong to the selected character and have Type 1.
        /// </summary>
        private void SetFieldSkillIdDropDown()
        {
            // クリア
            _addFieldSkillIdDropdown.options.Clear();

            var manager = MasterDataManager.Instance;

            // 現在選択されているキャラのIDを取得
            string selectCharaIdStr = _addFieldSkillCharaIdDropdown.options[_addFieldSkillCharaIdDropdown.value].text;

            // Takes the text before the first colon as the id, e.g. "12:Name" gives 12; text with
            // no colon makes IndexOf return -1 and Substring throw.
            int selectCharaId = int.Parse(selectCharaIdStr.Substring(0, selectCharaIdStr.IndexOf(':')));

            // ドロップダウンを更新
            var recordDic = manager.MasterSkill.FindAll();
            foreach (var key in recordDic.Keys)
            {
                if (!recordDic.ContainsKey(key))
                {
                    continue;
                }

                if (recordDic[key] == null)
                {
                    continue;
                }

                // Key 0 is never offered, even when its record matches the character and type.
                if(key == 0)
                {
                    continue;
                }

                if (recordDic[key].CharaId != selectCharaId)
                {
                    continue;
                }

                // フィールド以外はスルー
                if (recordDic[key].Type != 1)
                {
                    continue;
                }

                // Same "id:name" shape as the character options, which the add button relies on
                // when it parses the skill id back out.
                Dropdown.OptionData option = new Dropdown.OptionData(string.Format("{0}:{1}", key, recordDic[key].Name));
                _addFieldSkillIdDropdown.options.Add(option);
            }

            // 表示をリフレッシュして更新する
            _addFieldSkillIdDropdown.RefreshShownValue();
        }

        /// <summary>
        /// Mirror of SetFieldSkillIdDropDown for the bench section: it reads the bench character
        /// dropdown and keeps Type 2 records.
        /// </summary>
        private void SetBenchSkillIdDropDown()
        {
            // クリア
            _addBenchSkillIdDropdown.options.Clear();

            var manager = MasterDataManager.Instance;

            // 現在選択されているキャラのIDを取得
            string selectCharaIdStr = _addBenchSkillCharaIdDropdown.options[_addBenchSkillCharaIdDropdown.value].text;

            int selectCharaId = int.Parse(selectCharaIdStr.Substring(0, selectCharaIdStr.IndexOf(':')));

            // ドロップダウンを更新
            var recordDic = manager.MasterSkill.FindAll();
            foreach (var key in recordDic.Keys)
            {
                if (!recordDic.ContainsKey(key))
                {
                    continue;
                }

                if (recordDic[key] == null)
                {
                    continue;
                }

                if (key == 0)
                {
                    continue;
                }

                if (recordDic[key].CharaId != selectCharaId)
                {
                    continue;
                }

                // ベンチ以外はスルー
                if (recordDic[key].Type != 2)
                {
                    continue;
                }

                Dropdown.OptionData option = new Dropdown.OptionData(string.Format("{0}:{1}", key, recordDic[key].Name));
                _addBenchSkillIdDropdown.options.Add(option);
            }

            // 表示をリフレッシュして更新する
            _addBenchSkillIdDropdown.RefreshShownValue();
        }

        /// <summary>
        /// Only an empty amount is rejected with a message; a non-numeric amount makes int.Parse
        /// throw before any request is sent. If the character has no skills of this type, the skill
        /// dropdown is empty and reading its selected option throws.
        /// </summary>
        public void OnClickAddFieldSkillButton()
        {
            string addNumStr = _addFieldSkillNumInputField.text;
            if (string.IsNullOrEmpty(addNumStr))
            {
                _root.SetDebugInfoTextError("スキル加算値が不正な値です");
                return;
            }

            // 現在選択されているキャラIDを取得
            string selectCharaStr = _addFieldSkillCharaIdDropdown.options[_addFieldSkillCharaIdDropdown.value].text;

            // 現在選択されているスキルを取得
            string selectSkillStr = _addFieldSkillIdDropdown.options[_addFieldSkillIdDropdown.value].text;

            int charaId = int.Parse(selectCharaStr.Substring(0, selectCharaStr.IndexOf(':')));
            // Both ids are cut from the option text before the first colon, e.g. "7:Name" gives 7.
            int skillId = int.Parse(selectSkillStr.Substring(0, selectSkillStr.IndexOf(':')));

            DebugAddSkillAPIRequest request = new DebugAddSkillAPIRequest();
            // The duplicate count is captured before the request, because the callback replaces
            // the local record through UpdateSkill. A skill missing from SkillList counts as 0.
            int beforeDuplicateCount = 0;

            if(GlobalData.Instance.SkillList.GetSkill(skillId) != null)
            {
                beforeDuplicateCount = GlobalData.Instance.SkillList.GetSkill(skillId).DuplicateCount;
            }            

            request.charaId = charaId;
            request.skillId = skillId;
            request.addNum = int.Parse(addNumStr);

            DebugAddSkillAPI api = new DebugAddSkillAPI();
            // On response the returned skill is written into GlobalData's skill list, and the
            // message pairs the old count with the server's, e.g. 2 and 3 shows "2->3".
            api.Request(request, (response) =>
            {
                var globalData = GlobalData.Instance;
                globalData.SkillList.UpdateSkill(response.skill);

                // コメント表示
                string comment = string.Format("スキルを追加しました(被り回数：{0}->{1})", beforeDuplicateCount, response.duplicateCount);
                _root.SetDebugInfoTextSuccess(comment);
            });
        }

        /// <summary>
        /// Same flow as OnClickAddFieldSkillButton using the bench controls; the request carries no
        /// section type, only charaId, skillId and addNum.
        /// </summary>
        public void OnClickAddBenchSkillButton()
        {
            string addNumStr = _addBenchSkillNumInputField.text;
            if (string.IsNullOrEmpty(addNumStr))
            {
                _root.SetDebugInfoTextError("スキル加算値が不正な値です");
                return;
            }

            // 現在選択されているキャラIDを取得
            string selectCharaStr = _addBenchSkillCharaIdDropdown.options[_addBenchSkillCharaIdDropdown.value].text;

            // 現在選択されているスキルを取得
            string selectSkillStr = _addBenchSkillIdDropdown.options[_addBenchSkillIdDropdown.value].text;

            int charaId = int.Parse(selectCharaStr.Substring(0, selectCharaStr.IndexOf(':')));
            int skillId = int.Parse(selectSkillStr.Substring(0, selectSkillStr.IndexOf(':')));

            DebugAddSkillAPIRequest request = new DebugAddSkillAPIRequest();
            int beforeDuplicateCount = 0;

            if (GlobalData.Instance.SkillList.GetSkill(skillId) != null)
            {
                beforeDuplicateCount = GlobalData.Instance.SkillList.GetSkill(skillId).DuplicateCount;
            }

            request.charaId = charaId;
            request.skillId = skillId;
            request.addNum = int.Parse(addNumStr);

            DebugAddSkillAPI api = new DebugAddSkillAPI();
            api.Request(request, (response) =>
            {
                var globalData = GlobalData.Instance;
                globalData.SkillList.UpdateSkill(response.skill);

                // コメント表示
                string comment = string.Format("スキルを追加しました(被り回数：{0}->{1})", beforeDuplicateCount, response.duplicateCount);
                _root.SetDebugInfoTextSuccess(comment);
            });
        }
    }
}
