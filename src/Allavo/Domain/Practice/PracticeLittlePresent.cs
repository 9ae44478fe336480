/*
 * Wraps the response of a single-character little-present practice. UpdateGlobal writes the new
 * item, item-character status and costume into GlobalData, then parses the costume string to find
 * its id. It then has that character switch to the costume and refresh its item status. Unlike
 * PracticeExecute.UpdateGlobal, it has no guard flag, so each call applies the changes again.
 */
using Amazing;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Emblem;
using Allavo.Domain.AllavoMap;
using Allavo.Domain.Scenario;
using Allavo.Domain.Voice;
using Allavo.Infrastructure.WebAPI.Costume;
using Allavo.Infrastructure.WebAPI.Emblem;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Practice;
using Allavo.View.Practice;



namespace Allavo.Domain.Practice
{
    /// <summary>
    /// 差し入れの結果扱うドメインモデル
    /// </summary>
    public class PracticeLittlePresent
    {
        /// <summary>
        /// 練習データ
        /// </summary>
        private PracticeLittlePresentResponse _response;

        /// <summary>
        /// 差し入れ結果のコンストラクタ
        /// </summary>
        public PracticeLittlePresent(PracticeLittlePresentResponse practice)
        {
            _response = practice;
        }

        public int CharaId
        {
            get { return _response.charaId; }
        }

        public int IsFavoriteFood
        {
            get { return _response.isFavoriteFood; }
        }

        public int AddShoot
        {
            get { return _response.addShoot; }
        }

        public int AddDribble
        {
            get { return _response.addDribble; }
        }

        public int AddPass
        {
            get { return _response.addPass; }
        }

        public int AddDefese
        {
            get { return _response.addDefense; }
        }

        public int AddAllavo
        {
            get { return _response.addAllavo; }
        }

        public ItemResponse Item
        {
            get { return _response.updateItem; }
        }

        /// <summary>
        /// グローバルのデータに登録する
        /// </summary>
        public void UpdateGlobal()
        {
            GlobalData globalData = GlobalData.Instance;

            // アイテム
            globalData.ItemList.UpdateItem(_response.updateItem);

            // キャラのアイテムステータス
            globalData.ItemCharaStatusList.Apply(_response.updateItemCharaStatus);

            // コスチューム
            globalData.CostumeList.UpdateCostume(_response.updateCostume);

            // コスチュームの装備アイテムステータス更新処理をいれる
            CostumeResponse costumeResponse = new CostumeResponse();
            // updateCostume is a raw string, so it is parsed here only to read its costumeId. The
            // same string was already handed to CostumeList above.
            costumeResponse.SetFromStrResponse(_response.updateCostume);
            // The character id comes from updateItemCharaStatus, not from the top-level charaId
            // that CharaId returns. GetChara's result is used directly, so that character has to
            // be in CharaList.
            int _charaId = _response.updateItemCharaStatus.charaId;
            int _costumeId = costumeResponse.costumeId;
            Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(_charaId);
            // These calls run after the global item status and costume lists were updated above.
            chara.UpdateCostume(_costumeId);
            chara.UpdateItemStatus();
        }
    }
}
