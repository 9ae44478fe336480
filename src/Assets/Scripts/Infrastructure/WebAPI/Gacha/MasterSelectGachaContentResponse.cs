/*
 * Serializable select gacha content entry of an index, object type, id and count.
 */
namespace Allavo.Infrastructure.WebAPI.Gacha
{
    [System.Serializable]
    public class MasterSelectGachaContentResponse : Allavo.Domain.Core.JsonModel
    {
        public int contentIndex;
        public int objectType;
        public int objectId;
        public int objectNum;
    }
}
