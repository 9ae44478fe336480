/*
 * Serializable item holding of a user, with type, id and count integers.
 */
namespace Allavo.Infrastructure.WebAPI.Item
{
    [System.Serializable]
    public class ItemResponse : Allavo.Domain.Core.JsonModel
    {
        public int userId;
        public int itemType;
        public int itemId;
        public int itemNum;
    }
}
