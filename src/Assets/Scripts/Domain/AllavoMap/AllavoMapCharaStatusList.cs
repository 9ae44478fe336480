/*
 * Keeps AllavoMapCharaStatus entries, built from a list of server responses and looked up by chara
 * id, and merges later responses into them. Each merge upserts by chara id and then asks
 * GlobalData's chara list to refresh that character, and that refresh runs only after the entry
 * here is stored.
 */
using System.Collections.Generic;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.AllavoMap;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Domain.AllavoMap
{
    public class AllavoMapCharaStatusList
    {
        private List<AllavoMapCharaStatus> _allavoMapCharaStatuses = new List<AllavoMapCharaStatus>();
        
        /// <summary>
        /// コンストラクター
        /// </summary>
        public AllavoMapCharaStatusList(List<AllavoMapCharaStatusResponse> responses)
        {
            _allavoMapCharaStatuses = new List<AllavoMapCharaStatus>();
            for (int i = 0; i < responses.Count; i++)
            {
                _allavoMapCharaStatuses.Add(new AllavoMapCharaStatus(responses[i]));
            }
        }
        
        /// <summary>
        /// キズナマップキャラステータスを更新して最大値も修正する
        /// </summary>
        public void UpdateAllavoMapCharaStatus(AllavoMapCharaStatusResponse response)
        {
            // A null entry in a batch is skipped instead of stopping the loop.
            if(response == null)
            {
                return;
            }
            // A chara id of 0 is ignored: it is neither stored nor passed to the chara list.
            if(response.charaId == 0)
            {
                return;
            }
            // ステータス情報を更新
            AllavoMapCharaStatus allavoMapCharaStatus = GetAllavoMapCharaStatus(response.charaId);
            // Upsert: an unknown chara id is appended and a known one has its response replaced,
            // and in both cases this happens before the chara list refresh below.
            if(allavoMapCharaStatus == null)
            {
                // 無ければ追加
                _allavoMapCharaStatuses.Add(new AllavoMapCharaStatus(response));
            }
            else
            {
                // あれば更新
                allavoMapCharaStatus.SetResponse(response);
            }

            // キャラリストのステータス情報を更新
            GlobalData.Instance.CharaList.UpdateAllavoMapCharaStatus(response.charaId);
        }
        
        /// <summary>
        /// キズナマップキャラステータスを更新して最大値も修正する
        /// </summary>
        public void UpdateAllavoMapCharaStatuses(AllavoMapCharaStatusResponse[] responses)
        {
            // A null array is a no-op; null entries inside it are filtered out by the single-item
            // update.
            if(responses == null)
            {
                return;
            }

            for (int i = 0; i < responses.Length; i++)
            {
                UpdateAllavoMapCharaStatus(responses[i]);
            }
        }

        /// <summary>
        /// キズナマップキャラステータスを返す
        /// </summary>
        public AllavoMapCharaStatus GetAllavoMapCharaStatus(int charaId)
        {
            // Linear scan returning the first entry with the id, or null when absent; the update
            // uses this to decide between adding and replacing.
            for (int i = 0; i < _allavoMapCharaStatuses.Count; i++)
            {
                if (_allavoMapCharaStatuses[i].CharaId == charaId)
                {
                    return _allavoMapCharaStatuses[i];
                }
            }
            return null;
        }
    }
}
