/*
 * Pairs a product id with how many times it was purchased.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Shop
{

[System.Serializable]
public class PurchaseCountResponse : JsonModel
{
	public int   productManId;
	public int   purchaseCount;
}

}
