/*
 * Serializable record of six integer fields keyed by charaId, which JsonUtility fills inside both
 * map-opening responses.
 */
namespace Allavo.Infrastructure.WebAPI.AllavoMap
{
    [System.Serializable]
    public class AllavoMapCharaStatusResponse : Allavo.Domain.Core.JsonModel
    {
        public int charaId;
        public int maxLv;
        public int shoot;
        public int dribble;
        public int pass;
        public int defense;
    }
}
