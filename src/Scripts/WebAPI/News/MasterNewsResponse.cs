/*
 * Holds one news entry: id, title, openDate as a long, and platform id.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.News
{

[System.Serializable]
public class MasterNewsResponse : JsonModel
{
	public int	newsId;
	public string	title;
	public long	openDate;
	public int platformId;
}

}
