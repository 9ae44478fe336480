/*
 * Serializable record of four integers that JsonUtility fills inside the costume-opening and
 * gacha-execute responses.
 */
namespace Allavo.Infrastructure.WebAPI.AllavoMap
{
    [System.Serializable]
    public class AllavoMapCostumeResponse : Allavo.Domain.Core.JsonModel
    {
        public int charaId;
        public int costumeId;
        public int depthIndex;
        public int heightIndex;
    }
}
