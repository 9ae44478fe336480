/*
 * Holds a purchase limit date and a price as two integers.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Shop
{

[System.Serializable]
public class PurchaseLimitResponse : JsonModel
{
	public int   limitDate;
	public int   price;
}

}
