/*
 * Checks game rules for teams, auto edit, the allavo map, exchanges, costume levels, purchase
 * limits, gacha, challenges, CP recovery, clubroom lines and soccer game data. Each rule is
 * checked against small master tables written for the test. The constructor freezes the clock at
 * Now, writes the shared masters and signs in user 7 with charas 1 to 3, each wearing one costume;
 * Dispose lifts the freeze. Tests needing further masters write them before constructing the
 * object that reads them.
 */
using System;
using System.IO;
using System.Linq;
using Amazing;
using Allavo.Data.Master;
using Allavo.Domain.AllavoMap;
using Allavo.Domain.Challenge;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Exchange;
using Allavo.Domain.Shop;
using Allavo.Domain.SoccerGame;
using Allavo.Domain.SoccerGameEncounter;
using Allavo.Domain.Team;
using Allavo.Domain.TeamEdit;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Challenge;
using Allavo.Infrastructure.WebAPI.Exchange;
using Allavo.Infrastructure.WebAPI.Gacha;
using Allavo.Infrastructure.WebAPI.Shop;
using Allavo.Infrastructure.WebAPI.SoccerGameEncounter;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Infrastructure.WebAPI.User;
using UnityEngine;
using Xunit;
using static Ui;

public class DomainTests : IDisposable
{
	// 2026-06-15 12:00 (Noon, summer) in the game's time zone
	static readonly long Now = TimeUtil.ToUnixTime("2026-06-15 12:00:00");

	public DomainTests()
	{
		FrameStepper.Reset();
		PlayerPrefs.DeleteAll();
		// Every time rule below reads this frozen value, so results do not depend on when the test
		// runs.
		TimeUtil.SetTimeFreeze(Now);
		// 1: GK, 2-5: DF, 6-9: MF, 10-11: FW; skill positions 10, 6, 2; bonus shoot 10%, dribble 20%, pass 30%, defense 40%
		Master("m_formation.tsv", "1\t4-4-2\td\t4\t3\t3\t3\t3\t2\t2\t2\t2\t1\t1\t10\t6\t2");
		Master("m_formation_param.tsv", "1\t10\t20\t30\t40");
		Master("m_formation_position.tsv", "1" + string.Concat(Enumerable.Repeat("\t0,0", 11)));
		Master("m_chara.tsv", new[] { "1\tA\ta\t1\t1\t0\t0\t0", "2\tB\tb\t1\t1\t0\t0\t0", "3\tC\tc\t1\t1\t0\t0\t0" }
			.Concat(Enumerable.Range(0, 11).Select(i => (10000 + i) + "\tMob\tm\t1\t1\t0\t0\t0")).ToArray());
		Master("m_costume.tsv", "10101\t1\t1\t1\t1\tU1\td\t0\t0\t0\t0\t0\t0\t1\t0\t0\t0\t0",
			"20101\t1\t2\t1\t1\tU2\td\t0\t0\t0\t0\t0\t0\t1\t0\t0\t0\t0", "30101\t1\t3\t1\t1\tU3\td\t0\t0\t0\t0\t0\t0\t1\t0\t0\t0\t0");
		Master("m_waza.tsv", "1\tW\td\t1\t10\t30\t1");
		Master("m_costume_allavo_rate.tsv", "0\t99999\t100");
		Master("m_skill.tsv");
		MasterDataManager.Instance.Cleanup();
		Signin("{\"user\":{\"userId\":7,\"cp\":3,\"maxCP\":10},"
			+ "\"costumes\":[\"10101,1,30,0,0,0,0,0,0,0\",\"20101,2,90,0,0,0,0,0,0,0\",\"30101,1,0,0,0,0,0,0,0,0\"],"
			+ "\"charas\":[" + Chara(1, 10101, 50, 0, 0, 20) + "," + Chara(2, 20101, 30, 0, 0, 60) + "," + Chara(3, 30101, 10, 0, 40, 30) + "]}");
	}

	public void Dispose()
	{
		TimeUtil.SetTimeFreeze(0);
		FrameStepper.Reset();
	}

	/// <summary>
	/// Stats are emitted in shoot, dribble, pass, defense order, which the status and auto edit
	/// tests rely on.
	/// </summary>
	static string Chara(int id, int costumeId, int shoot, int dribble, int pass, int defense)
	{
		return "{\"charaId\":" + id + ",\"costumeId\":" + costumeId + ",\"shoot\":" + shoot + ",\"dribble\":" + dribble + ",\"pass\":" + pass + ",\"defense\":" + defense + "}";
	}


	static void Signin(string json)
	{
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>(json));
	}

	[Fact]
	public void TeamTotalStatusCountsMobsWithTheFormationBonus()
	{
		var response = new TeamResponse { teamId = 1, formationId = 1, memberCharaId1 = 1 };
		for (int i = 2; i <= 11; i++)
		{
			typeof(TeamResponse).GetField("memberCharaId" + i).SetValue(response, 10000 + i);
		}
		var team = new Allavo.Domain.Team.Team(response);
		var total = team.GetTeamTotalStatusData();

		// chara 1: 50/0/0/20 plus 10% shoot (5) and 40% defense (8); 10 mobs: 10 plus ceil(10 * bonus)
		Assert.Equal(55 + 10 * 11, total.TotalShoot);
		Assert.Equal(10 * 12, total.TotalDribble);
		Assert.Equal(10 * 13, total.TotalPass);
		// Chara 1's defense is 20 + 8 = 28, and the ten mobs add 10 + 4 each.
		Assert.Equal(28 + 10 * 14, total.TotalDefense);
		// Correct sums only the bonus parts: 5 and 8 from chara 1, plus the mobs' 10, 20, 30 and
		// 40.
		Assert.Equal(5 + 10 + 20 + 30 + 8 + 40, total.Correct.TotalStatus);
		Assert.True(team.IsGK(1));
		Assert.True(team.IsRegulation());
	}

	[Fact]
	public void AutoEditPutsTheBestCharaOnThePositionsOfTheEditType()
	{
		// Under Shoot, charas ranked by shoot (50, 30, 10) fill FW slots 10 and 11, then MF slot
		// 6, while GK slot 1 gets mob 10000.
		var shoot = new AutoEdit(new TeamResponse { teamId = 1, formationId = 1 });
		shoot.SetAutoTeam(EditType.Shoot);
		var team = shoot.GetEditTeam();
		Assert.Equal(new[] { 1, 2, 3 }, new[] { team.memberCharaId10, team.memberCharaId11, team.memberCharaId6 });
		Assert.Equal(10000, team.memberCharaId1);

		// Under Defense, ranked by defense (60, 30, 20), chara 2 takes GK slot 1 and chara 3 takes
		// DF slot 2.
		var defense = new AutoEdit(new TeamResponse { teamId = 1, formationId = 1 });
		defense.SetAutoTeam(EditType.Defense);
		Assert.Equal(2, defense.GetEditTeam().memberCharaId1);
		Assert.Equal(3, defense.GetEditTeam().memberCharaId2);
	}

	[Fact]
	public void AllavoMapCostumeNodesOpenInOrderAndCountTheOpenRate()
	{
		Master("m_allavo_map_costume.tsv", "1\t10101\t0\t0\t1\t0\t0\t0\t0\t0", "1\t10101\t1\t0\t2\t0\t0\t0\t0\t0",
			"1\t10101\t1\t1\t3\t0\t0\t0\t0\t0", "1\t10101\t2\t0\t4\t0\t0\t0\t0\t0");
		// Only node (0, 0) starts open; the four master rows place nodes at (0, 0), (1, 0), (1, 1)
		// and (2, 0).
		var list = new AllavoMapCostumeList(new[] { new AllavoMapCostumeResponse { charaId = 1, costumeId = 10101, depthIndex = 0, heightIndex = 0 } });

		// The node one depth past an open node is selectable, but (1, 1) and depth 2 must wait for
		// (1, 0). One of four nodes open gives a rate of 25.
		Assert.True(list.IsSelectableNode(1, 10101, 0, 0));
		Assert.True(list.IsSelectableNode(1, 10101, 1, 0));
		Assert.False(list.IsSelectableNode(1, 10101, 1, 1));
		Assert.False(list.IsSelectableNode(1, 10101, 2, 0));
		Assert.Equal(25, list.GetOpenRate(1, 10101));

		// Opening (1, 0) unlocks both (1, 1) and (2, 0), and two of four open gives 50.
		list.Apply(new AllavoMapCostumeResponse { charaId = 1, costumeId = 10101, depthIndex = 1, heightIndex = 0 });
		Assert.True(list.IsSelectableNode(1, 10101, 1, 1));
		Assert.True(list.IsSelectableNode(1, 10101, 2, 0));
		Assert.Equal(50, list.GetOpenRate(1, 10101));
	}

	[Fact]
	public void ExchangeNeedsPointsAndRemainingCount()
	{
		var exchange = new MasterExchange(new MasterExchangeResponse { exchangeId = 5, exchangePoint = 100, exchangeMaxNum = 3 });
		GlobalData.Instance.UpdateExchangePoint(150);
		GlobalData.Instance.UpdateExchangeNumList(new[] { new ExchangeNumResponse { exchangeId = 5, num = 2 } });
		// 150 points cover the cost of 100, and 2 of 3 uses leave 1, shown as 1/3.
		Assert.True(exchange.CanExchange());
		Assert.Equal("残 1/3", exchange.GetRemainExchangeNumText());

		GlobalData.Instance.UpdateExchangeNumList(new[] { new ExchangeNumResponse { exchangeId = 5, num = 3 } });
		Assert.False(exchange.CanExchange());

		// With the count list cleared to null, the 99 points alone fall short of the cost of 100.
		GlobalData.Instance.UpdateExchangeNumList(null);
		GlobalData.Instance.UpdateExchangePoint(99);
		Assert.False(exchange.CanExchange());
		// A default response has a max count of 0, which shows the unlimited text.
		Assert.Equal("回数制限なし", new MasterExchange(new MasterExchangeResponse()).GetRemainExchangeNumText());
	}

	[Fact]
	public void CostumeLevelComesFromExp()
	{
		var costumes = GlobalData.Instance.CostumeList;
		var lv1 = costumes.GetCostume(10101);
		Assert.False(lv1.IsLvMax());
		// Costume 10101 is below max level and reports 60 as its next-level exp, while the
		// max-level 20101 reports -1 and can use its waza.
		Assert.Equal(60, lv1.GetNextLvExp());
		Assert.Equal("Lv.1/2", lv1.GetLvText());
		var max = costumes.GetCostume(20101);
		Assert.True(max.IsLvMax());
		Assert.True(max.IsWazaUse());
		Assert.Equal(-1, max.GetNextLvExp());
	}

	[Fact]
	public void PurchaseLimitDependsOnTheAgeType()
	{
		// With 1200 already spent, AGE_10 leaves 3800 and AGE_16 leaves 18800, so their caps are
		// 5000 and 20000. AGE_18 has no cap.
		var limit = new PurchaseLimit(new PurchaseLimitResponse { price = 1200 });
		PlayerPrefs.SetInt("AgeType", (int)Allavo.LocalSaveData.AgeTypes.AGE_10);
		Assert.Equal(3800, limit.GetRemainingPrice());
		PlayerPrefs.SetInt("AgeType", (int)Allavo.LocalSaveData.AgeTypes.AGE_16);
		Assert.Equal(18800, limit.GetRemainingPrice());
		PlayerPrefs.SetInt("AgeType", (int)Allavo.LocalSaveData.AgeTypes.AGE_18);
		Assert.Equal(PurchaseLimit.RemainingPriceInfinite, limit.GetRemainingPrice());
		PlayerPrefs.SetInt("AgeType", 1);
		Assert.Equal(0, new PurchaseLimit(new PurchaseLimitResponse { price = 6000 }).GetRemainingPrice());
	}

	[Fact]
	public void GachaDailyLimitResetsOnTheNextDay()
	{
		var gacha = new Allavo.Domain.Gacha.Gacha(JsonUtility.FromJson<MasterGachaResponse>("{\"gachaId\":3,\"dailyLimitCount\":1,\"consumeType\":2,\"totalLimitCount\":-1}"));
		Assert.False(gacha.IsDailyLimitOver());
		// A single roll an hour before Now uses up the daily limit of 1; the total limit of -1 is
		// not reported as over.
		gacha.UpdateGacha(new GachaResponse { gachaId = 3, dailyRollCount = 1, dailyUpdatedAt = Now - 3600, boxGachaContentResponses = new BoxGachaContentResponse[0] });
		Assert.True(gacha.IsDailyLimitOver());
		Assert.Equal(0, gacha.GetDailyLimitLeft());
		Assert.False(gacha.IsTotalLimitOver());

		// A day later the daily window has turned over, so 1 roll is left again without any new
		// update.
		TimeUtil.SetTimeFreeze(Now + 86400);
		Assert.True(gacha.IsUpdateDaily());
		Assert.Equal(1, gacha.GetDailyLimitLeft());
	}

	[Fact]
	public void ChallengeClearCountsOnlyReachedAndUnreceivedOnes()
	{
		Master("m_challenge.tsv", "1\t1\t0\tdaily\t1\t3\t1\t0\t10\t\t", "2\t2\t0\tweekly\t101\t5\t1\t0\t10\t\t",
			"3\t1\t0\tdaily\t2\t1\t1\t0\t10\t\t");
		var next = Now + 3600;
		// Challenge 3 is already received (receiveFlg 1), so only 1 and 2 count. That gives 2 in
		// total: one daily and one weekly.
		var list = new ChallengeList(new[] {
			new ChallengeResponse { challengeId = 1, value = 3, nextTime = next },
			new ChallengeResponse { challengeId = 2, value = 9, nextTime = next },
			new ChallengeResponse { challengeId = 3, value = 1, receiveFlg = 1, nextTime = next } });
		Assert.Equal(2, list.GetClearChallengeNum());
		Assert.Equal(1, list.GetClearChallengeNum(MasterChallengeRecord.CHALLENGE_TYPE_DAILY));
		Assert.Equal(1, list.GetClearChallengeNum(MasterChallengeRecord.CHALLENGE_TYPE_WEEKLY));

		// Challenge 2 keeps the same value, but a nextTime already past drops it from the weekly
		// count.
		list.UpdatChallenge(new ChallengeResponse { challengeId = 2, value = 9, nextTime = Now - 1 });
		Assert.Equal(0, list.GetClearChallengeNum(MasterChallengeRecord.CHALLENGE_TYPE_WEEKLY));
	}

	[Fact]
	public void UserCPRecoversOnePerFiveMinutes()
	{
		var user = GlobalData.Instance.User;
		// CP 3 was set 700 seconds ago. Two full 300-second steps add 2, giving 5, and the next
		// step is 100 seconds in, so 200 seconds remain.
		user.SetCP(3, Now - 700);
		Assert.Equal(5, user.GetCP());
		Assert.Equal(200, user.GetOneCPRecoveryRemainingSecond());
		// 6000 seconds would add 20 CP, but the total stops at the sign-in maxCP of 10.
		user.SetCP(3, Now - 300 * 20);
		Assert.Equal(10, user.GetCP());
		Assert.True(user.IsCPFull());
	}

	[Fact]
	public void ClubroomSerifFollowsTimeZoneAndSeason()
	{
		// 時間帯: 0 全部, 1 朝, 2 昼, 3 夜 / 季節: 0 通年, 2 夏, 4 冬
		Master("m_clubroom_chara_serif.tsv", "1\t1\t0\t2\t2\t\t10\t0\t0\tnoon summer", "2\t1\t0\t3\t0\t\t10\t0\t0\tnight",
			"3\t1\t0\t0\t4\t\t10\t0\t0\twinter", "4\t1\t0\t0\t0\t\t10\t10101\t0\tuniform");
		// At the frozen summer noon the night and winter lines drop out. Forty random draws,
		// deduplicated and sorted, give a stable comparison.
		var noon = new ClubroomChara(1);
		var serifs = Enumerable.Range(0, 40).Select(i => noon.GetRandomSerif()).Distinct().OrderBy(s => s).ToArray();
		Assert.Equal(new[] { "noon summer", "uniform" }, serifs);

		TimeUtil.SetTimeFreeze(TimeUtil.ToUnixTime("2026-12-15 21:00:00"));
		var night = new ClubroomChara(1);
		serifs = Enumerable.Range(0, 40).Select(i => night.GetRandomSerif()).Distinct().OrderBy(s => s).ToArray();
		Assert.Equal(new[] { "night", "uniform", "winter" }, serifs);
	}

	[Fact]
	public void SoccerGameDataKeepsPhasesAndScores()
	{
		var data = new SoccerGameData();
		data.SetPlayGameType(SoccerGameType.DRIBBLE_PHASE);
		data.AddScore(30);
		// Saving the dribble result and then switching to defense makes dribble the previous game
		// type.
		data.SaveGameResult(SoccerGameType.DRIBBLE_PHASE, 0);
		data.SetPlayGameType(SoccerGameType.DEFENSE_PHASE);
		data.AddScore(12);
		data.AddItemData("|4,1,2|");
		Assert.Equal(SoccerGameType.DRIBBLE_PHASE, data.BeforeGameType);
		Assert.Equal(0, data.GetGameResult(SoccerGameType.DRIBBLE_PHASE));
		// A phase with no saved result reads -1, and an unplayed dribble sub-phase reads NO_ACT.
		Assert.Equal(-1, data.GetGameResult(SoccerGameType.PASS_PHASE));
		Assert.Equal((int)DribblePhaseResultType.NO_ACT, data.GetDribblePhaseResult(DribblePhaseType.PHASE1));
		// The 30 from dribble is counted as offense and the 12 from defense as defense, and Score
		// totals both to 42.
		Assert.Equal(new[] { 30, 12, 42 }, new[] { data.GetOffenseScore(), data.GetDefenseScore(), data.Score });
		Assert.Equal("|4,1,2|", data.ItemStringData);

		// Both encounters began 100 seconds before Now: the first's 50-second limit has passed,
		// while the second's 600 has not.
		var encounters = new EncounterList(new[] {
			new SoccerGameEncounterResponse { manId = 1, encounterEnemyId = 2, encounterTime = (int)Now - 100, soccerGameLimitTime = 50 },
			new SoccerGameEncounterResponse { manId = 2, encounterEnemyId = 3, encounterTime = (int)Now - 100, soccerGameLimitTime = 600 } });
		Assert.True(encounters.IsEncounter(true));
		encounters.Reject(2);
		// With true, rejecting man 2 leaves nothing counted, while the call without the argument
		// still returns true for the remaining entry.
		Assert.False(encounters.IsEncounter(true));
		Assert.True(encounters.IsEncounter());
	}
}
