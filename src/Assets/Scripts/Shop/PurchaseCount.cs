/*
 * Holds how many times one product, keyed by ProductManId, has been bought. The values are copied
 * out of the response rather than read through it.
 */
using UnityEngine;

using Allavo.Infrastructure.WebAPI.Shop;

namespace Allavo.Domain.Shop
{
    public class PurchaseCount
    {
        private int _productManId;
        private int _purchaseCount;

        public PurchaseCount()
        {
            _productManId = 0;
            _productManId = 0;
        }

        public PurchaseCount(PurchaseCountResponse response)
        {
            // A null response leaves both values at 0.
            if (response != null)
            {
                _productManId = response.productManId;
                _purchaseCount = response.purchaseCount;
            }
        }

        public int ProductManId
        {
            get
            {
                return _productManId;
            }
        }

        public int Count
        {
            get
            {
                return _purchaseCount;
            }
        }

        public void UpdateResponse(PurchaseCountResponse response)
        {
            // Overwrites both values, including the id; the list calls this only on the entry
            // whose id already matches.
            _productManId = response.productManId;
            _purchaseCount = response.purchaseCount;
        }
    }
}
