/*
 * Serializable box gacha content entry of an index, object type, id and count, a num field and a
 * reset flag.
 */
namespace Allavo.Infrastructure.WebAPI.Gacha
{
    [System.Serializable]
    public class MasterBoxGachaContentResponse : Allavo.Domain.Core.JsonModel
    {
        public int contentIndex;
        public int objectType;
        public int objectId;
        public int objectNum;
        public int num;
        public int resetFlag;
    }
}
