/*
 * Holds a present result for several charas: one LittlePresentAddStatusResponse for each, the
 * updated item, costume string and chara allavo record, plus emblems, map records, scenarios and
 * voice ids.
 */
using System;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Emblem;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Chara;

namespace Allavo.Infrastructure.WebAPI.Practice
{

[System.Serializable]
public class PracticeLittlePresent2Response : JsonModel
{
	/// <summary>
	/// An array of per-chara gains, whereas PracticeLittlePresentResponse holds gains for a single
	/// chara.
	/// </summary>
	public LittlePresentAddStatusResponse[] littlePresentAddStatuses;
	public ItemResponse                     updateItem;
	public string                           updateCostume;
	public CharaAllavoResponse              updateCharaAllavo;
	public EmblemResponse[]                 emblems;
	public AllavoMapCharaResponse[]         allavoMapCharas;
	public AllavoMapCostumeResponse[]       allavoMapCostumes;
	public string[]                         scenarios;
	public int[]                            voiceIds;
}

}
