/*
 * Holds one store product: its ID, its Unity IAP product type and its per-store IDs, all set once
 * in the constructor. UnityIAPStoreListener adds each one to the purchasing configuration.
 */
namespace Allavo.Core
{
    using UnityEngine.Purchasing;

    /// <summary>
    /// ストアに登録する商品（ProductID・種別・ストアごとのID）
    /// </summary>
    public class UnityIAPProduct
    {
        public string ProductId { get; private set; }
        public ProductType Type { get; private set; }
        public IDs Ids { get; private set; }

        public UnityIAPProduct(string productId, ProductType type, IDs ids)
        {
            ProductId = productId;
            Type = type;
            Ids = ids;
        }
    }
}
