/*
 * Drives the present box and gacha screens end to end under xUnit. Each test boots the game
 * against a local StubServer and loads it with canned JSON answers. It then steps frames until the
 * screen reacts, and checks both the request bodies the server received and the values held in
 * GlobalData. The constructor runs before every test: it points the domain URL at the stub, waits
 * for the boot and its download, seeds item 3 and a signed-in user, and freezes the clock. Helpers
 * fill in the scene references a prefab would carry, such as scroll rows, prefabs and named canvas
 * children, before a scene's start-up can finish. Dispose undoes the freeze, the environment
 * variable and the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Scene;
using Allavo.View.Common;
using Allavo.View.Gacha;
using Allavo.View.Gadget;
using Allavo.View.Post;
using Amazing;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Ui;

// The present box and gacha through their scenes and views, as the program joins them after the boot.
public class GachaPostTests : IDisposable
{
	/// <summary>
	/// Every timestamp in the answers and assertions is computed from this instant, so post limits
	/// and gacha windows line up with the clock frozen in the constructor.
	/// </summary>
	static readonly long Now = TimeUtil.ToUnixTime("2026-06-15 12:00:00");
	private readonly StubServer _server = new StubServer();
	/// <summary>
	/// Holds every Unity exception logged during a test; each test ends by asserting it is empty,
	/// so an exception thrown inside a coroutine still fails the test.
	/// </summary>
	private readonly List<string> _exceptions = new List<string>();

	public GachaPostTests()
	{
		FrameStepper.Reset();
		// The boot reads its server domain from this variable, so it must be set before the
		// BootLoader object is created; Dispose clears it again.
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		var boot = new GameObject("BootLoader", typeof(BootLoader)).GetComponent<BootLoader>();
		// Allows at most 3000 frames for the boot; a timeout fails the constructor and so every
		// test in the class.
		Assert.True(FrameStepper.RunUntil(boot.IsReady, 3000));
		Assert.True(Ui.Run(boot.DownloadCoroutine()));
		// Adds item 3 to the item master so the posts, gacha draws and inventory counts below
		// refer to an item the game knows.
		Master("m_item", "3\t1\tBall\tA ball\t0\t1\t1\t1\t99\t0\t0");
		// Loading needs its view prefab before any scene shows or hides the loading screen.
		Ui.Set(Loading.Instance, "_originalLoadingObject", Ui.Prefab<LoadingViewCamera>());
		Art("assetbundle/item_0003.unity3d", "assetbundle/item_s_0003.unity3d");
		// Subscribed after the boot, so boot-time logs are not captured; only LogType.Exception
		// entries are kept, each with its stack trace.
		Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) _exceptions.Add(text + "\n" + trace); };
		TimeUtil.SetTimeFreeze(Now);
		// Posts expire 86400 seconds (one day) after the frozen now, so both stay valid for the
		// whole test.
		long limit = Now + 86400;
		// The user starts with 50 free and 100 paid S-stars, MP 100, one of item 3 and posts 1 and
		// 2; later assertions measure every change from these numbers.
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>("{\"user\":{\"userId\":7,\"rank\":1,\"mp\":100},\"tutorial\":{\"progress\":99},"
			+ "\"sstar\":{\"freeSStar\":50,\"paySStar\":100},\"items\":[{\"itemId\":3,\"itemNum\":1}],"
			+ "\"posts\":[\"1,4,3,2,Gift,0,0," + limit + "\",\"2,1,0,5,Gift,0,0," + limit + "\"]}"));
	}

	public void Dispose()
	{
		// Passing 0 lifts the freeze set in the constructor.
		TimeUtil.SetTimeFreeze(0);
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		_server.Dispose();
		FrameStepper.Reset();
	}


	// The art the screen loads from the resource server: blank files.
	void Art(params string[] files) { foreach (var file in files) _server.SetAnswer("res/" + file, ""); }

	// A list's scroll manager as the editor sets it: rows are copies of the prefab T.
	static T Rows<T>(ScrollManager list) where T : Component
	{
		// The prefab's transform becomes the row that every list entry is copied from, and a fresh
		// ScrollRect child goes under the list; T is returned so the caller can add what the
		// prefab lacks, such as a Button.
		var row = Ui.Prefab<T>();
		Ui.Set(list, "_baseObject", row.transform);
		var scroll = new GameObject("_scrollRect", typeof(ScrollRect)).transform;
		scroll.SetParent(list.transform, false);
		Ui.Set(list, "_scrollRect", scroll);
		return row.GetComponent<T>();
	}

	static void Press(PopUpWindow popup, string button)
	{
		// Both waits are capped at 600 frames, so a popup that never opens, or never closes after
		// the click, fails here instead of hanging.
		Assert.True(FrameStepper.RunUntil(() => popup.gameObject.activeSelf, 600));
		Ui.Get<Button>(popup, button).onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => !popup.gameObject.activeSelf, 600));
	}

	/// <summary>
	/// Only the last request on the path is parsed, so a path called twice yields the later body.
	/// </summary>
	JObject Sent(string path) { return JObject.Parse(_server.Received(path).Last().Json); }

	[Fact]
	public void PostReceiveAllUpdatesTheInventory()
	{
		var gd = GlobalData.Instance;
		Art("assetbundle/background_00101.unity3d", "audio/bgm/BGM_Title.awb");
		// The load answer deletes post 2 and adds post 3, so the box ends holding posts 1 and 3,
		// two out of 200.
		_server.SetAnswer("post/load", "{\"deletedPostNos\":[2],\"postResponses\":[\"3,1,0,5,Bonus,1,0," + (Now + 3600) + "\"]}");
		// Receiving posts 1 and 3 lifts item 3 from 1 to 3 and paid S-stars from 100 to 105; with
		// userMP at -1 the MP is expected to stay 100, as asserted below.
		_server.SetAnswer("post/receive_all", "{\"receivedNos\":[1,3],\"itemResponses\":[{\"itemId\":3,\"itemNum\":3}],\"updateSStar\":1,"
			+ "\"sstarResponse\":{\"freeSStar\":50,\"paySStar\":105},\"userMP\":-1,\"updateExchangePoint\":-1}");
		var scene = FrameStepper.Create<PostScene>();
		// The lists' rows as the editor joins them
		Rows<PostDetailView>(Ui.Get<ScrollManager>(Ui.Get<PostListView>(scene, "_postListView"), "_postScrollManager")).ObjectDetail.gameObject.AddComponent<Button>();
		Rows<PostReceiveLogView>(Ui.Get<PostReceiveLogListView>(scene, "_postReceiveLogListView").PostReceiveScrollManager);
		var receiveAll = Ui.Get<Button>(scene, "_receiveAllButton");
		// The count text stays empty until post/load has answered, so a non-empty text marks the
		// end of the load.
		Assert.True(FrameStepper.RunUntil(() => Ui.Get<Text>(scene, "_numText").text != "", 600));
		// The load request lists the post numbers already held, comma-joined.
		Assert.Equal("1,2", (string)Sent("post/load")["exclusionPostNos"]);
		Assert.Equal("2 / 200", Ui.Get<Text>(scene, "_numText").text);
		Assert.True(receiveAll.gameObject.activeSelf);

		receiveAll.onClick.Invoke();
		// Receive all opens a confirmation first and then the result popup; each must close before
		// the next step.
		Press(Ui.Get<PopUpWindow>(scene, "_confirmPopUpWindow"), "_trueButton");
		var result = Ui.Get<ResultGetObjectPopUpWindowView>(scene, "_resultGetObjectPopUpWindow");
		Press(result, "_closeButton");

		Assert.Single(_server.Received("post/receive_all"));
		// The result counts gains rather than totals: 3 held now minus 1 before gives 2 of item 3,
		// and 105 paid minus 100 gives 5 S-stars.
		Assert.Equal(2, result.GetNum(RewardObjectResponse.OBJECT_TYPE_ITEM, 3));
		Assert.Equal(5, result.GetNum(RewardObjectResponse.OBJECT_TYPE_SSTAR));
		Assert.Empty(gd.PostList.GetPosts());
		Assert.Equal("0 / 200", Ui.Get<Text>(scene, "_numText").text);
		Assert.False(receiveAll.gameObject.activeSelf);
		Assert.Equal(3, gd.ItemList.GetNum(3));
		// 50 free plus 105 paid.
		Assert.Equal(155, gd.SStar.GetBalance());
		Assert.Equal(100, gd.User.MP);

		// the global menu's history log asks the server for the whole history once
		_server.SetAnswer("post/history", "{\"postHistoryResponses\":[{\"historyId\":1,\"objectType\":1,\"objectNum\":5,\"message\":\"Gift\",\"receiveTime\":" + Now + "}]}");
		var menu = Ui.Get<GlobalMenuView>(scene, "_globalMenuView");
		// The history request is made only when the menu's history button is pressed, after the
		// receive.
		menu.OnClickPostHistorytButton();
		var log = menu.GetComponentInChildren<PostReceiveLogListView>();
		Assert.True(FrameStepper.RunUntil(() => log.GetComponentInChildren<PostReceiveLogView>() != null, 600));
		Assert.Equal("Gift", Ui.Get<Text>(log.GetComponentInChildren<PostReceiveLogView>(), "_messageText").text);
		Assert.Single(_server.Received("post/history"));
		// Covers exceptions from the post box and from the history log alike.
		Assert.Empty(_exceptions);
	}

	// Gacha 3 costs 60 S-stars, once a day; gacha 4 (paid group 4) costs 10 paid S-stars, once a day.
	GachaScene Gacha(string banners = "g3")
	{
		// banners becomes gacha 3's bannerPath, so a comma-separated value such as "g3,g3" gives
		// that gacha two banners; every banner and sound file the screen may load is answered with
		// an empty body.
		Art("assetbundle/background_00301.unity3d", "assetbundle/g3.unity3d", "assetbundle/g4.unity3d", "audio/bgm/BGM_Gacha.acb", "audio/bgm/BGM_Gacha.awb");
		// Both gachas open an hour before now and close a day after, so both are on sale at the
		// frozen time.
		string time = ",\"startTime\":" + (Now - 3600) + ",\"endTime\":" + (Now + 86400);
		_server.SetAnswer("gacha/load", "{\"masterGachaResponses\":["
			+ "{\"gachaId\":3,\"gachaType\":2,\"name\":\"G\",\"tabName\":\"G\",\"consumeType\":1,\"consumeNum\":60,\"multiRollCount\":10,\"dailyLimitCount\":1,\"totalLimitCount\":-1,"
			+ "\"payGroupId\":0,\"paySingleConsumeNum\":-1,\"paySingleDailyLimit\":-1,\"payMultiConsumeNum\":-1,\"payMultiDailyLimit\":-1,\"bannerPath\":\"" + banners + "\",\"helpPath\":\"\",\"description\":\"Daily\"" + time + "},"
			+ "{\"gachaId\":4,\"gachaType\":2,\"name\":\"P\",\"tabName\":\"P\",\"consumeType\":1,\"consumeNum\":20,\"multiRollCount\":10,\"dailyLimitCount\":-1,\"totalLimitCount\":-1,"
			+ "\"payGroupId\":4,\"paySingleConsumeNum\":10,\"paySingleDailyLimit\":1,\"payMultiConsumeNum\":-1,\"payMultiDailyLimit\":-1,\"bannerPath\":\"g4\",\"helpPath\":\"\",\"description\":\"Paid\"" + time + "}]}");
		// The scene's objects as the editor joins them
		var scene = FrameStepper.Create<GachaScene>();
		var list = Ui.Get<GachaListView>(scene, "_gachaListView");
		// The list's scene reference points at a separate object; it is switched off and replaced
		// with the created scene so the list's callbacks reach the scene under test.
		Ui.Get<GachaScene>(list, "_gachaScene").gameObject.SetActive(false);
		Ui.Set(list, "_gachaScene", scene);
		Ui.Set(list, "_gachaPrefab", Ui.Prefab<GachaView>());
		Ui.Set(Ui.Get<GachaContentsView>(scene, "_gachaContentsView"), "_webViewPrefab", Ui.Prefab<WebView>());
		var result = Ui.Get<GachaResultView>(scene, "_gachaResultView");
		Rows<ObjectDetail>(Ui.Get<GachaResultListView>(result, "_gachaResultListView").ContentScrollManager).gameObject.AddComponent<Button>();
		new GameObject("ParticleSystem-BlinkStar").transform.SetParent(result.transform, false);
		foreach (var animator in new[] { "_promoteAnimator", "_promote10Animator" }) Ui.Get<Animator>(scene, animator).gameObject.AddComponent<PlayAnimationSound>();
		var canvas = Ui.Get<Canvas>(scene, "_canvas");
		canvas.name = "Canvas";
		// The scene finds its panels by path under an object named Canvas, as Roll does with
		// Canvas/Result, so the name and these four children must exist before start-up ends.
		foreach (var name in new[] { "Top", "Contents", "Promote", "Result" }) new GameObject(name).transform.SetParent(canvas.transform, false);
		new GameObject("ButtonClose", typeof(Button)).transform.SetParent(scene.transform.Find("Canvas/Promote"), false);
		// _initialized turns true once the scene's load is done, so the returned scene is ready
		// for clicks.
		Assert.True(FrameStepper.RunUntil(() => Ui.Get<bool>(scene, "_initialized"), 600));
		return scene;
	}

	static GachaView Shown(GachaScene scene, int gachaId)
	{
		// Inactive views are searched too, and Single fails unless exactly one view carries the
		// id; the activeSelf check is what proves this gacha is the one on show.
		var view = scene.GetComponentsInChildren<GachaView>(true).Single(v => v.Gacha.GachaId == gachaId);
		Assert.True(view.gameObject.activeSelf);
		return view;
	}

	// Opens the cost popup with one of the gacha's buttons and answers its text.
	static string Ask(GachaScene scene, GachaView view, string button)
	{
		var popup = Ui.Get<GachaPopUpWindowView>(scene, "_popUpWindowGacha");
		Ui.Get<Button>(view, button).onClick.Invoke();
		// Only 60 frames, since opening the cost popup makes no server call.
		Assert.True(FrameStepper.RunUntil(() => popup.gameObject.activeSelf, 60));
		return Ui.Get<Text>(popup, "_windowText").text;
	}

	// Presses the popup's gacha button and waits for the result screen.
	static void Roll(GachaScene scene)
	{
		Press(Ui.Get<GachaPopUpWindowView>(scene, "_popUpWindowGacha"), "_trueButton");
		// The result panel turns on once the execute answer has been applied.
		Assert.True(FrameStepper.RunUntil(() => scene.transform.Find("Canvas/Result").gameObject.activeSelf, 600));
	}

	/// <summary>
	/// Builds an execute answer: one item 3 drawn, item 3 held becoming 2, a daily roll count of 1
	/// stamped with now, and the given S-star balance; a non-empty payDaily must end in a comma,
	/// since it is spliced in before the S-star fields.
	/// </summary>
	static string Executed(string gachaId, string sstar, string payDaily = "")
	{
		return "{\"gachaContentResponses\":[{\"objectType\":4,\"objectId\":3,\"objectNum\":1}],\"itemResponses\":[{\"itemId\":3,\"itemNum\":2}],\"mp\":-1,"
			+ "\"gachaResponse\":{\"gachaId\":" + gachaId + ",\"rollCount\":1,\"dailyRollCount\":1,\"dailyUpdatedAt\":" + Now + ",\"endTime\":" + (Now + 86400) + "},"
			+ payDaily + "\"sstarResponseFlag\":1,\"sstarResponse\":" + sstar + "}";
	}

	[Fact]
	public void GachaExecuteSpendsFreeSStarsFirstWithinTheDailyLimit()
	{
		var gd = GlobalData.Instance;
		// Free 0 and paid 90 is what a cost of 60 leaves when 50 comes from free and 10 from paid.
		_server.SetAnswer("gacha/execute", Executed("3", "{\"freeSStar\":0,\"paySStar\":90}"));
		var scene = Gacha();
		var view = Shown(scene, 3);
		Assert.Equal("60 消費", Ui.Get<Text>(view, "_textGachaSingleConsume").text);
		Assert.False(Ui.Get<Button>(view, "_buttonGachaMulti").gameObject.activeSelf);

		// 60個のうち無償の50個を先に使い、残りの10個を有償から
		Assert.Equal("G\n\n無償Sスター：50 → <color=#FF7559FF>0</color>\n有償Sスター：100 → <color=#FF7559FF>90</color>", Ask(scene, view, "_buttonGachaSingle"));
		Roll(scene);
		var sent = Sent("gacha/execute");
		Assert.Equal(3, (int)sent["gachaId"]);
		Assert.Equal(1, (int)sent["rollCount"]);
		Assert.Equal(0, gd.SStar.FreeSStar);
		Assert.Equal(90, gd.SStar.PaySStar);
		Assert.Equal(2, gd.ItemList.GetNum(3));
		// The result must be closed before the same button can open the popup again.
		scene.OnClickResultEnd();
		Assert.True(FrameStepper.RunUntil(() => !scene.transform.Find("Canvas/Result").gameObject.activeSelf, 60));

		// 1日1回: 残高は足りても実行できない
		Assert.EndsWith("デイリー回数オーバーのため実行できません</color>", Ask(scene, view, "_buttonGachaSingle"));
		// The over-limit popup is dismissed with its close button, and the server saw only the
		// first execute.
		Press(Ui.Get<GachaPopUpWindowView>(scene, "_popUpWindowGacha"), "_closeButton");
		Assert.Single(_server.Received("gacha/execute"));
		Assert.Empty(_exceptions);
	}

	[Fact]
	public void GachaBannerDragTurnsToTheNextBanner()
	{
		// "g3,g3" gives gacha 3 two banners, so there is a next one to snap to.
		var view = Shown(Gacha("g3,g3"), 3);
		Assert.True(FrameStepper.RunUntil(() => view.IsLoadedAssetBundle, 600));
		var snap = view.ScrollSnap;
		// The snap is pointed at the banner container so the drag has content to move.
		snap.content = Ui.Get<GameObject>(view, "_bannerContents").GetComponent<RectTransform>();
		Assert.Equal(0, snap.hIndex);

		// 左へドラッグすると中身が動き、次のバナーへ止まる
		var drag = new PointerEventData(null) { delta = new Vector2(-40f, 0f) };
		// The three drag calls run directly and in order, with no event system, all using one
		// event with a 40-unit leftward delta.
		snap.OnBeginDrag(drag);
		snap.OnDrag(drag);
		snap.OnEndDrag(drag);
		// The index moves from 0 to 1, and the snap is still scrolling when OnEndDrag returns.
		Assert.Equal(1, snap.hIndex);
		Assert.True(snap.IsScrolling);
		Assert.Empty(_exceptions);
	}

	[Fact]
	public void GachaExecutePaySpendsPaidSStarsWithinThePaidDailyLimit()
	{
		var gd = GlobalData.Instance;
		// Today's daily key comes from the frozen clock, so the paid-daily answer marks the single
		// roll as used today.
		string today = TimeUtil.GetDaily(TimeUtil.GetNowDateTime());
		_server.SetAnswer("gacha/execute_pay", Executed("4", "{\"freeSStar\":50,\"paySStar\":90}", "\"gachaPayDailyResponse\":{\"gachaId\":4,\"daily\":\"" + today + "\",\"singleRollCount\":1},"));
		var scene = Gacha();
		// Gacha 4 is second in the list; OnGachaNext brings it on show.
		Ui.Get<GachaListView>(scene, "_gachaListView").OnGachaNext();
		var view = Shown(scene, 4);
		// One roll is left because paySingleDailyLimit is 1 and none has been used yet.
		Assert.Equal("本日あと1回\n1回ガチャ", Ui.Get<Text>(view, "_textGachaSinglePayDaily").text);

		// 有償Sスターだけを使う
		Assert.Equal("P\n\n有償Sスター：100 → <color=#FF7559FF>90</color>", Ask(scene, view, "_buttonGachaSinglePayDaily"));
		Roll(scene);
		Assert.Equal(4, (int)Sent("gacha/execute_pay")["gachaId"]);
		// Only paid S-stars fell, 100 - 10 = 90, while free stays 50.
		Assert.Equal(50, gd.SStar.FreeSStar);
		Assert.Equal(90, gd.SStar.PaySStar);

		// 本日の回数を使い切ると、ボタンも確認も止める
		Assert.False(Ui.Get<Button>(view, "_buttonGachaSinglePayDaily").enabled);
		// Ask invokes onClick directly, so the popup still opens on the disabled button and shows
		// the refusal.
		Assert.EndsWith("本日はもう実行できません</color>", Ask(scene, view, "_buttonGachaSinglePayDaily"));
		Assert.Single(_server.Received("gacha/execute_pay"));
		// The paid roll never used the normal execute path.
		Assert.Empty(_server.Received("gacha/execute"));
		Assert.Empty(_exceptions);
	}
}
