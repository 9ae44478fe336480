/*
 * Keeps unlocked costume-map nodes in one list, keyed by chara id, target costume id, depth index
 * and height index. They are upserted by UpdateAllavoMapCostume or appended by Apply.
 * IsSelectableNode applies the same predecessor rule as the character map list: the height-0 node
 * one depth back, or the height-0 node at the same depth. GetOpenRate gives the whole percentage
 * of the costume map's master nodes that are present in the list. All lookups are linear scans.
 */
using System.Collections.Generic;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Domain.AllavoMap
{
    public class AllavoMapCostumeList
    {
        private List<AllavoMapCostume> _allavoMaps = new List<AllavoMapCostume>();

        /// <summary>
        /// コンストラクター
        /// </summary>
        public AllavoMapCostumeList(AllavoMapCostumeResponse[] allavoMaps)
        {
            // Expects a non-null array; responses are wrapped in order with no duplicate check.
            _allavoMaps = new List<AllavoMapCostume>();
            for (int i = 0; i < allavoMaps.Length; i++)
            {
                _allavoMaps.Add(new AllavoMapCostume(allavoMaps[i]));
            }
        }

        /// <summary>
        /// キズナマップコスチュームリストを更新(複数)
        /// </summary>
        public void UpdateAllavoMapCostumes(AllavoMapCostumeResponse[] responses)
        {
            // Each response goes through the single-item upsert in order, so a later one with the
            // same key overwrites an earlier one.
            for (int i = 0; i < responses.Length; i++)
            {
                UpdateAllavoMapCostume(responses[i]);
            }
        }

        /// <summary>
        /// キズナマップコスチュームリストを更新(単体)
        /// </summary>
        public void UpdateAllavoMapCostume(AllavoMapCostumeResponse response)
        {
            // Only the first entry with a matching four-part key is updated; if none matches, the
            // response is appended below.
            for (int i = 0; i < _allavoMaps.Count; i++)
            {
                AllavoMapCostume allavoMap = _allavoMaps[i];
                
                if (allavoMap.CharaId == response.charaId &&
                    allavoMap.TargetCostumeId == response.costumeId &&
                    allavoMap.DepthIndex == response.depthIndex &&
                    allavoMap.HeightIndex == response.heightIndex)
                {
                    allavoMap.UpdateResponse(response);
                    return;
                }
            }
            
            _allavoMaps.Add(new AllavoMapCostume(response));
        }

        /// <summary>
        /// キャラキズナマップ開放リストに入れる
        /// </summary>
        /// <param name="allavoMap"></param>
        public void Apply(AllavoMapCostumeResponse allavoMap)
        {
            // Appends even if the key is already listed, so repeated calls add duplicate entries
            // that GetOpenRate counts.
            _allavoMaps.Add(new AllavoMapCostume(allavoMap));
        }

        /// <summary>
        /// キャラソーティング条件と描画順インデックスでキズナマップチャラを返す
        /// </summary>
        public AllavoMapCostume GetAllavoMap(int charaId, int targetCostumeId, int depthIndex, int heightIndex)
        {
            // Returns the first full-key match or null; null is how isUnlockNode and
            // IsSelectableNode detect a locked node.
            for (int i = 0; i < _allavoMaps.Count; i++)
            {
                if(_allavoMaps[i].CharaId == charaId &&
                    _allavoMaps[i].TargetCostumeId == targetCostumeId &&
                    _allavoMaps[i].DepthIndex == depthIndex &&
                    _allavoMaps[i].HeightIndex == heightIndex)
                {
                    return _allavoMaps[i];
                }
            }
            return null;
        }
        
        /// <summary>
        /// キャラソーティング条件でプレイヤーキズナマップチャラを返す
        /// </summary>
        public List<AllavoMapCostume> GetAllavoMaps(int charaId, int targetCostumeId)
        {
            // Returns a fresh list, which is empty when nothing matches, so changing it does not
            // affect the stored nodes.
            List<AllavoMapCostume> allavoMaps = new List<AllavoMapCostume>();
            for (int i = 0; i < _allavoMaps.Count; i++)
            {
                if(_allavoMaps[i].CharaId == charaId &&
                    _allavoMaps[i].TargetCostumeId == targetCostumeId)
                {
                    allavoMaps.Add(_allavoMaps[i]);
                }
            }
            return allavoMaps;
        }
        
        /// <summary>
        /// 選択可能なノードかを取得する
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="targetCostumeId"></param>
        /// <param name="depthIndex"></param>
        /// <param name="heightIndex"></param>
        /// <returns></returns>
        public bool IsSelectableNode(int charaId, int targetCostumeId, int depthIndex, int heightIndex)
        {
            // Depth 0, height 0 is the entry node and is selectable without lookups.
            if (depthIndex == 0 && heightIndex == 0)
            {
                return true;
            }
            
            // An unlocked node stays selectable; a locked one becomes selectable only when its
            // predecessor is unlocked.
            bool result = true;
            
            AllavoMapCostume map = GetAllavoMap(charaId, targetCostumeId, depthIndex, heightIndex);
            if(map == null)
            {
                // On the height-0 row the predecessor is one depth back: for example, (4,0) needs
                // (3,0).
                if(heightIndex == 0)
                {
                    // Clamping only affects negative depths, since (0,0) already returned.
                    int targetDepth = depthIndex - 1;
                    if(targetDepth < 0)
                    {
                        targetDepth = 0;
                    }
                    AllavoMapCostume mapPrev = GetAllavoMap(charaId, targetCostumeId, targetDepth, 0);
                    if(mapPrev == null)
                    {
                        result = false;
                    }
                }
                else
                {
                    // Off the height-0 row the predecessor is the height-0 node at the same depth:
                    // for example, (4,1) needs (4,0).
                    AllavoMapCostume mapPrev = GetAllavoMap(charaId, targetCostumeId, depthIndex, 0);
                    if(mapPrev == null)
                    {
                        result = false;
                    }
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// 選択可能なノードかを取得する
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool IsSelectableNode(MasterAllavoMapCostumeRecord record)
        {
            return IsSelectableNode(record.chara_id, record.target_costume_id, record.depth_index, record.height_index);
        }
        
        /// <summary>
        /// すでに開放したノードかを取得する
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool isUnlockNode(MasterAllavoMapCostumeRecord record)
        {
            // Being listed with the full key is what makes a node unlocked.
            AllavoMapCostume map = GetAllavoMap(record.chara_id, record.target_costume_id, record.depth_index, record.height_index);
            return map != null;
        }
        
        /// <summary>
        /// キズナマップコスチュームが何%埋まっているかを返す
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="costumeId"></param>
        /// <returns></returns>
        public int GetOpenRate(int charaId, int costumeId)
        {
            // The costume id is passed as the second argument of the master lookup, and the number
            // of records it returns is the denominator.
            List<MasterAllavoMapCostumeRecord> records = MasterDataManager.Instance.MasterAllavoMapCostume.FindCharaIdAndTargetCharaId(charaId, costumeId);
            int count = records.Count;
            
            int openCount = 0;
            for(int i = 0; i < _allavoMaps.Count; i++)
            {
                if(_allavoMaps[i].CharaId == charaId && _allavoMaps[i].TargetCostumeId == costumeId)
                {
                    openCount += 1;
                }
            }
            
            int rate = 0;
            // With no master records the rate is 0 rather than a division by zero.
            if(count > 0)
            {
                // Integer division truncates: 5 open nodes out of 12 gives 500 / 12 = 41.
                rate = UnityEngine.Mathf.FloorToInt(openCount * 100 / count);
            }
            
            return rate;
        }
    }
}
