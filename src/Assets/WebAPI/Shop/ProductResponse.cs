/*
 * Holds one shop product: ids, name and description, price, SStar amounts, limit count, sort
 * order, image path, and start and end times kept as strings.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Shop
{

[System.Serializable]
public class ProductResponse : JsonModel
{
	public int     productManId;
	public string  productId;
	public string  storeProductId;
	public string  name;
	public string  description;
	public int     price;
	public int     sstar;
	public int	   freeSStar;
	public int     limitCount;
	public int     sort;
	public string  imagePath;
	public string  startTime;
	public string  endTime;
}

}
