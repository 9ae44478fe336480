using System;
using System.IO;
using System.Linq;
using Allavo;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Friend;
using Allavo.Infrastructure.WebAPI;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Challenge;
using Allavo.Infrastructure.WebAPI.EventMap;
using Allavo.Infrastructure.WebAPI.Exchange;
using Allavo.Infrastructure.WebAPI.Friend;
using Allavo.Infrastructure.WebAPI.User;
using Amazing;
using Amazing.Unity;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Screens 5: each job's requests as its screen sends them, with the answers applied as the screen applies them.
public class Screens5Tests : IDisposable
{
	static readonly long Now = TimeUtil.ToUnixTime("2026-06-15 12:00:00");
	private readonly StubServer _server = new StubServer();

	public Screens5Tests()
	{
		FrameStepper.Reset();
		PlayerPrefs.DeleteAll();
		TimeUtil.SetTimeFreeze(Now);
		ApplicationConfig.SetDomain(_server.Url + "app/", _server.Url + "html/", _server.Url + "res/", "1", "");
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>("{\"user\":{\"userId\":7,\"rank\":1,\"mp\":100},"
			+ "\"sstar\":{\"freeSStar\":50,\"paySStar\":30},\"exchangePoint\":500,\"items\":[{\"itemId\":3,\"itemNum\":1}],"
			+ "\"allavoMapCharas\":[{\"charaId\":1,\"targetCharaId\":2}],\"posts\":[\"1,1,3,2,m,0,0,0\",\"2,2,0,5,m,0,0,0\"]}"));
	}

	public void Dispose()
	{
		TestStore.Pays = false;
		TimeUtil.SetTimeFreeze(0);
		_server.Dispose();
		FrameStepper.Reset();
	}

	// Sends the request and steps frames until the answer is in.
	static T Send<T>(BaseAPI api, Action<Action<T>> request) where T : class
	{
		T answer = null;
		request(r => answer = r);
		Assert.True(FrameStepper.RunUntil(() => api.IsCompleted, 600));
		return answer;
	}

	JObject Sent(string path) { return JObject.Parse(_server.Received(path).Last().Json); }

	static void Master(string file, params string[] rows)
	{
		var path = Path.Combine(Application.persistentDataPath, MasterDataManager.MasterDataPath + file);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, "header\n" + string.Join("\n", rows));
		MasterDataManager.Instance.Cleanup();
	}

	[Fact]
	public void AllavoMapOpenCharaOpensTheNodeAndSpendsMP()
	{
		var gd = GlobalData.Instance;
		Assert.True(gd.AllavoMapCharaList.IsSelectableNode(1, 2, 1, 0));
		Assert.False(gd.AllavoMapCharaList.IsSelectableNode(1, 2, 1, 1));
		Assert.True(gd.User.HasMP(30));
		_server.SetAnswer("allavo_map/open_chara", "{\"mp\":70,\"allavoMapChara\":{\"charaId\":1,\"targetCharaId\":2,\"depthIndex\":1,\"heightIndex\":0},\"scenarios\":[\"100020101,0\"]}");

		var api = new AllavoMapOpenCharaAPI();
		var answer = Send<AllavoMapOpenCharaAPIResponse>(api, cb => api.Request(new AllavoMapOpenCharaAPIRequest { charaId = 1, targetCharaId = 2, depthIndex = 1 }, cb));
		gd.User.SetMP(answer.mp);
		gd.AllavoMapCharaList.Apply(answer.allavoMapChara);
		gd.ScenarioList.UpdateScenarios(answer.scenarios);

		Assert.Equal(1, (int)Sent("allavo_map/open_chara")["depthIndex"]);
		Assert.Equal(70, gd.User.MP);
		Assert.NotNull(gd.AllavoMapCharaList.GetAllavoMap(1, 2, 1, 0));
		Assert.True(gd.AllavoMapCharaList.IsSelectableNode(1, 2, 1, 1));
		Assert.True(gd.AllavoMapCharaList.IsSelectableNode(1, 2, 2, 0));
		Assert.True(gd.ScenarioList.IsUnlockScenario(100020101));
	}

	[Fact]
	public void EventMapOpenSpendsEMP()
	{
		var gd = GlobalData.Instance;
		_server.SetAnswer("event_map/load", "{\"eventId\":5,\"emp\":300,\"eventMaps\":[{\"charaId\":1}]}");
		_server.SetAnswer("event_map/open", "{\"eventId\":5,\"emp\":250,\"eventMap\":{\"charaId\":1,\"depthIndex\":1}}");

		var load = new EventMapLoadAPI();
		var map = Send<EventMapLoadAPIResponse>(load, cb => load.Request(new EventMapLoadAPIRequest(), cb));
		gd.UpdateEventMapPoint(map.eventId, map.emp);
		gd.UpdateEventMapList(map.eventMaps);
		Assert.False(gd.EventMapList.IsSelectableNode(1, 2, 0));

		var open = new EventMapOpenAPI();
		var answer = Send<EventMapOpenAPIResponse>(open, cb => open.Request(new EventMapOpenAPIRequest { eventId = gd.EventMapPoint.EventId, charaId = 1, depthIndex = 1 }, cb));
		gd.UpdateEventMapPoint(answer.eventId, answer.emp);
		gd.EventMapList.Apply(answer.eventMap);

		Assert.Equal(5, (int)Sent("event_map/open")["eventId"]);
		Assert.Equal(250, gd.EventMapPoint.EMP);
		Assert.False(gd.EventMapPoint.HasEMP(300));
		Assert.True(gd.EventMapList.IsSelectableNode(1, 2, 0));
	}

	[Fact]
	public void ExchangeConvertsEMPAndExecutesAnExchange()
	{
		var gd = GlobalData.Instance;
		_server.SetAnswer("exchange/load", "{\"exchangePoint\":500,\"masterExchanges\":[{\"exchangeId\":9,\"tabId\":1,\"objectType\":1,\"objectId\":3,\"objectNum\":1,\"exchangePoint\":200,\"exchangeMaxNum\":3}],"
			+ "\"masterExchangeTabs\":[{\"exchangeTabId\":1,\"tabName\":\"T\"}],\"eventId\":5,\"emp\":300}");
		_server.SetAnswer("exchange/convert", "{\"beforeEventMapPoint\":300,\"afterEventMapPoint\":200,\"beforeExchangePoint\":500,\"afterExchangePoint\":600}");
		_server.SetAnswer("exchange/execute", "{\"exchangePoint\":200,\"exchangeNums\":[{\"exchangeId\":9,\"num\":2}]}");

		var load = new ExchangeLoadAPI();
		var loaded = Send<ExchangeLoadAPIResponse>(load, cb => load.Request(new ExchangeLoadAPIRequest(), cb));
		gd.UpdateExchangePoint(loaded.exchangePoint);
		gd.UpdateMasterExchangeList(loaded.masterExchanges);
		gd.UpdateMasterExchangeTabList(loaded.masterExchangeTabs);
		gd.UpdateExchangeNumList(loaded.exchangeNums);
		gd.UpdateEventMapPoint(loaded.eventId, loaded.emp);
		Assert.NotEqual((int)ConvertFlag.Convert, loaded.exchangeAutoConvertResult.isConvert);

		var convert = new ExchangeConvertAPI();
		var converted = Send<ExchangeConvertAPIResponse>(convert, cb => convert.Request(new ExchangeConvertAPIRequest { eventId = 5, eventMapPoint = 100 }, cb));
		gd.UpdateEventMapPoint(5, converted.afterEventMapPoint);
		gd.UpdateExchangePoint(converted.afterExchangePoint);
		Assert.Equal(100, (int)Sent("exchange/convert")["eventMapPoint"]);
		Assert.Equal(200, gd.EventMapPoint.EMP);

		var exchange = gd.MasterExchangeList.GetMasterExchangesByTabId(1).Single();
		Assert.True(exchange.CanExchange());
		var execute = new ExchangeExecuteAPI();
		var executed = Send<ExchangeExecuteAPIResponse>(execute, cb => execute.Request(new ExchangeExecuteAPIRequest { exchangeId = exchange.ExchangeId, exchangeNum = 2 }, cb));
		gd.UpdateExchangePoint(executed.exchangePoint);
		gd.UpdateExchangeNumList(executed.exchangeNums);

		Assert.Equal(2, (int)Sent("exchange/execute")["exchangeNum"]);
		Assert.Equal(200, gd.ExchangePoint.Point);
		Assert.Equal("残 1/3", exchange.GetRemainExchangeNumText());
		Assert.True(exchange.CanExchange());
		gd.UpdateExchangePoint(199);
		Assert.False(exchange.CanExchange());
	}

	[Fact]
	public void ChallengeListAndReceiveCountTheReceivableOnes()
	{
		var gd = GlobalData.Instance;
		Master("m_challenge.tsv", "1\t1\t0\tdaily\t1\t3\t1\t0\t10\t\t", "2\t1\t0\tdaily\t2\t1\t1\t0\t10\t\t");
		long next = Now + 3600;
		_server.SetAnswer("challenge/list", "{\"challenges\":[{\"challengeId\":1,\"value\":3,\"nextTime\":" + next + "},{\"challengeId\":2,\"value\":1,\"nextTime\":" + next + "}]}");
		_server.SetAnswer("challenge/receive", "{\"challenge\":{\"challengeId\":1,\"value\":3,\"receiveFlg\":1,\"nextTime\":" + next + "},\"rewardObject\":{\"objectType\":1,\"objectId\":3,\"objectNum\":1}}");

		var list = new ChallengeListAPI();
		gd.UpdateChallenges(Send<ChallengeListAPIResponse>(list, cb => list.Request(new ChallengeListAPIRequest(), cb)).challenges);
		gd.GlobalMenu.UpdateChallengeNum(gd.ChallengeList.GetClearChallengeNum());
		Assert.Equal("2", gd.GlobalMenu.GetChallengeNumText());

		var receive = new ChallengeReceiveAPI();
		var answer = Send<ChallengeReceiveAPIResponse>(receive, cb => receive.Request(new ChallengeReceiveAPIRequest { challengeId = 1 }, cb));
		gd.ChallengeList.UpdatChallenge(answer.challenge);
		gd.GlobalMenu.UpdateChallengeNum(-1, false);

		Assert.Equal(1, (int)Sent("challenge/receive")["challengeId"]);
		Assert.Equal(3, answer.rewardObject.objectId);
		Assert.Equal(1, gd.ChallengeList.GetClearChallengeNum());
		Assert.Equal("1", gd.GlobalMenu.GetChallengeNumText());
	}

	[Fact]
	public void FriendRequestAcceptAndSearch()
	{
		var gd = GlobalData.Instance;
		string user = "\"friendUsers\":[{\"userId\":8,\"viewId\":100000008,\"name\":\"F\",\"rank\":3}]";
		_server.SetAnswer("friend/request", "{\"result\":\"ok\",\"friends\":[{\"userId\":7,\"friendUserId\":8,\"state\":2}]," + user + "}");
		// 答えはフレンド一覧の全体
		_server.SetAnswer("friend/accept", "{\"result\":\"ok\",\"friends\":[{\"userId\":7,\"friendUserId\":8,\"state\":2},{\"userId\":7,\"friendUserId\":9,\"state\":1}]}");
		_server.SetAnswer("friend/search_view_id", "{\"ret\":1,\"friend\":{\"userId\":7,\"friendUserId\":9,\"state\":1},\"friendUserDetail\":{\"viewId\":100000009,\"name\":\"G\"}}");

		var request = new FriendRequestAPI();
		var requested = Send<FriendRequestAPIResponse>(request, cb => request.Request(new FriendRequestAPIRequest { viewId = 100000008 }, cb));
		gd.UpdateFriendList(requested.friends);
		gd.UpdateFriendUserList(requested.friendUsers);
		Assert.Equal(FriendState.RequestTo, gd.FriendList.GetByFriendUserId(8).State);
		Assert.Equal(0, gd.FriendList.GetFriendCount());

		var accept = new FriendAcceptAPI();
		var accepted = Send<FriendAcceptAPIResponse>(accept, cb => accept.Request(new FriendAcceptAPIRequest { viewId = 100000009 }, cb));
		gd.UpdateFriendList(accepted.friends);
		gd.UpdateFriendUserList(accepted.friendUsers);
		Assert.True(gd.FriendList.GetByFriendUserId(9).IsFriend);
		Assert.Equal(1, gd.FriendList.GetFriendCount());
		Assert.Equal(2, gd.FriendList.GetFriendAndRequestToCount());

		var search = new FriendSearchViewIdAPI();
		var found = Send<FriendSearchViewIdAPIResponse>(search, cb => search.Request(new FriendSearchViewIdAPIRequest { viewId = 100000009 }, cb));
		Assert.Equal(100000009, (int)Sent("friend/search_view_id")["viewId"]);
		Assert.Equal(1, found.ret);
		Assert.True(new Friend(found.friend).IsFriend);
		Assert.Equal("G", found.friendUserDetail.name);
	}

	[Fact]
	public void ShopPurchaseGoesThroughOnlyWhenTheStorePays()
	{
		var gd = GlobalData.Instance;
		PlayerPrefs.SetInt("UserId", 7);
		PlayerPrefs.SetInt("AgeType", (int)LocalSaveData.AgeTypes.AGE_10);
		_server.SetAnswer("shop/list", "{\"products\":[{\"productManId\":1,\"productId\":\"sstar_100\",\"storeProductId\":\"jp.sstar100\",\"price\":1000,\"sstar\":100}]}");
		_server.SetAnswer("shop/purchase", "{\"sstar\":{\"freeSStar\":50,\"paySStar\":130},\"purchaseLimit\":{\"price\":1000},\"purchaseCount\":{\"productManId\":1,\"purchaseCount\":1}}");
		var iap = SingletonMonoBehaviour<UnityIAPManager>.Instance;
		iap.ReInitialize();
		var init = iap.Initialize();
		Assert.True(FrameStepper.RunUntil(() => !init.MoveNext(), 600));
		Assert.True(iap.IsInitialized);
		Assert.Equal("jp.sstar100", iap.GetProduct("sstar_100").definition.storeSpecificId);
		PurchaseFailureReason? failed = null;
		iap.SetCallbackProcessFailed((p, reason) => failed = reason);
		int bought = 0;

		iap.BuyProduct("sstar_100", () => bought++);
		FrameStepper.Step(30);
		Assert.Equal(PurchaseFailureReason.PaymentDeclined, failed);
		Assert.Empty(_server.Received("shop/purchase"));
		Assert.Equal(80, gd.SStar.GetBalance());

		TestStore.Pays = true;
		iap.BuyProduct("sstar_100", () => bought++);
		Assert.True(FrameStepper.RunUntil(() => bought == 1, 600));
		var sent = Sent("shop/purchase");
		Assert.Equal("sstar_100", (string)sent["productId"]);
		Assert.Equal((int)LocalSaveData.AgeTypes.AGE_10, (int)sent["ageType"]);
		Assert.Equal("7", (string)JObject.Parse((string)sent["receipt"])["Payload"]);
		Assert.Equal(180, gd.SStar.GetBalance());
		Assert.Equal(4000, gd.PurchaseLimit.GetRemainingPrice());
		Assert.Equal(1, gd.PurchaseCountList.Get(1).Count);
		Assert.False(PlayerPrefs.HasKey("PURCHASE_RECEIPT"));
	}
}
