/*
 * Wraps one server response for an unlocked node on a character pair's map. It exposes the chara
 * id, target chara id, depth index and height index, which together form the key that
 * AllavoMapCharaList matches on.
 */
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Domain.AllavoMap
{
    public class AllavoMapChara
    {
        private AllavoMapCharaResponse _response;

         /// <summary>
        /// constructor
        /// </summary>
        public AllavoMapChara(AllavoMapCharaResponse response)
        {
            _response = response;
        }

        /// <summary>
        /// キャラクターID
        /// </summary>
        public int CharaId
        {
            get { return _response.charaId; }
        }

        /// <summary>
        /// ターゲットキャラクターID
        /// </summary>
        public int TargetCharaId
        {
            get { return _response.targetCharaId; }
        }

        /// <summary>
        /// 階数インデックス
        /// </summary>
        public int DepthIndex
        {
            get { return _response.depthIndex; }
        }

        /// <summary>
        /// 高さインデックス
        /// </summary>
        public int HeightIndex
        {
            get { return _response.heightIndex; }
        }

        /// <summary>
        /// Swaps the wrapped response in place, so every holder of this object sees the new values
        /// on its next property read.
        /// </summary>
        public void UpdateResponse(AllavoMapCharaResponse response)
        {
            _response = response;
        }
    }
}
