/*
 * Serializable record of an item id and its count as two integers.
 */
namespace Allavo.Infrastructure.WebAPI.Item
{
    [System.Serializable]
    public class RecoveryItemResponse : Allavo.Domain.Core.JsonModel
    {
        public int itemId;
        public int itemNum;
    }
}
