/*
 * Holds one post and can fill itself from a comma-separated string through SetFromStrResponse.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Post
{

[System.Serializable]
public class PostResponse : JsonModel
{
	public int    no;
	public int    objectType;
	public int    objectId;
	public int    objectNum;
	public string message;
	public int    isPaySStarBuy;
	public int    isRetentionLimit;
	public long   createdAt;
	public long   limitTime;

	/// <summary>
	/// Reads the parts left to right. Fewer than eight parts throws IndexOutOfRangeException, and a
	/// part that is not a number throws FormatException. The message must not contain a comma,
	/// because every comma starts a new part.
	/// </summary>
	public void SetFromStrResponse(string response)
	{
		string[] words = response.Split(',');
		int i = 0;
		this.no				= int.Parse (words[i++]);
		this.objectType		= int.Parse (words[i++]);
		this.objectId		= int.Parse (words[i++]);
		this.objectNum		= int.Parse (words[i++]);
		this.message		= words[i++];
		this.isPaySStarBuy	= int.Parse (words[i++]);
		// Nine parts include isRetentionLimit, while eight omit it and the field copies
		// isPaySStarBuy. For example, "5,1,100,3,hi,0,10,20" gives isRetentionLimit 0, createdAt
		// 10 and limitTime 20.
		if (words.Length >= 9) {
			this.isRetentionLimit = int.Parse (words[i++]);
		} else {
			this.isRetentionLimit = this.isPaySStarBuy;
		}
		this.createdAt		= long.Parse (words[i++]);
		this.limitTime		= long.Parse (words[i++]);
	}
}

}
