/*
 * Read-only view of one shop product response. Every property reads the current response, so
 * UpdateResponse changes all values at once. A product has two identifiers: ProductList matches on
 * the string ProductId, while purchase counts are keyed by the int ProductManId.
 */
using UnityEngine;

using Allavo.Infrastructure.WebAPI.Shop;

namespace Allavo.Domain.Shop
{
    public class Product
    {
        private ProductResponse _response;

        public Product(ProductResponse response)
        {
            _response = response;
        }

        public int ProductManId
        {
            get
            {
                return _response.productManId;
            }
        }

        public string ProductId
        {
            get
            {
                return _response.productId;
            }
        }

        public string StoreProductId
        {
            get
            {
                return _response.storeProductId;
            }
        }

        public string Name
        {
            get
            {
                return _response.name;
            }
        }

        public string Description
        {
            get
            {
                return _response.description;
            }
        }

        public int Price
        {
            get
            {
                return _response.price;
            }
        }

        public int SStar
        {
            get
            {
                // SStar and FreeSStar are returned as given; no total is computed here.
                return _response.sstar;
            }
        }

        public int FreeSStar
        {
            get
            {
                return _response.freeSStar;
            }
        }

        public int LimitCount
        {
            get
            {
                return _response.limitCount;
            }
        }

        public int Sort
        {
            get
            {
                return _response.sort;
            }
        }

        public string ImagePath
        {
            get
            {
                return _response.imagePath;
            }
        }

        public string StartTime
        {
            get
            {
                // Start and end times stay raw strings; nothing here parses or compares them.
                return _response.startTime;
            }
        }

        public string EndTime
        {
            get
            {
                return _response.endTime;
            }
        }

        public void UpdateResponse(ProductResponse response)
        {
            // Replaces the whole response; nothing from the old one is kept or merged.
            _response = response;
        }
    }
}
