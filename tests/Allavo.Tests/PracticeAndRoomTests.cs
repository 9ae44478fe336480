using System;
using System.Linq;
using System.Reflection;
using Allavo;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Practice;
using Allavo.Scene;
using Allavo.View.AllavoMap;
using Allavo.View.Common;
using Allavo.View.Gadget;
using Allavo.View.Practice;
using Allavo.View.Room;
using Allavo.View.Room.Object;
using Allavo.View.Tutorial;
using Amazing;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Ui;

// Practice and the room, each from its scene's Start after the boot, with the server stand-in's sample user, masters and bundles;
// the little present's API and what it updates.
public class PracticeAndRoomTests : IDisposable
{
	const int Frames = TitleAndClubroomTests.Frames;
	private readonly StubServer _server = new StubServer();

	public PracticeAndRoomTests()
	{
		FrameStepper.Reset();
		// This clears a UserId left by an earlier test before the boot runs.
		PlayerPrefs.DeleteAll();
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		// With the master folder emptied, the boot downloads the masters again.
		LocalFileManager.Instance.deleteDirectory(MasterDataManager.MasterDataPath);
		var boot = new GameObject("BootLoader", typeof(BootLoader), typeof(AllocMem)).GetComponent<BootLoader>();
		Assert.True(FrameStepper.RunUntil(boot.IsReady, Frames));
		Assert.True(Run(boot.DownloadCoroutine()));
		// The tables are dropped after the download so they are read from the new files.
		MasterDataManager.Instance.Cleanup();
		PlayerPrefs.SetInt("UserId", 7);
		Assert.True(Run(boot.UserRegister()));
	}

	public void Dispose()
	{
		// Cleared here so later tests don't reach this test's server.
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		_server.Dispose();
		FrameStepper.Reset();
	}

	// A scene's object as its scene holds it: the parts of the views below the levels that the stand-in fills (three of each
	// for an array), and the views' links back to the scene object.
	static T Scene<T>() where T : SceneBase
	{
		var scene = FrameStepper.Create<T>();
		foreach (var (view, f) in Serialized(scene))
		{
			var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			// Only empty fields are filled, and only those of GameObject or of a concrete
			// Component type (or arrays of them); '&&' binds tighter than '||'. Fields the scene
			// already set are left alone.
			if (f.GetValue(view) != null || type != typeof(GameObject) && (!type.IsSubclassOf(typeof(Component)) || type.IsAbstract)) continue;
			// An array field gets three parts and a single field gets one.
			var parts = Array.CreateInstance(type, f.FieldType.IsArray ? 3 : 1);
			for (int i = 0; i < parts.Length; i++)
			{
				// Unity's own types get a bare GameObject. Game types are made by
				// FrameStepper.Create<T> through reflection, since the type is known only at run
				// time.
				var part = type.Assembly == typeof(GameObject).Assembly ? new GameObject(f.Name).transform
					: (Component)typeof(FrameStepper).GetMethod("Create").MakeGenericMethod(type).Invoke(null, null);
				part.transform.SetParent(view.transform, false);
				// A bare GameObject lacks Unity component types other than Transform, so the
				// component is added when GetComponent finds none.
				parts.SetValue(type == typeof(GameObject) ? part.gameObject : part.GetComponent(type) ?? part.gameObject.AddComponent(type), i);
			}
			f.SetValue(view, f.FieldType.IsArray ? parts : parts.GetValue(0));
		}
		// Views that were given a fresh scene object of their own now point at this scene instead.
		Link(scene, scene);
		return scene;
	}

	// The views under root that hold an object of the target's type hold the target (the stand-in made them their own).
	static void Link(Component root, Component target)
	{
		foreach (var (view, f) in Serialized(root))
			if (f.FieldType == target.GetType() && f.GetValue(view) is Component made && made != target)
			{
				// Destroy waits until the end of the frame, so the object is deactivated first to
				// keep it out of that frame.
				made.gameObject.SetActive(false);
				UnityEngine.Object.Destroy(made.gameObject);
				f.SetValue(view, target);
			}
	}

	static System.Collections.Generic.IEnumerable<(MonoBehaviour, FieldInfo)> Serialized(Component scene)
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
		// 'true' takes in inactive children too.
		foreach (var view in scene.GetComponentsInChildren<MonoBehaviour>(true))
			for (var t = view.GetType(); t.Assembly == typeof(SceneBase).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return (view, f);
	}

	// The SD members stand in the scene's pixel space (100 to a unit).
	static void SdSpace(Component scene, Component sdCharaView)
	{
		var space = new GameObject("SdChara").transform;
		space.SetParent(scene.transform, false);
		space.localScale = Vector3.one * 0.01f;
		sdCharaView.transform.SetParent(space, false);
	}

	// A touch on the main camera's screen: pressed at a world point, held there, dragged to another point and let go.
	static void Touch(Vector3 from, Vector3 to, int hold = 0)
	{
		// orthographicSize is half the view's height in world units, so this gives world units per
		// pixel. With a size of 5 and a height of 1000 it is 0.01, and the world x 1 becomes pixel
		// 100 + width/2.
		float unit = Camera.main.orthographicSize / (Screen.height * 0.5f);
		// The camera's position is not used, so the camera is taken as centred on the origin.
		Func<Vector3, Vector3> screen = w => new Vector3(w.x / unit + Screen.width * 0.5f, w.y / unit + Screen.height * 0.5f);
		Input.mousePosition = screen(from);
		Input.mouseButtons.Add(0);
		// Down is set for the first frame only, as Unity reports a press for one frame.
		Input.mouseButtonsDown.Add(0);
		FrameStepper.Step();
		Input.mouseButtonsDown.Clear();
		FrameStepper.Step(hold);
		Input.mousePosition = screen(to);
		// The drag is held for five frames before release.
		FrameStepper.Step(5);
		Input.mouseButtons.Clear();
		Input.mouseButtonsUp.Add(0);
		FrameStepper.Step();
		Input.mouseButtonsUp.Clear();
	}

	[Fact]
	public void PracticeOfTwoMembersOnTheGround()
	{
		var scene = Scene<PracticeScene>();
		Set(scene, "_allavoMapAutoOpenPopUpWindowPrefab", Prefab<AllavoMapAutoOpenPopUpWindow>());
		// Touch converts through Camera.main, so the UI camera must carry that tag.
		Get<Camera>(scene, "_uiCamera").tag = "MainCamera";
		SdSpace(scene, Get<Component>(scene, "_sdCharaViewBase"));
		// The box at (2.5, -2.5) of size 4 by 3 covers x 0.5 to 4.5 and y -4 to -1, so both drop
		// points below lie on its upper edge.
		var ground = new GameObject("Ground", typeof(BoxCollider2D)) { layer = LayerMask.NameToLayer("PracticeGround") };
		ground.transform.SetParent(scene.transform, false);
		ground.transform.position = new Vector3(2.5f, -2.5f);
		ground.GetComponent<BoxCollider2D>().size = new Vector2(4f, 3f);
		var view = Get<PracticeView>(scene, "_practiceView");
		Set(Get<Component>(view, "_practiceStatusController"), "_statusViewListPrefab", Prefab<PracticeStatusView>());
		Set(Get<Component>(view, "_statusAllavoPopUpView"), "_bandInfoBarPrefab", Prefab<BandInfoBar>());
		// what the scene holds hidden until it is called for
		var buttons = Get<Component>(view, "_practiceButtonView");
		// These are hidden so that the waits below see each button appear.
		foreach (var button in new[] { "_practiceEndButton", "_practiceStatusButton", "_practiceAllavoButton" }) Get<Button>(buttons, button).gameObject.SetActive(false);
		Get<Component>(view, "_encountPopupView").gameObject.SetActive(false);
		Get<GameObject>(Get<Component>(view, "_littlePresentView"), "_window").SetActive(false);

		FrameStepper.Step();
		Assert.True(FrameStepper.RunUntil(() => !Loading.Instance.IsLoading, Frames));
		// the sample user's members stand in the club room and walk about
		var members = scene.SdController.CharaViewList;
		Assert.Equal(new[] { 1, 4, 18 }, members.Select(m => m.CharaId).OrderBy(id => id));
		Assert.All(members, m => Assert.True(m.Root.IsPlaying));
		var standing = members.Select(m => m.transform.position).ToArray();
		// Any member leaving its first spot counts as walking.
		Assert.True(FrameStepper.RunUntil(() => members.Where((m, i) => m.transform.position != standing[i]).Any(), Frames));

		// lined up, two of them are carried onto the ground and practise shooting
		view.OnParade();
		Touch(members.Single(m => m.CharaId == 1).searchHeadTransform.position, new Vector3(1.5f, -1f));
		Touch(members.Single(m => m.CharaId == 4).searchHeadTransform.position, new Vector3(3.5f, -1f));
		Assert.Equal(2, scene.GetCharaNumInGroundArea());
		// short of CP, the recovery popup opens on the shortage
		GlobalData.Instance.User.SetCP(1, TimeUtil.GetNowUnixTime());
		view.OnPracticeSelect();
		Assert.StartsWith("CPが足りません", Get<Text>(Get<PopUpWindow>(Get<CPRecoveryPopupWindowView>(view, "_cpRecoveryPopupWindowView"), "_popUpWindow"), "_windowText").text);
		GlobalData.Instance.User.SetCP(10, 0);
		view.OnPracticeSelect();
		view.OnPracticeStart(0);
		Func<string, bool> shown = button => FrameStepper.RunUntil(() => Get<Button>(buttons, button).gameObject.activeSelf, Frames);
		Assert.True(shown("_practiceEndButton"));
		var sent = Newtonsoft.Json.Linq.JObject.Parse(_server.Received("practice/execute2").Single().Json);
		// Two members fill charaId0 and charaId1; the empty third slot is sent as 0.
		Assert.Equal(new[] { 1, 4, 0, 1 }, new[] { "charaId0", "charaId1", "charaId2", "status" }.Select(k => (int)sent[k]));
		view.OnPracticeResultStart();
		Assert.True(shown("_practiceStatusButton"));
		view.OnPracticeStatus();
		var global = GlobalData.Instance;
		Assert.Equal(new[] { 2, 2 }, new[] { global.CharaList.GetChara(1).Lv, global.CharaList.GetChara(4).Costume.Lv });
		Assert.Equal(23, global.CharaList.GetChara(1).BaseShoot);
		Assert.Equal(15, global.CharaAllavoList.GetAllavo(1, 4));
		Assert.Equal(40, global.CostumeList.GetCostume(40401).Exp);

		// the sample answer met a team on the way: taking the match leads to its confirm scene
		Assert.True(shown("_practiceAllavoButton"));
		view.OnPracticeAllavo();
		var encounter = Get<PracticeEncountPopupView>(view, "_encountPopupView");
		Assert.True(FrameStepper.RunUntil(() => encounter.IsDisplay, Frames));
		Assert.Equal("Rivals", Get<Text>(encounter, "_enemyNameText").text);
		Assert.Equal(44, global.EncounterList.GetEncounters().Single().ManId);
		Get<Button>(encounter, "_decisionButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "SoccerGameConfirm", Frames));
	}

	static Transform At(Component parent, float x, float y)
	{
		var t = new GameObject("Point").transform;
		t.SetParent(parent.transform, false);
		t.position = new Vector3(x, y);
		return t;
	}

	// An area of the room (floor, walls) by its layer.
	static void Area(Component parent, string layer, float x, float y)
	{
		var area = At(parent, x, y).gameObject;
		area.layer = LayerMask.NameToLayer(layer);
		// Each area is an 8 by 4 box around its point.
		area.AddComponent<BoxCollider2D>().size = new Vector2(8f, 4f);
	}

	// The room scene as the editor joins it: cameras, the floor's corners and areas, the drawer's first row, the lists' cells.
	static RoomScene Room()
	{
		var scene = Scene<RoomScene>();
		Get<Camera>(scene, "_mainCamera").tag = "MainCamera";
		var view = Get<RoomView>(scene, "_view");
		var objects = view.ObjectManager;
		var space = new GameObject("Space");
		// The object stays inactive until the four corners are set, so RoomSpaceDataManager's
		// Awake runs only once they are there.
		space.SetActive(false);
		space.transform.SetParent(objects.transform, false);
		var spaceData = space.AddComponent<RoomSpaceDataManager>();
		int n = 1;
		// The corners _t1 to _t4 are set in this order; the post-increment numbers them 1 to 4
		// across an 8 by 4 floor.
		foreach (var (x, y) in new[] { (-4f, 0f), (4f, 0f), (4f, -4f), (-4f, -4f) }) Set(spaceData, "_t" + n++, At(space.transform, x, y));
		space.SetActive(true);
		Set(objects, "_spaceDataManager", spaceData);
		Area(scene, "CollectionRoomFloorArea", 0f, -2f);
		Area(scene, "CollectionRoomWallAreaLeft", -4f, 2f);
		Area(scene, "CollectionRoomWallAreaRight", 4f, 2f);
		SdSpace(scene, Get<Component>(scene, "_ownerSdCharaView"));
		SdSpace(scene, Get<Component>(scene, "_customerSdCharaView"));
		// Buttons holding a RoomView of their own are pointed at the scene's view.
		Link(Get<Component>(scene, "_charaSelectController"), view);
		// the drawer's row: a button (collider) on the layer "Item" that hands the item to the select view
		var row = FrameStepper.Create<RoomItemListLayoutView>();
		row.transform.SetParent(view.transform, false);
		row.transform.position = new Vector3(3f, -4f);
		row.gameObject.layer = LayerMask.NameToLayer("Item");
		Set(row, "_collider", row.gameObject.AddComponent<BoxCollider2D>());
		Link(row, objects);
		var itemView = Get<Component>(view, "_itemView");
		Set(Get<Component>(itemView, "_itemListView"), "_layoutViewList", new System.Collections.Generic.List<RoomItemListLayoutView> { row });
		Get<CanvasGroup>(itemView, "_group").alpha = 0f;
		var interior = Get<Component>(Get<Component>(view, "_installInteriorController"), "_itemListView");
		Set(Get<Component>(interior, "_scrollManager"), "_baseObject", FrameStepper.Create<RoomInteriorItemView>().transform);
		Set(Get<Component>(interior, "_scrollManager"), "_scrollRect", new GameObject("ScrollView", typeof(ScrollRect)).transform);
		return scene;
	}

	[Fact]
	public void RoomLayoutIsSavedAndRestored()
	{
		var scene = Room();
		FrameStepper.Step();
		Assert.True(FrameStepper.RunUntil(() => !Loading.Instance.IsLoading, Frames));
		var view = Enter(scene);
		// the first time, the room's tips are shown and saved as seen
		TutorialTipsView tips = null;
		Assert.True(FrameStepper.RunUntil(() => (tips = UnityEngine.Object.FindObjectOfType<TutorialTipsView>()) != null, Frames));
		FrameStepper.Step();
		Get<Button>(tips, "_closeButton").onClick.Invoke();
		// Closing the tips saves once.
		Assert.Single(_server.Received("user/save"));

		// a sofa on the floor and a clock on the wall, each held on its drawer row, dragged into the room and installed
		view.OnEditModeButton();
		var rows = Get<System.Collections.Generic.List<RoomItemListLayoutView>>(Get<Component>(Get<Component>(view, "_itemView"), "_itemListView"), "_layoutViewList");
		foreach (var (showRows, to) in new[] { ((Action)view.OnDisplayItemWindowFloor, new Vector3(0f, 0f)), (view.OnDisplayItemWindowWall, new Vector3(2f, 4f)) })
		{
			showRows();
			FrameStepper.Step(5);
			// The touch starts at the one row left visible and is held 10 frames before the drag.
			Touch(rows.Single(r => r.gameObject.activeSelf).transform.position, to, 10);
			Assert.True(FrameStepper.RunUntil(() => view.Mode == RoomView.RoomMode.Install, 10));
			view.OnButtonInstall();
		}
		view.OnEditSaveButton();
		Assert.True(FrameStepper.RunUntil(() => _server.Received("room/update").Length > 0, Frames));
		var sent = Newtonsoft.Json.Linq.JObject.Parse(_server.Received("room/update").Single().Json);
		var places = sent["roomPlaces"].Select(p => ((int)p["roomItemId"], (float)p["x"], (float)p["y"])).ToArray();
		// Rounded because the float positions are not exact.
		Assert.Equal(new[] { (10010101, 0f, -20000f), (20010101, 20000f, 20000f) }, places.Select(p => (p.Item1, Mathf.Round(p.Item2), Mathf.Round(p.Item3))));

		// a new room scene, with what the server kept, puts them back where they were
		UnityEngine.Object.Destroy(scene.gameObject);
		// The shipped load answer is the base, with only roomPlaces replaced by what was sent.
		var kept = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(StubServer).Assembly.Location), "GameServer/data/room/load.json")));
		kept["roomPlaces"] = sent["roomPlaces"];
		_server.SetAnswer("room/load", kept.ToString());
		scene = Room();
		FrameStepper.Step();
		Assert.True(FrameStepper.RunUntil(() => !Loading.Instance.IsLoading, Frames));
		view = Enter(scene);
		// Position times 10000 gives the sent values; for example the sofa's (0, -2) is sent as
		// (0, -20000).
		var placed = view.ObjectManager.GetComponentsInChildren<RoomObjectView>().Select(o => (o.ObjectInfo.ItemId, Mathf.Round(o.Position.x * 10000), Mathf.Round(o.Position.y * 10000)));
		Assert.Equal(places.Select(p => (p.Item1, Mathf.Round(p.Item2), Mathf.Round(p.Item3))), placed);
	}

	[Fact]
	public void TheMemberEntersHerRoomWhoseIdIsNotHerCharaId()
	{
		var load = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(StubServer).Assembly.Location), "GameServer/data/room/load.json")));
		// The room's id becomes 2, yet Enter still waits for the owner with chara id 1.
		load["rooms"][0]["roomId"] = 2;
		_server.SetAnswer("room/load", load.ToString());
		var scene = Room();
		FrameStepper.Step();
		Assert.True(FrameStepper.RunUntil(() => !Loading.Instance.IsLoading, Frames));
		// The test passes if Enter's wait succeeds.
		Enter(scene);
	}

	// The member whose room it is enters (the chara select button): the view returns to its normal mode with the member in it.
	static RoomView Enter(RoomScene scene)
	{
		var view = Get<RoomView>(scene, "_view");
		// Enter picks the button by its shown name, then waits for chara id 1.
		var aoi = Get<Component>(scene, "_charaSelectController").GetComponentsInChildren<RoomCharaSelectButton>().Single(b => Get<Text>(b, "_charaNameText").text == "Aoi");
		Get<Button>(aoi, "_button").onClick.Invoke();
		var owner = Get<Allavo.View.SdCharaRoom.SdCharaView>(scene, "_ownerSdCharaView");
		Assert.True(FrameStepper.RunUntil(() => view.Mode == RoomView.RoomMode.Normal && owner.CharaId == 1, Frames));
		return view;
	}

	[Fact]
	public void LittlePresentGivesTheItemAndCountsItDown()
	{
		_server.SetAnswer("practice/little_present", "{\"charaId\":1,\"isFavoriteFood\":1,\"addShoot\":3,\"addAllavo\":20,"
			+ "\"updateItem\":{\"itemId\":301,\"itemNum\":3},\"updateItemCharaStatus\":{\"charaId\":1,\"shoot\":3},"
			+ "\"updateCostume\":\"10401,1,0,20,10,10,10,10,0,0\"}");
		var present = Singleton<GlobalPracticeLittlePresent>.CreateInstance();
		present.Init();
		present.RequestPracticeLittlePresentAPI(1, 301, 2);
		Assert.True(FrameStepper.RunUntil(() => present.IsEndAPI, Frames));

		// The request carries the used count of 2.
		Assert.Contains("\"itemUseNum\":2", _server.Received("practice/little_present").Single().Json);
		Assert.Equal(20, present.PracticeResultData.AddAllavo);
		// The count is taken from updateItem's itemNum of 3, not by taking off the 2 used.
		Assert.Equal(3, GlobalData.Instance.ItemList.GetNum(301));
		Assert.Equal(20, GlobalData.Instance.CharaList.GetChara(1).Costume.Allavo);
		Assert.Equal(23, GlobalData.Instance.CharaList.GetChara(1).Shoot);
	}
}
