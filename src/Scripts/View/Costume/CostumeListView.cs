/*
 * Keeps a scrolling list of costumes the player can switch to, with their IDs held in _costumeList
 * in the same order as the scroll rows. AddCostume fills the list while skipping the worn costume,
 * and UpdateView swaps entries after a change. The update callback set in InitView fills each row.
 * Tapping a row asks the CostumeScene to show its confirm window.
 */
using UnityEngine;
using Amazing;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Scene;
using Allavo.View.Gadget;

using System.Collections.Generic;
using System;

namespace Allavo.View.Costume
{
    public class CostumeListView : MonoBehaviour
    {
        [SerializeField]
        private ScrollManager _costumeScrollManager = null;

        /// <summary>
        /// Mirrors the scroll rows; both must change together to stay in step.
        /// </summary>
        private List<int> _costumeList = new List<int>();
        private CostumeScene _root;

        public ScrollManager CostumeScrollManager
        {
            get
            {
                return _costumeScrollManager;
            }
        }

        public void InitView(CostumeScene root)
        {
            _root = root;

            _costumeScrollManager.Initialize(5, 1, null, null);

            _costumeScrollManager.SetUpdateCallback(delegate (GameObject obj, object objParam)
            {
                // The row parameter is the costume ID stored when the row was added.
                var costumeId = (int)objParam;
                var masterCostume = Singleton<MasterDataManager>.Instance.MasterCostume.Find(costumeId);

                var objectDetail = obj.GetComponent<ObjectDetail>();
                objectDetail.SetCostume(costumeId);
                objectDetail.SetParamObject(masterCostume);
                objectDetail.AddListenerButton(new Action<ObjectDetail>(this.OnClickObjectDetail));

                objectDetail.LoadAssetCoroutine(this, true);
            });
        }

        // 装着中または未装着のコスチュームの更新処理
        public void UpdateView(int selectCostumeId, int noSelectCostumeId)
        {
            // 装着中のコスチュームをリストから外す
            this._costumeScrollManager.RemoveObject(selectCostumeId);
            this._costumeList.Remove(selectCostumeId);

            // 未装着のコスチュームをIDの昇順の位置に挿入
            int setIndex = 0;
            // Finds the first ID not smaller than the new one, which keeps the order only if the
            // list is already ascending. Example: [3, 7, 9] with 8 gives index 2 and [3, 7, 8, 9].
            for (int n = this._costumeList.Count, i = 0; i < n; ++i)
            {
                if (this._costumeList[i] >= noSelectCostumeId)
                {
                    break;
                }

                setIndex++;
            }

            this._costumeScrollManager.InsertObject(setIndex, noSelectCostumeId, false);
            this._costumeList.Insert(setIndex, noSelectCostumeId);
            // Refills every row, since positions have moved.
            this._costumeScrollManager.CallUpdateCallbackAll();
        }

        public void AddCostume(int selectCostumeId, MasterCostumeRecord masterCostume)
        {
            // The worn costume is left out of the list.
            if (selectCostumeId != masterCostume.costumeId)
            {
                this._costumeList.Add(masterCostume.costumeId);
                this._costumeScrollManager.AddObject(masterCostume.costumeId, true);
            }
        }

        private void OnClickObjectDetail(ObjectDetail objectDetail)
        {
            var param = objectDetail.GetParamObject<MasterCostumeRecord>();
            this._root.ShowConfirmWindow(param);
        }
    }
}
