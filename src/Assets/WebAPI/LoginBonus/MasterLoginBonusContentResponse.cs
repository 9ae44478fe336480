/*
 * Holds one reward row of a login bonus, keyed by bonus id and login day, with object type, id,
 * count and flags.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.LoginBonus
{

[System.Serializable]
public class MasterLoginBonusContentResponse : JsonModel
{
	public int	loginBonusId;
	public int loginDay;
	public int	objectType;
	public int	objectId;
	public int	objectNum;
    public string addObject;
	public int	isPaySStarBuy;
}

}
