/*
 * Holds one server response with a character's status values (maximum level, shoot, dribble, pass
 * and defense) and exposes them read-only. SetResponse swaps in a new response, so
 * AllavoMapCharaStatusList can refresh an entry in place without replacing the object.
 */
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Domain.AllavoMap
{
    public class AllavoMapCharaStatus
    {
        /// <summary>
        /// Every getter reads this field, so a null response makes each property read throw.
        /// </summary>
        private AllavoMapCharaStatusResponse _response;

        public AllavoMapCharaStatus(AllavoMapCharaStatusResponse response)
        {
            _response = response;
        }

        /// <summary>
        /// キャラid
        /// </summary>
        public int CharaId
        {
            get { return _response.charaId; }
        }
        
        public int MaxLv
        {
            get { return _response.maxLv; }
        }
        
        public int Shoot
        {
            get { return _response.shoot; }
        }
        
        public int Dribble
        {
            get { return _response.dribble; }
        }
        
        public int Pass
        {
            get { return _response.pass; }
        }
        
        public int Defense
        {
            get { return _response.defense; }
        }
        
        public void SetResponse(AllavoMapCharaStatusResponse response)
        {
            _response = response;
        }        
    }
}
