/*
 * Lists equipable skills in a ScrollManager and keeps _skillList, a list of the same skill ids, in
 * step with the manager's items. InitView must run first. It sets up the scroll manager and a row
 * callback that fills each row from the master skill record and sends clicks to the scene's
 * confirm window. AddSkill fills the list, and UpdateView takes an equipped skill out and puts an
 * unequipped one back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Scene;
using Allavo.View.Gadget;

namespace Allavo.View.Skill
{
    /// <summary>
    /// 装着できるスキルの一覧
    /// </summary>
    public class SkillListView : MonoBehaviour
    {
        [SerializeField]
        private ScrollManager _contentsScrollManager = null;

        /// <summary>
        /// Mirrors the scroll items' order, so the insert position can be computed without reading
        /// the manager.
        /// </summary>
        private List<int> _skillList = new List<int>();
        private SkillScene _root;

        public ScrollManager ContentsScrollManager
        {
            get
            {
                return _contentsScrollManager;
            }
        }

        public void InitView(SkillScene root)
        {
            _root = root;

            _contentsScrollManager.Initialize(5, 1, null, null);

            _contentsScrollManager.SetUpdateCallback(delegate (GameObject obj, object objParam)
            {
                // The row parameter is the skill id given to AddObject or InsertObject.
                var skillId = (int)objParam;
                var masterSkill = MasterDataManager.Instance.MasterSkill.Find(skillId);

                var objectDetail = obj.GetComponent<ObjectDetail>();
                objectDetail.SetSkill(skillId);
                objectDetail.SetParamObject(masterSkill);
                objectDetail.AddListenerButton(new Action<ObjectDetail>(this.OnClickObjectDetail));

                objectDetail.LoadAssetCoroutine(this, true);
            });
        }

        // 装着したスキルをリストから外し、外したスキルをIDの昇順の位置に戻す
        public void UpdateView(int selectSkillId, int noSelectSkillId)
        {
            // Removed from both the manager and the mirror list, so the two stay aligned.
            this._contentsScrollManager.RemoveObject(selectSkillId);
            this._skillList.Remove(selectSkillId);

            // A positive id means a skill came off a slot and goes back into the list.
            if (noSelectSkillId > 0)
            {
                int setIndex = 0;
                // The insert index is the number of ids smaller than the returning one. For
                // example, with [3, 7, 9], returning 5 gives index 1 and [3, 5, 7, 9]. The order
                // stays ascending only if the list already is.
                for (int n = this._skillList.Count, i = 0; i < n; ++i)
                {
                    if (this._skillList[i] >= noSelectSkillId)
                    {
                        break;
                    }

                    setIndex++;
                }

                this._contentsScrollManager.InsertObject(setIndex, noSelectSkillId, false);
                this._skillList.Insert(setIndex, noSelectSkillId);
            }
            // Refreshes every row after the changes.
            this._contentsScrollManager.CallUpdateCallbackAll();
        }

        public void AddSkill(int selectSkillId, MasterSkillRecord masterSkill, bool update)
        {
            // The currently selected skill is not added.
            if (selectSkillId != masterSkill.SkillId)
            {
                this._skillList.Add(masterSkill.SkillId);
                this._contentsScrollManager.AddObject(masterSkill.SkillId, true);
            }
        }

        private void OnClickObjectDetail(ObjectDetail objectDetail)
        {
            // Reads back the master record the row callback stored with SetParamObject.
            var param = objectDetail.GetParamObject<MasterSkillRecord>();
            this._root.ShowConfirmWindow(param);
        }
    }
}
