/*
 * Works out how much more a player may spend from the amount already spent and a cap chosen by the
 * age type stored in PlayerPrefs. A value of -1 marks both an uncapped limit and an unlimited
 * remaining amount, so callers must check for it before doing arithmetic.
 */
using UnityEngine;

using Allavo.Infrastructure.WebAPI.Shop;

namespace Allavo.Domain.Shop
{
    public class PurchaseLimit
    {
        public const int LimitPriceInfinite = -1;
        public const int RemainingPriceInfinite = -1;

        public PurchaseLimit()
        {
            _limitDate = 0;
            _price = 0;
        }

        public PurchaseLimit(PurchaseLimitResponse response)
        {
            if (response != null)
            {
                _limitDate = response.limitDate;
                _price = response.price;
            }
        }

        private int _limitDate;
        public int LimitDate
        {
            get { return _limitDate; }
        }

        private int _price;
        public int Price
        {
            get { return _price; }
        }

        public int GetRemainingPrice()
        {
            // A missing "AgeType" key reads as 0, which then goes through the same switch as any
            // stored value.
            int ageType = PlayerPrefs.GetInt("AgeType");
            int limitPrice = GetLimitPrice(ageType);

            int remainingPrice = RemainingPriceInfinite;

            if(limitPrice != LimitPriceInfinite)
            {
                // With the AGE_16 cap of 20000 and 15000 spent, 5000 remains. With 25000 spent the
                // result would be -5000, so it is clamped to 0.
                remainingPrice = limitPrice - _price;
                if(remainingPrice < 0)
                {
                    remainingPrice = 0;
                }
            }

            return remainingPrice;
        }

        public int GetLimitPrice(int ageType)
        {
            int limitPrice = LimitPriceInfinite;

            // AGE_18 and any age type not listed both yield LimitPriceInfinite.
            switch (ageType)
            {
                case (int)LocalSaveData.AgeTypes.AGE_10:
                    limitPrice = 5000;
                    break;
                case (int)LocalSaveData.AgeTypes.AGE_16:
                    limitPrice = 20000;
                    break;
                case (int)LocalSaveData.AgeTypes.AGE_18:
                    limitPrice = LimitPriceInfinite;
                    break;
                default:
                    break;
            }

            return limitPrice;
        }
    }
}
