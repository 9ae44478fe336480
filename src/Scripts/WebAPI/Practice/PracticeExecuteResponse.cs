/*
 * Holds a practice result: CP and its recovery time, a success flag, type and variation, exp and
 * allavo gains, and costume exp and level flags. It then lists updated charas and chara kizunas,
 * updated costumes, waza-open chara ids, emblems, map chara and costume records, scenarios, voice
 * ids and encounters.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Emblem;
using Allavo.Infrastructure.WebAPI.SoccerGameEncounter;

namespace Allavo.Infrastructure.WebAPI.Practice
{

[System.Serializable]
public class PracticeExecuteResponse : JsonModel
{
	public int    cp;
	public long   cpRecoveryTime;
	public int    isSuccess;
	public int    practiceType;
	public int    variation;
	public int    addExp;
	public int    addAllavo;
	public int    addCostumeExp;
	public int    costumeLvUpArrival;
	public int    costumeLvMax;
	public string[]                   scenarios;           
	/// <summary>
	/// These two are declared as List rather than arrays; JsonUtility fills both forms by field
	/// name.
	/// </summary>
	public List<CharaResponse>        updateCharas;
	public List<CharaAllavoResponse> updateCharaKizunas;
    public string[]                   updateCostumes;
	public int[]                      wazaOpenCharaIds;
	public EmblemResponse[]         emblems;
	public AllavoMapCharaResponse[]   allavoMapCharas;
	public AllavoMapCostumeResponse[] allavoMapCostumes;
	public int[]                      voiceIds;
	public SoccerGameEncounterResponse[] encounters;
}
}
