/*
 * Serializable item id and count, nested in the open-costume reply.
 */
namespace Allavo.Infrastructure.WebAPI.Item
{
    [System.Serializable]
    public class KeyItemResponse : Allavo.Domain.Core.JsonModel
    {
        public int itemId;
        public int itemNum;
    }
}
