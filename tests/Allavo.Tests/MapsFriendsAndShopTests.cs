/*
 * Drives the kizuna map, event map, exchange, challenge, friend and shop screens against a
 * StubServer. Each test seeds master rows and asset files and sets the server's JSON answers. It
 * creates the scene with FrameStepper, fills in by reflection the references its prefab would
 * hold, and steps frames until the scene reacts. Checks pair the request body the server received
 * with the resulting GlobalData values and on-screen texts. The constructor boots the game against
 * the stub and signs in a user with MP 100, 50 free and 30 paid S-stars, one kizuna map pair and
 * event 5 running from a day before now to a day after. Dispose undoes the clock freeze, the store
 * switch and the environment variable.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Allavo;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Shop;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Scene;
using Allavo.View.AllavoMap;
using Allavo.View.Challenge;
using Allavo.View.Common;
using Allavo.View.EventMap;
using Allavo.View.Exchange;
using Allavo.View.Friend;
using Allavo.View.Gadget;
using Allavo.View.Shop;
using Amazing;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Ui;

// The kizuna map, event map, exchange, challenges, friends and shop (the present box and gacha are in GachaPostTests): each screen's scene as the game opens it,
// against the game server's stand-in.
public class MapsFriendsAndShopTests : IDisposable
{
	/// <summary>
	/// All timestamps in answers and the signin are derived from this frozen instant.
	/// </summary>
	static readonly long Now = TimeUtil.ToUnixTime("2026-06-15 12:00:00");
	private readonly StubServer _server = new StubServer();

	public MapsFriendsAndShopTests()
	{
		FrameStepper.Reset();
		// The clock is frozen before the boot here, so the boot already sees the fixed time.
		TimeUtil.SetTimeFreeze(Now);
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		var boot = new GameObject("BootLoader", typeof(BootLoader)).GetComponent<BootLoader>();
		// Allows at most 3000 frames; a timeout fails every test in the class.
		Assert.True(FrameStepper.RunUntil(boot.IsReady, 3000));
		// the user's team 1: the maps' standing characters look it up for a keeper
		Master("m_formation.tsv", "1\t4-4-2\td\t4\t3\t3\t3\t3\t2\t2\t2\t2\t1\t1\t10\t6\t2");
		// Each of the 11 positions gets 0,0 in the position row.
		Master("m_formation_param.tsv", "1\t10\t20\t30\t40");
		Master("m_formation_position.tsv", "1" + string.Concat(Enumerable.Repeat("\t0,0", 11)));
		// Event 5 runs from a day before now to a day after, with results shown for two days; both
		// map and exchange tests rely on it being live.
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>("{\"user\":{\"userId\":7,\"rank\":1,\"mp\":100},\"tutorial\":{\"progress\":99},"
			+ "\"sstar\":{\"freeSStar\":50,\"paySStar\":30},"
			+ "\"allavoMapCharas\":[{\"charaId\":1,\"targetCharaId\":2}],\"teams\":[{\"teamId\":1,\"formationId\":1}],"
			+ "\"masterEvents\":[{\"eventId\":5,\"eventType\":1,\"eventName\":\"Ev\",\"startTime\":" + (Now - 86400) + ",\"endTime\":" + (Now + 86400) + ",\"resultEndTime\":" + (Now + 172800) + "}]}"));
	}

	public void Dispose()
	{
		// TestStore.Pays is static and a test may turn it on, so it is reset here before the next
		// test.
		TestStore.Pays = false;
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		TimeUtil.SetTimeFreeze(0);
		_server.Dispose();
		FrameStepper.Reset();
	}


	// Art the scene opens: an empty bundle file in the download folder (its assets are blank placeholders).
	static void Bundles(params string[] names)
	{
		foreach (var name in names)
		{
			// The file goes under persistentDataPath, then DownloadFilePath, then
			// assetbundle/<name>.unity3d, and the folder is created first in case a fresh run has
			// none.
			var path = Path.Combine(Application.persistentDataPath, ApplicationConfig.DownloadFilePath + "assetbundle/" + name + ".unity3d");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, "");
		}
	}

	/// <summary>
	/// Formats the noon background id to five digits, so an id of 101 gives "background_00101".
	/// </summary>
	static string Background(BgBaseId bg) { return "background_" + BgAssetManager.Instance.GetBgId(bg, BgTimeZoneId.Noon).ToString("D5"); }

	// Steps the scene's Start until it hides the loading view.
	static void Open()
	{
		// The first step runs the scene's Start; then up to 3000 frames are allowed for the
		// loading view to go.
		FrameStepper.Step();
		Assert.True(FrameStepper.RunUntil(() => !Loading.Instance.IsLoading, 3000));
	}

	static T Get<T>(object owner, string name)
	{
		// Walks from the runtime type up through its base types, checking each level's own fields
		// once, so private fields of base classes are found; the most-derived match wins, and a
		// wrong T throws on the cast.
		for (var t = owner.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(owner);
		}
		// Reached only when no type in the chain declares the name.
		throw new MissingFieldException(name);
	}

	static void Set(object owner, string name, object value)
	{
		// Unlike Get, only the runtime type's non-public fields are searched, so the field must be
		// non-public and declared there.
		owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
	}

	// A list that scrolls copies of one cell, as the scene holds it
	static void Scroll(ScrollManager list, Component cell)
	{
		// The cell becomes the template every row copies, and a new unparented ScrollRect object
		// becomes the list's scroll view.
		Set(list, "_baseObject", cell.transform);
		Set(list, "_scrollRect", new GameObject("ScrollView", typeof(ScrollRect)).transform);
	}

	/// <summary>
	/// Only the last request on the path is parsed.
	/// </summary>
	JObject Sent(string path) { return JObject.Parse(_server.Received(path).Last().Json); }

	[Fact]
	public void AllavoMapUnlockOpensTheNodeAndSpendsMP()
	{
		Master("m_chara.tsv", "1\tA\ta\t1\t1\t0\t0\t0", "2\tB\tb\t1\t1\t0\t0\t0");
		// Three nodes of the map for characters 1 and 2; the second row's 30 is the MP cost shown
		// for node (1,0) below.
		Master("m_allavo_map_chara.tsv", "1\t2\t0\t0\t3\t60\t10\t0\t0\t0", "1\t2\t1\t0\t3\t70\t30\t0\t0\t0", "1\t2\t1\t1\t3\t80\t30\t0\t0\t0");
		Bundles(Background(BgBaseId.AllavoMap), "chara_icon_00001", "chara_icon_00002", "chara_costume_00001_00_00", "chara_costume_00002_00_00");
		// The unlock answer sets MP to 70, marks depth 1 height 0 open and unlocks scenario
		// 100020101.
		_server.SetAnswer("allavo_map/open_chara", "{\"mp\":70,\"allavoMapChara\":{\"charaId\":1,\"targetCharaId\":2,\"depthIndex\":1,\"heightIndex\":0},\"scenarios\":[\"100020101,0\"]}");
		// back from an ADV the scene opens the map of the two members
		var sceneManager = AllavoSceneManager.Instance;
		// The arguments are added before the scene is created, so its start-up finds them.
		sceneManager.AddSceneArg(SceneArg.AllavoMap_SceneState, (int)AllavoMapScene.AllavoMapSceneState.AllavoMapChara);
		sceneManager.AddSceneArg(SceneArg.AllavoMap_CharaCharaId1, 2);
		sceneManager.AddSceneArg(SceneArg.AllavoMap_CharaCharaId2, 1);

		var scene = FrameStepper.Create<AllavoMapScene>();
		var map = Get<AllavoMapCharaView>(scene, "_allavoMapCharaView");
		// Created before Open, so it exists when the scene's Start runs.
		FrameStepper.Create<AllavoMapSpriteManager>();
		Open();
		var detail = Get<AllavoMapCharaDetailView>(map, "_allavoMapCharaDetailView");
		Assert.True(map.gameObject.activeSelf);
		Assert.Equal("100", Get<Text>(Get<UserMapPoint>(scene, "_userMapPoint"), "_userMapPointText").text);

		// Before any unlock, node (1,1) can't be unlocked while node (1,0) can, for 30 of the 100
		// MP held.
		map.OnClickNode(1, 1);
		Assert.False(Get<Button>(detail, "_unlockButton").interactable);
		map.OnClickNode(1, 0);
		Assert.Equal("消費MP 30", Get<Text>(detail, "_consumeMPText").text);
		Assert.True(Get<Button>(detail, "_unlockButton").interactable);
		detail.OnClickAllavoMapCharaUnlockButton();
		var popup = Get<PopUpWindow>(scene, "_popUpWindow");
		Assert.True(FrameStepper.RunUntil(() => popup.gameObject.activeSelf, 600));

		// Once the popup shows, the request has been sent and its answer applied.
		var sent = Sent("allavo_map/open_chara");
		Assert.Equal(1, (int)sent["charaId"]);
		Assert.Equal(1, (int)sent["depthIndex"]);
		Assert.Equal(70, GlobalData.Instance.User.MP);
		Assert.Equal("70", Get<Text>(Get<UserMapPoint>(scene, "_userMapPoint"), "_userMapPointText").text);
		Assert.False(detail.gameObject.activeSelf);
		Assert.StartsWith("キズナマップを開放しました", Get<Text>(popup, "_windowText").text);
		// With depth 1 open, node (1,1) of the 1-2 pair becomes selectable.
		Assert.True(GlobalData.Instance.AllavoMapCharaList.IsSelectableNode(1, 2, 1, 1));
		Assert.True(GlobalData.Instance.ScenarioList.IsUnlockScenario(100020101));

		// a pinch closing 300 -> 240 over three frames zooms the map out by 60/1000
		Func<float, TouchPhase, Touch[]> fingers = (dist, phase) => new[] { new Touch { position = Vector2.zero, phase = phase }, new Touch { position = new Vector2(dist, 0), phase = phase } };
		// Each array is one frame's touches: the first sets a starting distance of 300, and each
		// later one brings the fingers 20 closer; the list is cleared before each frame, so only
		// that frame's touches count.
		foreach (var step in new[] { fingers(300, TouchPhase.Began), fingers(280, TouchPhase.Moved), fingers(260, TouchPhase.Moved), fingers(240, TouchPhase.Moved) })
		{
			Input.touches.Clear();
			Input.touches.AddRange(step);
			FrameStepper.Step();
		}
		// Cleared afterwards so no later frame sees fingers; the scale is compared to three
		// decimal places.
		Input.touches.Clear();
		Assert.Equal(0.94f, Get<GameObject>(map, "_allavoMapScrollViewContent").transform.localScale.x, 3);
	}

	[Fact]
	public void EventMapUnlockSpendsEMP()
	{
		Master("m_chara.tsv", "1\tA\ta\t1\t1\t0\t0\t0", "2\tB\tb\t1\t1\t0\t0\t0");
		Master("m_ev005_map.tsv", "1\t0\t0\t3\t60\t0\t0", "1\t1\t0\t3\t70\t50\t0", "1\t2\t0\t3\t80\t500\t0");
		Bundles("ev005_event_bg_01", "ev005_event_logo_01", "ev005_event_button_01", "ev005_event_button_02", "chara_costume_00001_00_00");
		// The load answer gives 300 EMP; the open answer leaves 250 after the 50 the row for node
		// (1,0) lists.
		_server.SetAnswer("event_map/load", "{\"eventId\":5,\"emp\":300,\"eventMapInfo\":{\"charaId1\":1,\"charaId2\":2},\"eventMaps\":[{\"charaId\":1}],\"userMP\":-1}");
		_server.SetAnswer("event_map/open", "{\"eventId\":5,\"emp\":250,\"eventMap\":{\"charaId\":1,\"depthIndex\":1}}");
		// Event 5 and character 1 are chosen by scene arguments set before the scene is created.
		AllavoSceneManager.Instance.AddSceneArg(SceneArg.EventMap_EventId, 5);
		AllavoSceneManager.Instance.AddSceneArg(SceneArg.EventMap_CharaId, 1);

		var scene = FrameStepper.Create<EventMapScene>();
		var map = Get<EventMapView>(scene, "_eventMapView");
		FrameStepper.Create<AllavoMapSpriteManager>();
		Open();
		var points = Get<Text>(Get<EventMapPointView>(scene, "_eventMapPointView"), "_eventMapPointText");
		Assert.Equal("300", points.text);
		Assert.True(map.gameObject.activeSelf);

		var detail = Get<EventMapDetailView>(map, "_eventMapDetailView");
		map.OnClickNode(1, 0);
		detail.OnClickUnlockButton();
		var popup = Get<PopUpWindow>(scene, "_popUpWindow");
		Assert.True(FrameStepper.RunUntil(() => popup.gameObject.activeSelf, 600));

		var sent = Sent("event_map/open");
		Assert.Equal(5, (int)sent["eventId"]);
		Assert.Equal(1, (int)sent["depthIndex"]);
		Assert.Equal("250", points.text);
		Assert.Equal("イベントを開放しました", Get<Text>(popup, "_windowText").text);
		// Opening node (1,0) makes node (2,0) selectable.
		Assert.True(GlobalData.Instance.EventMapList.IsSelectableNode(1, 2, 0));

		// 300 EMP more than there is: the scene offers the event match instead
		popup.UpdatePopUp(false);
		FrameStepper.Step(10);
		// Node (2,0) costs more than the 250 EMP held, so the shortage text appears with no
		// request; Single confirms only the first open reached the server.
		map.OnClickNode(2, 0);
		detail.OnClickUnlockButton();
		Assert.StartsWith("<color=#FF7559FF>EMPが不足しています。", Get<Text>(popup, "_windowText").text);
		Assert.Single(_server.Received("event_map/open"));
	}

	[Fact]
	public void ExchangeConvertsEMPAndExecutesAnExchange()
	{
		Bundles(Background(BgBaseId.Classroom));
		// One exchange, id 9: item 3 for 200 points, up to 3 times, with 500 points and 300 EMP
		// held.
		_server.SetAnswer("exchange/load", "{\"exchangePoint\":500,\"masterExchanges\":[{\"exchangeId\":9,\"tabId\":1,\"objectType\":1,\"objectId\":3,\"objectNum\":1,\"exchangePoint\":200,\"exchangeMaxNum\":3}],"
			+ "\"masterExchangeTabs\":[{\"exchangeTabId\":1,\"tabName\":\"T\"}],\"eventId\":5,\"emp\":300}");
		// Converting 2 EMP takes EMP from 300 to 298 and points from 500 to 520.
		_server.SetAnswer("exchange/convert", "{\"beforeEventMapPoint\":300,\"afterEventMapPoint\":298,\"beforeExchangePoint\":500,\"afterExchangePoint\":520}");
		// 520 - 2 × 200 leaves the 120 points in this answer.
		_server.SetAnswer("exchange/execute", "{\"exchangePoint\":120,\"exchangeNums\":[{\"exchangeId\":9,\"num\":2}]}");

		var scene = FrameStepper.Create<ExchangeScene>();
		// The tab prefab is assembled as a SwitchButton with On and Off objects, since the scene
		// copies it for each exchange tab.
		var tab = FrameStepper.Create<ExchangeTabButton>();
		var onOff = tab.gameObject.AddComponent<SwitchButton>();
		Set(onOff, "_onObject", new GameObject("On"));
		Set(onOff, "_offObject", new GameObject("Off"));
		Set(scene, "_exchangeTabButtonPrefab", tab.gameObject);
		Scroll(Get<ScrollManager>(Get<ExchangeItemListView>(scene, "_itemListView"), "_scrollManager"), FrameStepper.Create<ExchangeItemView>());
		Open();
		Assert.Equal("300", Get<Text>(Get<EventMapPointView>(scene, "_eventMapPointView"), "_eventMapPointText").text);

		// two EMP into exchange points
		scene.OnClickManualConvertButton();
		var convert = Get<ExchangeManualConvertWindow>(scene, "_exchangeManualConvertWindow");
		// Two presses set the amount to the 2 sent below.
		convert.OnClickIncrementButton();
		convert.OnClickIncrementButton();
		convert.OnClickConvertButton();
		Assert.True(FrameStepper.RunUntil(() => !convert.gameObject.activeSelf, 600));
		Assert.Equal(2, (int)Sent("exchange/convert")["eventMapPoint"]);
		Assert.Equal(298, GlobalData.Instance.EventMapPoint.EMP);
		Assert.Equal("2", Get<Text>(Get<ExchangeManualConvertResultWindow>(scene, "_exchangeManualConvertResultWindow"), "_convertEMPText").text);

		// two S-star packs for 400 points
		var exchange = GlobalData.Instance.MasterExchangeList.GetMasterExchangesByTabId(1).Single();
		var detail = Get<ExchangeItemDetailView>(scene, "_exchangeItemDetailView");
		// The detail opens straight on the master entry, without the list.
		detail.Open(exchange);
		detail.OnClickIncrementButton();
		detail.OnClickIncrementButton();
		detail.OnClickButtonExchange();
		Assert.True(FrameStepper.RunUntil(() => !detail.gameObject.activeSelf, 600));
		Assert.Equal(2, (int)Sent("exchange/execute")["exchangeNum"]);
		Assert.Equal(120, GlobalData.Instance.ExchangePoint.Point);
		// 3 allowed minus 2 exchanged leaves 1, yet with 120 points against a price of 200 the
		// exchange is expected to be refused.
		Assert.Equal("残 1/3", exchange.GetRemainExchangeNumText());
		Assert.False(exchange.CanExchange());
		Assert.Equal("Sスター×2を交換しました", Get<Text>(Get<ExchangeExecuteResultWindow>(scene, "_exchangeExecuteResultWindow"), "_messageText").text);
	}

	/// <summary>
	/// An empty component, used only as the MonoBehaviour handed to ObjectSprite.Initialize.
	/// </summary>
	private class Host : MonoBehaviour { }

	[Fact]
	public void ExchangeDetailImageOfACharaCallsBackAndEndsItsLoad()
	{
		// Any instance left from earlier is destroyed so the test starts from a fresh one; the
		// last line destroys it again.
		Singleton<ObjectSprite>.Instance.DestroyInstance();
		var objectSprite = Singleton<ObjectSprite>.CreateInstance();
		objectSprite.Initialize(new GameObject("Host").AddComponent<Host>());
		bool called = false;
		// the detail view asks every object in the normal size
		objectSprite.LoadAsset(RewardObjectResponse.OBJECT_TYPE_CHARA, 1, (type, id, format) => called = true, ImageSize.Format.Normal);
		// Allows 60 frames for the callback; IsLoading then checks the load has actually ended,
		// not just called back.
		Assert.True(FrameStepper.RunUntil(() => called, 60));
		Assert.False(objectSprite.IsLoading);
		objectSprite.DestroyInstance();
	}

	[Fact]
	public void ChallengeListAndReceiveCountTheReceivableOnes()
	{
		Master("m_challenge.tsv", "1\t1\t0\tdaily\t1\t3\t1\t3\t10\t\t", "2\t1\t0\tdaily\t2\t1\t1\t3\t10\t\t");
		Master("m_challenge_text.tsv", "1\tWin ○\td\t", "2\tPlay ○\td\t");
		Bundles(Background(BgBaseId.Ground));
		long next = Now + 3600;
		// Both challenges have reached their target values, so two are receivable.
		_server.SetAnswer("challenge/list", "{\"challenges\":[{\"challengeId\":1,\"value\":3,\"nextTime\":" + next + "},{\"challengeId\":2,\"value\":1,\"nextTime\":" + next + "}]}");
		_server.SetAnswer("challenge/receive", "{\"challenge\":{\"challengeId\":1,\"value\":3,\"receiveFlg\":1,\"nextTime\":" + next + "},\"rewardObject\":{\"objectType\":1,\"objectId\":3,\"objectNum\":10}}");

		// the scene holds a page (with its cell) and a tab to copy for each challenge type
		var scene = FrameStepper.Create<ChallengeScene>();
		var page = FrameStepper.Create<ChallengeListPageView>();
		page.gameObject.AddComponent<ScrollRect>();
		Set(page, "_challengeCellObject", FrameStepper.Create<ChallengeListItemView>().gameObject);
		Set(scene, "_scrollAreaObject", page.gameObject);
		// The tab gets a Toggle, a Label and an ImageChallengeNew badge with TextNum, the child
		// names the copied tabs are looked up by below.
		var tab = Get<GameObject>(scene, "_tabObject");
		tab.AddComponent<Toggle>();
		new GameObject("Label", typeof(Text)).transform.SetParent(tab.transform);
		var badge = new GameObject("ImageChallengeNew");
		badge.transform.SetParent(tab.transform);
		new GameObject("TextNum", typeof(Text)).transform.SetParent(badge.transform);
		Open();

		// With both challenges receivable, the global menu and the first tab both show 2.
		Assert.Equal("2", GlobalData.Instance.GlobalMenu.GetChallengeNumText());
		var tabs = Get<GameObject>(scene, "_tabBar").transform;
		Assert.Equal("2", tabs.GetChild(0).Find("ImageChallengeNew/TextNum").GetComponent<Text>().text);
		Assert.True(Get<GameObject>(scene, "_receiveAllButtonObj").activeSelf);
		var cells = Get<GameObject>(scene, "_tabContents").GetComponentsInChildren<ChallengeListItemView>();
		Assert.Equal(2, cells.Length);
		// The title's ○ is filled with the challenge's value of 3.
		Assert.Equal("Win 3", Get<Text>(cells[0], "_titleText").text);

		// One receive; its result popup marks the answer as applied, and the counts drop from 2 to
		// 1.
		cells[0].OnClickButton();
		Assert.True(FrameStepper.RunUntil(() => Get<ResultGetObjectPopUpWindowView>(scene, "_resultGetObjectPopUpWindow").gameObject.activeSelf, 600));
		Assert.Equal(1, (int)Sent("challenge/receive")["challengeId"]);
		Assert.Equal(1, GlobalData.Instance.ChallengeList.GetClearChallengeNum());
		Assert.Equal("1", GlobalData.Instance.GlobalMenu.GetChallengeNumText());

		// receive all with no reward back: the guard mask comes off and the page refreshes
		_server.SetAnswer("challenge/receive_all", "{\"challenges\":[{\"challengeId\":2,\"value\":1,\"receiveFlg\":1,\"nextTime\":" + next + "}],\"rewardObjects\":[]}");
		// Receive all sends the one remaining id as the string "2", and the button hides once
		// nothing is left.
		scene.OnClickRecieveAll();
		Assert.True(FrameStepper.RunUntil(() => !Get<GameObject>(scene, "_maskObj").activeSelf, 600));
		Assert.Equal("2", (string)Sent("challenge/receive_all")["challengeIds"]);
		Assert.False(Get<GameObject>(scene, "_receiveAllButtonObj").activeSelf);
	}

	[Fact]
	public void FriendSearchRequestAndAcceptCountAgainstTheRankLimit()
	{
		// The rank row whose last value, 2, shows as the /2 limit on each tab.
		Master("m_user_rank.tsv", "1\t0\t10\t2");
		Master("m_chara.tsv", "1\tA\ta\t1\t1\t0\t0\t0\t#ff0000");
		Master("m_costume.tsv", "10101\t1\t1\t1\t1\tU1\td\t0\t0\t0\t0\t0\t0\t1\t0\t0\t0\t0");
		Master("m_emblem.tsv", "1\tRookie\td\t1\t0\t0\t\t");
		Bundles(Background(BgBaseId.Corridor), "chara_costume_00001_01_01");
		// f is g with every 9 turned into 8 and the name into F, so userId 8 and viewId 100000008.
		string g = "{\"userId\":9,\"viewId\":100000009,\"name\":\"G\",\"costumeId\":10101,\"emblemId\":1}", f = g.Replace("9", "8").Replace("\"G\"", "\"F\"");
		// The load holds one user in state 3, shown under requests received as 1/2; the request
		// answer adds state 2 (sent), and the accept answer turns state 3 into 1 (friend).
		_server.SetAnswer("friend/load", "{\"friends\":[{\"userId\":7,\"friendUserId\":9,\"state\":3}],\"friendUsers\":[" + g + "]}");
		_server.SetAnswer("friend/search_view_id", "{\"ret\":1,\"friend\":{\"userId\":7,\"friendUserId\":8},\"friendUserDetail\":" + f + "}");
		_server.SetAnswer("friend/request", "{\"result\":\"申請しました\",\"friends\":[{\"userId\":7,\"friendUserId\":9,\"state\":3},{\"userId\":7,\"friendUserId\":8,\"state\":2}],\"friendUsers\":[" + g + "," + f + "]}");
		_server.SetAnswer("friend/load_detail", "{\"friend\":{\"userId\":7,\"friendUserId\":9,\"state\":3},\"friendUserDetail\":" + g + "}");
		_server.SetAnswer("friend/accept", "{\"result\":\"承認しました\",\"friends\":[{\"userId\":7,\"friendUserId\":9,\"state\":1},{\"userId\":7,\"friendUserId\":8,\"state\":2}],\"friendUsers\":[" + g + "," + f + "]}");

		var scene = FrameStepper.Create<FriendScene>();
		Scroll(Get<ScrollManager>(Get<FriendContentsListView>(scene, "_contentsListView"), "_contentsScrollManager"), FrameStepper.Create<FriendContentsView>());
		Open();
		// Reads the on-state text of a tab's SwitchButton.
		Func<string, string> tab = name => Get<Text>(Get<SwitchButton>(scene, name), "_onText").text;
		Assert.Equal("フレンド\n0/2", tab("_friendButton"));
		Assert.Equal("申請された\n1/2", tab("_requestFromButton"));

		// search by id, then ask
		Get<SwitchButton>(scene, "_searchButton").Button.onClick.Invoke();
		var search = Get<FriendSearchWindow>(scene, "_friendSearchWindow");
		Get<InputField>(search, "_viewIdInputField").text = "100000008";
		search.OnClickButtonSearchViewId();
		var detail = Get<FriendDetailWindow>(scene, "_friendDetailWindow");
		Assert.True(FrameStepper.RunUntil(() => detail.gameObject.activeSelf, 600));
		// The typed text reaches the server as a number.
		Assert.Equal(100000008, (int)Sent("friend/search_view_id")["viewId"]);
		Assert.Equal("申請", Get<Text>(detail, "_trueButtonText").text);
		detail.OnClickButtonTrue();
		var result = Get<FriendResultWindow>(scene, "_friendResultWindow");
		Assert.True(FrameStepper.RunUntil(() => !detail.gameObject.activeSelf, 600));
		Assert.Equal("申請しました", Get<Text>(result, "_resultText").text);
		Assert.Equal("申請した\n1/2", tab("_requestToButton"));

		// accept the one who asked: friends and requests reach the rank's limit
		scene.ShowFriendDetailWindow(100000009);
		Assert.True(FrameStepper.RunUntil(() => detail.gameObject.activeSelf, 600));
		Assert.Equal("承認", Get<Text>(detail, "_trueButtonText").text);
		detail.OnClickButtonTrue();
		Assert.True(FrameStepper.RunUntil(() => !detail.gameObject.activeSelf, 600));
		Assert.Equal(100000009, (int)Sent("friend/accept")["viewId"]);
		// With one friend the count turns red at 1/2.
		Assert.Equal("フレンド\n<color=red>1/2</color>", tab("_friendButton"));
		Assert.True(GlobalData.Instance.FriendList.GetByFriendUserId(9).IsFriend);
	}

	[Fact]
	public void ShopRegistersTheAgeOffersTheOfferwallThenBuysOnlyWhenTheStorePays()
	{
		// The user id 7 ends up as the receipt's Payload, checked below.
		PlayerPrefs.SetInt("UserId", 7);
		// Product 2 has been bought once against its limit of 1, so it is not offered.
		GlobalData.Instance.PurchaseCountList.Update(JsonUtility.FromJson<PurchaseCountResponse>("{\"productManId\":2,\"purchaseCount\":1}"));
		Bundles(Background(BgBaseId.Shop));
		_server.SetAnswer("shop/list", "{\"products\":[{\"productManId\":1,\"productId\":\"sstar_100\",\"storeProductId\":\"jp.sstar100\",\"name\":\"100\",\"price\":1000,\"sstar\":100},"
			+ "{\"productManId\":2,\"productId\":\"sstar_once\",\"storeProductId\":\"jp.once\",\"price\":100,\"limitCount\":1},"
			+ "{\"productManId\":3,\"productId\":\"sstar_500\",\"storeProductId\":\"jp.sstar500\",\"price\":4500,\"sort\":1}],\"isDisplayTapjoy\":1}");
		// Registering the birthday answers age type 1, and the purchase raises paid S-stars from
		// 30 to 130 and uses 1000 of the month's limit.
		_server.SetAnswer("shop/register_birthday", "{\"ageType\":1}");
		_server.SetAnswer("shop/purchase", "{\"sstar\":{\"freeSStar\":50,\"paySStar\":130},\"purchaseLimit\":{\"price\":1000},\"purchaseCount\":{\"productManId\":1,\"purchaseCount\":1}}");

		var scene = FrameStepper.Create<ShopScene>();
		Set(scene, "_webViewPrefab", FrameStepper.Create<WebView>().gameObject);
		var buy = Get<BuySStarView>(scene, "_buySStarView");
		// The product cell prefab the list copies for each offered product.
		Set(buy, "_productCellObject", FrameStepper.Create<ProductCellView>().gameObject);
		Open();

		// no age yet: the birthday comes first; born this year is the youngest band
		var birthday = Get<RegisterBirthdayView>(scene, "_registerBirthdayView");
		Assert.True(birthday.gameObject.activeSelf);
		Assert.False(buy.gameObject.activeSelf);
		birthday.OnClickRegisterButton();
		Assert.True(FrameStepper.RunUntil(() => buy.gameObject.activeSelf, 600));
		Assert.Equal((int)LocalSaveData.AgeTypes.AGE_10, (int)Sent("shop/register_birthday")["ageType"]);
		Assert.Equal((int)LocalSaveData.AgeTypes.AGE_10, PlayerPrefs.GetInt("AgeType"));
		// 5000 yen remains before any purchase.
		Assert.Equal("今月の残りご利用金額5000円", Get<Text>(buy, "_purchaseLimitText").text);
		// the offerwall's cell first; the product bought up to its limit is not offered; the others are within the 5000 yen left
		Func<ProductCellView[]> cells = () => Get<GameObject>(buy, "_contentObject").GetComponentsInChildren<ProductCellView>();
		Assert.Equal(new[] { "無料", "¥1000", "¥4500" }, cells().Select(c => Get<Text>(c, "_priceText").text));
		Assert.All(cells(), c => Assert.True(Get<Button>(c, "_buyButton").interactable));
		// Index 1 is the 1000 yen product, after the offerwall cell.
		var cell = cells()[1];

		// the offerwall shows the Tapjoy loading until the placement answers; with no content it goes again
		cells()[0].OnClickBuyButton();
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<TapjoyLoadingViewController>());
		FrameStepper.Step();
		Assert.Null(UnityEngine.Object.FindObjectOfType<TapjoyLoadingViewController>());
		// The content request for the Shop placement was recorded, and the loading view was gone
		// one frame later.
		Assert.Contains("RequestContent Shop", TapjoyUnity.Tapjoy.Calls);

		// the store refuses: nothing is sent, the S-stars stay, the button comes back
		var sstars = Get<Text>(Get<UserSStarView>(scene, "_userSStarView"), "_sstarText");
		// 50 free plus 30 paid.
		Assert.Equal("80", sstars.text);
		cell.OnClickBuyButton();
		// 30 frames let the refusal come back before checking nothing changed.
		FrameStepper.Step(30);
		Assert.Empty(_server.Received("shop/purchase"));
		Assert.True(Get<Button>(cell, "_buyButton").interactable);
		Assert.Equal(80, GlobalData.Instance.SStar.GetBalance());

		// the store pays: the receipt goes to shop/purchase with the age band
		TestStore.Pays = true;
		cell.OnClickBuyButton();
		// 50 free plus 130 paid.
		Assert.True(FrameStepper.RunUntil(() => sstars.text == "180", 600));
		var sent = Sent("shop/purchase");
		Assert.Equal("sstar_100", (string)sent["productId"]);
		Assert.Equal((int)LocalSaveData.AgeTypes.AGE_10, (int)sent["ageType"]);
		// The receipt travels as a JSON string whose Payload is the user id.
		Assert.Equal("7", (string)JObject.Parse((string)sent["receipt"])["Payload"]);
		Assert.Equal("今月の残りご利用金額4000円", Get<Text>(buy, "_purchaseLimitText").text);
		// The saved receipt key is removed once the server has accepted the purchase.
		Assert.False(PlayerPrefs.HasKey("PURCHASE_RECEIPT"));
		// 4000 yen left: the 4500 yen product can't be bought, the 1000 yen one still can
		Assert.Equal(new[] { true, true, false }, cells().Select(c => Get<Button>(c, "_buyButton").interactable));
	}

	[Fact]
	public void CPRecoveryOffersTheDailyFreeOnceThenSpendsTheChosenItem()
	{
		// a half-recovery drink held twice; today's free recovery not used yet
		Master("m_recovery_item", "3\tDrink\t\t-2\t0");
		// The drink is held twice, so it is offered with a count of 2.
		GlobalData.Instance.RecoveryItemList.UpdateItem(new Allavo.Infrastructure.WebAPI.Item.RecoveryItemResponse { itemId = 3, itemNum = 2 });
		Bundles(Background(BgBaseId.Shop));
		var scene = FrameStepper.Create<ShopScene>();
		Set(scene, "_webViewPrefab", FrameStepper.Create<WebView>().gameObject);
		Open();
		var cp = Get<UserCPView>(scene, "_userCPView");
		// Both lookups run fresh on each call, so every open of the popup is read anew.
		Func<PopUpWindow> popup = () => Get<PopUpWindow>(Get<CPRecoveryPopupWindowView>(cp, "_cpRecoveryPopupWindowView"), "_popUpWindow");
		Func<Button> free = () => Get<Button>(popup(), "_trueButton");

		// S-stars (id 0) and the held drink are offered beside the free recovery
		cp.OnClickButtonCPRecovery();
		var rows = popup().GetComponentsInChildren<CPRecoverySelectView>();
		Assert.Equal(new[] { "Sスター", "Drink" }, rows.Select(r => Get<Text>(r, "_titleText").text));
		Assert.Equal("2 個", Get<Text>(rows[1], "_numText").text);
		Assert.True(free().gameObject.activeSelf);
		// The answer carries today's daily key from the frozen clock, marking the free recovery
		// used for today.
		_server.SetAnswer("user/recovery_cp", "{\"user\":{\"userId\":7,\"cp\":10,\"maxCP\":10},\"updateRecoveryCPDaily\":1,\"recoveryCPDaily\":{\"daily\":\"" + TimeUtil.GetDaily(TimeUtil.GetNowDateTime()) + "\"}}");
		free().onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => _server.Received("user/recovery_cp").Length == 1, 600));
		// The free recovery is sent with isFree 1.
		Assert.Equal(1, (int)Sent("user/recovery_cp")["isFree"]);

		// the free one is used for today: next time only the S-stars and the drink, which is spent one at a time
		FrameStepper.Step(30);
		cp.OnClickButtonCPRecovery();
		FrameStepper.Step();
		Assert.False(free().gameObject.activeSelf);
		// This answer lowers the drink from 2 to 1.
		_server.SetAnswer("user/recovery_cp", "{\"user\":{\"userId\":7,\"cp\":5,\"maxCP\":10},\"recoveryItems\":[{\"itemId\":3,\"itemNum\":1}]}");
		// Row 1 is the drink.
		popup().GetComponentsInChildren<CPRecoverySelectView>()[1].Button.onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => GlobalData.Instance.RecoveryItemList.GetNum(3) == 1, 600));
		var sent = Sent("user/recovery_cp");
		// One drink, id 3, spent without the free recovery.
		Assert.Equal(new[] { 3, 1, 0 }, new[] { (int)sent["id"], (int)sent["num"], (int)sent["isFree"] });
	}
}
