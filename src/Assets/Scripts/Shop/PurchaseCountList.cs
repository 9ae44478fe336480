/*
 * Keeps purchase counts keyed by ProductManId. The list is created from an initial response array
 * and then upserted one entry at a time by Update. Get returns null for a product with no entry.
 */
using UnityEngine;

using Allavo.Infrastructure.WebAPI.Shop;

using System.Collections.Generic;

namespace Allavo.Domain.Shop
{
    public class PurchaseCountList
    {
        private List<PurchaseCount> _purchaseCounts;

        public PurchaseCountList(PurchaseCountResponse[] responses)
        {
            _purchaseCounts = new List<PurchaseCount>();

            // A null array throws. A null element gives an entry with id 0 and count 0 through the
            // PurchaseCount constructor.
            for (int i = 0; i < responses.Length; i++)
            {
                PurchaseCount purchaseCount = new PurchaseCount(responses[i]);
                _purchaseCounts.Add(purchaseCount);
            }
        }

        public void Update(PurchaseCountResponse response)
        {
            for (int i = 0; i < _purchaseCounts.Count; i++)
            {
                if (_purchaseCounts[i].ProductManId == response.productManId)
                {
                    _purchaseCounts[i].UpdateResponse(response);
                    return;
                }
            }

            // With no matching id, the count is appended at the end with no sorting.
            PurchaseCount purchaseCount = new PurchaseCount(response);
            _purchaseCounts.Add(purchaseCount);
        }

        public PurchaseCount Get(int productManId)
        {
            for (int i = 0; i < _purchaseCounts.Count; i++)
            {
                if(_purchaseCounts[i].ProductManId == productManId)
                {
                    return _purchaseCounts[i];
                }
            }

            // Returns null, not a zero-count entry, when the product has never been recorded.
            return null;
        }

        public List<PurchaseCount> GetAll()
        {
            return _purchaseCounts;
        }
    }
}
