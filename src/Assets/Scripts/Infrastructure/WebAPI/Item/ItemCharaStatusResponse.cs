/*
 * Serializable per-character record of four integer values, parsed by JsonUtility.
 */
namespace Allavo.Infrastructure.WebAPI.Item
{
    [System.Serializable]
    public class ItemCharaStatusResponse : Allavo.Domain.Core.JsonModel
    {
        public int charaId;
        public int shoot;
        public int dribble;
        public int pass;
        public int defense;
    }
}
