/*
 * Wraps one server response for an unlocked node on a costume's map. It exposes the chara id,
 * costume id, depth index and height index, the four values AllavoMapCostumeList uses as the node
 * key.
 */
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Domain.AllavoMap
{
    public class AllavoMapCostume
    {
        private AllavoMapCostumeResponse _allavoMapCostumeResponse;

         /// <summary>
        /// constructor
        /// </summary>
        public AllavoMapCostume(AllavoMapCostumeResponse allavoMapCostumeResponse)
        {
            _allavoMapCostumeResponse = allavoMapCostumeResponse;
        }

        /// <summary>
        /// キャラクターID
        /// </summary>
        public int CharaId
        {
            get { return _allavoMapCostumeResponse.charaId; }
        }

        /// <summary>
        /// ターゲットコスチュームID
        /// </summary>
        public int TargetCostumeId
        {
            // Read from the response's costumeId field, so the target on this map is a costume,
            // not a second character.
            get { return _allavoMapCostumeResponse.costumeId; }
        }

        /// <summary>
        /// 階数インデックス
        /// </summary>
        public int DepthIndex
        {
            get { return _allavoMapCostumeResponse.depthIndex; }
        }

        /// <summary>
        /// 高さインデックス
        /// </summary>
        public int HeightIndex
        {
            get { return _allavoMapCostumeResponse.heightIndex; }
        }

        /// <summary>
        /// Replaces the wrapped response in place, so list lookups see the new values on their next
        /// read.
        /// </summary>
        public void UpdateResponse(AllavoMapCostumeResponse response)
        {
            _allavoMapCostumeResponse = response;
        }
    }
}
