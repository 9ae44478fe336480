/*
 * Serializable record of four integers, filled by JsonUtility inside the map and gacha responses.
 */
namespace Allavo.Infrastructure.WebAPI.AllavoMap
{
    [System.Serializable]
    public class AllavoMapCharaResponse : Allavo.Domain.Core.JsonModel
    {
        public int charaId;
        public int targetCharaId;
        public int depthIndex;
        public int heightIndex;
    }
}
