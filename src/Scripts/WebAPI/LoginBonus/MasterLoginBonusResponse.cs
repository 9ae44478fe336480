/*
 * Holds one login bonus definition: id, group, priority, name, loop count, and start and end
 * times.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.LoginBonus
{

[System.Serializable]
public class MasterLoginBonusResponse : JsonModel
{
	public int	loginBonusId;
	public int	GroupId;
	public int	priority;
	public string name;
	public int	loopNum;
	public long	startTime;
	public long	endTime;
}

}
