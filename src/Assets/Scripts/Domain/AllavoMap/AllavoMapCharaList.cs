/*
 * Keeps the player's unlocked character-map nodes as AllavoMapChara objects in one list and
 * answers queries over it. Nodes are matched by the four-part key of chara id, target chara id,
 * depth index and height index. UpdateAllavoMapChara replaces a node with the same key or appends
 * a new one, while Apply appends without a lookup. IsSelectableNode decides whether a locked node
 * may be chosen from which predecessor nodes are listed. GetOpenRate compares the listed nodes
 * with the master-data node count for a pair to give a whole percentage. Every lookup is a linear
 * scan.
 */
using System.Collections.Generic;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Domain.AllavoMap
{
    public class AllavoMapCharaList
    {
        /// <summary>
        /// The constructor replaces this initializer, so the list is never null after construction.
        /// </summary>
        private List<AllavoMapChara> _allavoMaps = new List<AllavoMapChara>();

        /// <summary>
        /// コンストラクター
        /// </summary>
        public AllavoMapCharaList(AllavoMapCharaResponse[] allavoMaps)
        {
            // Expects a non-null array; responses are wrapped in order with no duplicate check, so
            // repeated keys in the input stay as separate entries.
            _allavoMaps = new List<AllavoMapChara>();
            for (int i = 0; i < allavoMaps.Length; i++)
            {
                _allavoMaps.Add(new AllavoMapChara(allavoMaps[i]));
            }
        }

        /// <summary>
        /// キズナマップキャラリストを更新(複数)
        /// </summary>
        public void UpdateAllavoMapCharas(AllavoMapCharaResponse[] responses)
        {
            // Applies each response in array order through the single-item update, so a later
            // response with the same key overwrites an earlier one; a null array throws.
            for (int i = 0; i < responses.Length; i++)
            {
                UpdateAllavoMapChara(responses[i]);
            }
        }

        /// <summary>
        /// キズナマップキャラリストを更新(単体)
        /// </summary>
        public void UpdateAllavoMapChara(AllavoMapCharaResponse response)
        {
            // Linear scan for an existing node with the same four-part key; only the first match
            // is updated, then the method returns.
            for (int i = 0; i < _allavoMaps.Count; i++)
            {
                AllavoMapChara allavoMap = _allavoMaps[i];
                
                if (allavoMap.CharaId == response.charaId &&
                    allavoMap.TargetCharaId == response.targetCharaId &&
                    allavoMap.DepthIndex == response.depthIndex &&
                    allavoMap.HeightIndex == response.heightIndex)
                {
                    allavoMap.UpdateResponse(response);
                    return;
                }
            }
            
            // No node with this key was found, so the response is added as a newly unlocked node.
            _allavoMaps.Add(new AllavoMapChara(response));
        }

        /// <summary>
        /// キャラキズナマップ開放リストに入れる
        /// </summary>
        /// <param name="allavoMap"></param>
        public void Apply(AllavoMapCharaResponse allavoMap)
        {
            // Appends without looking up the key, so a response already present ends up listed
            // twice, and GetOpenRate counts both entries.
            _allavoMaps.Add(new AllavoMapChara(allavoMap));
        }

        /// <summary>
        /// キャラソーティング条件と階数高さインデックスでキズナマップチャラを返す
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="targetCharaId"></param>
        /// <param name="depthIndex"></param>
        /// <param name="heightIndex"></param>
        /// <returns></returns>
        public AllavoMapChara GetAllavoMap(int charaId, int targetCharaId, int depthIndex, int heightIndex)
        {
            // Returns the first node whose chara id, target chara id, depth index and height index
            // all match, or null when none does; isUnlockNode and IsSelectableNode treat null as
            // locked.
            for (int i = 0; i < _allavoMaps.Count; i++)
            {
                if(_allavoMaps[i].CharaId == charaId &&
                    _allavoMaps[i].TargetCharaId == targetCharaId &&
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
        /// <param name="charaId"></param>
        /// <param name="targetCharaId"></param>
        /// <returns></returns>
        public List<AllavoMapChara> GetAllavoMaps(int charaId, int targetCharaId)
        {
            // Builds a new list on each call, so callers can change it without touching the stored
            // nodes; the list is empty when the pair has no unlocked node.
            List<AllavoMapChara> allavoMaps = new List<AllavoMapChara>();
            for (int i = 0; i < _allavoMaps.Count; i++)
            {
                if(_allavoMaps[i].CharaId == charaId &&
                    _allavoMaps[i].TargetCharaId == targetCharaId)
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
        /// <param name="targetCharaId"></param>
        /// <param name="depthIndex"></param>
        /// <param name="heightIndex"></param>
        /// <returns></returns>
        public bool IsSelectableNode(int charaId, int targetCharaId, int depthIndex, int heightIndex)
        {
            // The root node at depth 0, height 0 is selectable without any lookup.
            if (depthIndex == 0 && heightIndex == 0)
            {
                return true;
            }
            
            // Starts as selectable and turns false only when the node itself is locked and its
            // predecessor is locked too; an unlocked node stays selectable.
            bool result = true;
            
            AllavoMapChara map = GetAllavoMap(charaId, targetCharaId, depthIndex, heightIndex);
            if(map == null)
            {
                // Height-0 nodes form a chain along the depth axis: for example (3,0) is
                // selectable only once (2,0) is unlocked.
                if(heightIndex == 0)
                {
                    // The clamp only matters for a negative depth, since depth 0 with height 0
                    // returned earlier; a negative depth then checks (0,0).
                    int targetDepth = depthIndex - 1;
                    if(targetDepth < 0)
                    {
                        targetDepth = 0;
                    }
                    AllavoMapChara mapPrev = GetAllavoMap(charaId, targetCharaId, targetDepth, 0);
                    if(mapPrev == null)
                    {
                        result = false;
                    }
                }
                else
                {
                    // A node off the height-0 row depends on the height-0 node at its own depth,
                    // so (3,2) needs (3,0) unlocked; other nodes at that depth are not consulted.
                    AllavoMapChara mapPrev = GetAllavoMap(charaId, targetCharaId, depthIndex, 0);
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
        public bool IsSelectableNode(MasterAllavoMapCharaRecord record)
        {
            // Passes the master record's key fields to the four-argument overload.
            return IsSelectableNode(record.chara_id, record.target_chara_id, record.depth_index, record.height_index);
        }
        
        /// <summary>
        /// すでに開放したノードかを取得する
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool isUnlockNode(MasterAllavoMapCharaRecord record)
        {
            // A node counts as unlocked exactly when an entry with its full key is in the list.
            AllavoMapChara map = GetAllavoMap(record.chara_id, record.target_chara_id, record.depth_index, record.height_index);
            return map != null;
        }
        
        /// <summary>
        /// キズナマップが何%埋まっているかを返す
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="targetCharaId"></param>
        /// <returns></returns>
        public int GetOpenRate(int charaId, int targetCharaId)
        {
            // The denominator is the number of master records for the pair, and the numerator is
            // the number of listed nodes for the same pair.
            List<MasterAllavoMapCharaRecord> records = MasterDataManager.Instance.MasterAllavoMapChara.FindCharaIdAndTargetCharaId(charaId, targetCharaId);
            int count = records.Count;
            
            int openCount = 0;
            for(int i = 0; i < _allavoMaps.Count; i++)
            {
                if(_allavoMaps[i].CharaId == charaId && _allavoMaps[i].TargetCharaId == targetCharaId)
                {
                    openCount += 1;
                }
            }
            
            int rate = 0;
            // With no master records the rate stays 0 instead of dividing by zero.
            if(count > 0)
            {
                // Integer division truncates before FloorToInt sees the value: 3 open nodes out of
                // 8 gives 300 / 8 = 37.
                rate = UnityEngine.Mathf.FloorToInt(openCount * 100 / count);
            }
            
            return rate;
        }
    }
}
