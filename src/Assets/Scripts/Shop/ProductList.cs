/*
 * Holds shop products in response order, merges later responses by the string ProductId, and can
 * return a copy ordered by the Sort field.
 */
using UnityEngine;

using Allavo.Infrastructure.WebAPI.Shop;

using System.Collections.Generic;
using System.Linq;

namespace Allavo.Domain.Shop
{
    public class ProductList
    {
        List<Product> _products;

        public ProductList(ProductResponse[] responses)
        {
            _products = new List<Product>();

            // Throws if responses is null.
            for (int i = 0; i < responses.Length; i++)
            {
                Product product = new Product(responses[i]);
                _products.Add(product);
            }
        }

        public void UpdateProduct(ProductResponse response)
        {
            //対象のアイテムがあったら書き換える
            for (int i = 0; i < _products.Count; i++)
            {
                // String == compares contents, so a new response with the same id text replaces
                // the existing entry; no match appends the product at the end.
                if (_products[i].ProductId == response.productId)
                {
                    _products[i].UpdateResponse(response);
                    return;
                }
            }

            //対象のアイテムが見つからなかったら追加する
            Product product = new Product(response);
            _products.Add(product);
        }

        public Product GetProduct(string productId)
        {
            for (int i = 0; i < _products.Count; i++)
            {
                if (_products[i].ProductId == productId)
                {
                    return _products[i];
                }
            }
            return null;
        }

        public List<Product> GetProducts()
        {
            // Returns the live list, unlike GetSortedProducts, which returns a new one.
            return _products;
        }

        public List<Product> GetSortedProducts()
        {
            // OrderBy is stable and builds a new list. Products with equal Sort keep their stored
            // order, so Sort values 3, 1, 3 come out as 1, 3, 3 with the two 3s in their original
            // order. Reordering the result leaves the stored list unchanged.
            List<Product> sortedProducts = _products.OrderBy(product => product.Sort).ToList();

            return sortedProducts;
        }
    }
}
