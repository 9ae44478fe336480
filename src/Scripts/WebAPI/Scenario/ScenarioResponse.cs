/*
 * Holds a scenario's read state, filled from a comma-separated string.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Scenario
{
[System.Serializable]
public class ScenarioResponse : JsonModel
{
	public int   scenarioId;
	public int   readFlag;
	public int   selectFlag;

	public void SetFromStrResponse(string response) {
		string[] words = response.Split(',');
		this.scenarioId  = int.Parse (words[0]);
		this.readFlag    = int.Parse (words[1]);
		// The third part is optional: "12,1" leaves selectFlag as it was, while "12,1,3" sets it
		// to 3.
		if (2 < words.Length) {
			this.selectFlag = int.Parse (words[2]);
		}
	}
}

}
