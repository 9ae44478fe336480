/*
 * Wraps the response of a little-present practice that can cover several characters, with one
 * littlePresentAddStatuses entry each. The index-based getters read one entry and throw for an
 * index outside that array. UpdateGlobal first applies the shared changes (item, costume, emblems,
 * AllavoMap, scenarios, voices), then walks the entries to apply each character's item status. The
 * number of entries decides two branches: a costume switch only with exactly one entry, and the
 * updateCharaAllavo values only with two or more. There is no guard flag, so each call applies
 * everything again.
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
    /// 差し入れの結果扱うドメインモデル(三人練習版)
    /// </summary>
    public class PracticeLittlePresent2
    {
        /// <summary>
        /// 練習データ
        /// </summary>
        private PracticeLittlePresent2Response _response;

        /// <summary>
        /// 差し入れ結果のコンストラクタ
        /// </summary>
        public PracticeLittlePresent2(PracticeLittlePresent2Response practice)
        {
            _response = practice;
        }

        /// <summary>
        /// 参加人数分の数
        /// </summary>
        public int PersonNum
        {
            // Counts the per-character entries, and throws if the response has no array.
            get { return _response.littlePresentAddStatuses.Length; }
        }

        public ItemResponse Item
        {
            get { return _response.updateItem; }
        }

        /// <summary>
        /// 絆マップキャラ
        /// </summary>
        public AllavoMapCharaResponse[] AllavoMapCharas
        {
            get { return _response.allavoMapCharas; }
        }

        /// <summary>
        /// 絆マップコスチューム
        /// </summary>
        public AllavoMapCostumeResponse[] AllavoMapCostumes
        {
            get { return _response.allavoMapCostumes; }
        }

        public int GetCharaId(int index)
        {
            // index runs from 0 to PersonNum - 1.
            return _response.littlePresentAddStatuses[index].charaId;
        }

        public int IsFavoriteFood(int index)
        {
            return _response.littlePresentAddStatuses[index].isFavoriteFood;
        }

        public int AddShoot(int index)
        {
            return _response.littlePresentAddStatuses[index].addShoot;
        }

        public int AddDribble(int index)
        {
            return _response.littlePresentAddStatuses[index].addDribble;
        }

        public int AddPass(int index)
        {
            return _response.littlePresentAddStatuses[index].addPass;
        }

        public int AddDefese(int index)
        {
            return _response.littlePresentAddStatuses[index].addDefense;
        }

        public int AddAllavo(int index)
        {
            return _response.littlePresentAddStatuses[index].addAllavo;
        }

        /// <summary>
        /// グローバルのデータに登録する
        /// </summary>
        public void UpdateGlobal()
        {
            GlobalData globalData = GlobalData.Instance;

            // アイテム
            globalData.ItemList.UpdateItem(_response.updateItem);

            // コスチューム
            globalData.CostumeList.UpdateCostume(_response.updateCostume);

            // エンブレム
            globalData.EmblemList.UpdateEmblems(_response.emblems);
            globalData.EmblemList.UpdateNoticeEmblem(_response.emblems);

            // 絆マップ反映
            globalData.AllavoMapCharaList.UpdateAllavoMapCharas(_response.allavoMapCharas);
            globalData.AllavoMapCostumeList.UpdateAllavoMapCostumes(_response.allavoMapCostumes);

            // シナリオ更新
            globalData.ScenarioList.UpdateScenarios(_response.scenarios);

            // ボイス更新
            globalData.VoiceList.UpdateVoiceIds(_response.voiceIds);

            // 差し入れの渡した人数分回る
            int num = _response.littlePresentAddStatuses.Length;
            // With two entries this applies two item statuses, refreshes two characters and skips
            // the costume branch. With zero entries the loop does nothing.
            for (int i = 0; i < num; i++)
            {
                // 対象の差し入れ
                LittlePresentAddStatusResponse littlePresentAddStatusRes = _response.littlePresentAddStatuses[i];

                // キャラのアイテムステータス更新
                globalData.ItemCharaStatusList.Apply(littlePresentAddStatusRes.itemCharaStatus);

                // コスチュームの装備アイテムステータス更新処理をいれる
                int _charaId = littlePresentAddStatusRes.charaId;
                // Used without a null check, so each charaId must already be in CharaList.
                Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(_charaId);
                chara.UpdateItemStatus();

                // 一人の時だけ
                if (num == 1)
                {
                    // Only the single-character case reads the costume string and switches that
                    // character to the costume. With more entries the costume still went to
                    // CostumeList above, but no character is changed.
                    CostumeResponse costumeResponse = new CostumeResponse();
                    costumeResponse.SetFromStrResponse(_response.updateCostume);
                    int _costumeId = costumeResponse.costumeId;
                    chara.UpdateCostume(_costumeId);
                }
            }

            // Runs once after the loop. With 0 or 1 entries the updateCharaAllavo values are left
            // unapplied.
            if (num >= 2)
            {
                // キャラ絆の反映は三人練習のみ
                globalData.CharaAllavoList.UpdateCharaAllavo(_response.updateCharaAllavo);
            }
        }
    }
}
