/*
 * Holds one user's login bonus progress as JSON-mapped fields: ids, current login day, next,
 * created and updated times, chara id and an int isMember flag.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.LoginBonus
{

[System.Serializable]
public class LoginBonusResponse : JsonModel
{
	public int	userId;
	public int	loginBonusId;
	public int	loginDay;
	public long	nextTime;
	public long     createdAt;
	public long     updatedAt;
	public int charaId;
	public int	isMember;
}

}
