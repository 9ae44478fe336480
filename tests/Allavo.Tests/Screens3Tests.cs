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
using Allavo.View.Practice;
using Amazing;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Ui;

// J16 practice and J22 room, each from its scene's Start after the boot, with the server stand-in's sample user, masters and bundles.
public class Screens3Tests : IDisposable
{
	private readonly StubServer _server = new StubServer();

	public Screens3Tests()
	{
		FrameStepper.Reset();
		PlayerPrefs.DeleteAll();
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		LocalFileManager.Instance.deleteDirectory(MasterDataManager.MasterDataPath);
		var boot = new GameObject("BootLoader", typeof(BootLoader), typeof(AllocMem)).GetComponent<BootLoader>();
		Assert.True(FrameStepper.RunUntil(boot.IsReady, Screens1Tests.Frames));
		Assert.True(Run(boot.DownloadCoroutine()));
		MasterDataManager.Instance.Cleanup();
		PlayerPrefs.SetInt("UserId", 7);
		Assert.True(Run(boot.UserRegister()));
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		_server.Dispose();
		FrameStepper.Reset();
	}

	// A scene's object as its scene holds it: its views' links back to the scene object, and the parts of the views below the
	// levels that the stand-in fills (texts, images, buttons, objects; three of each for an array).
	static T Scene<T>() where T : SceneBase
	{
		var scene = FrameStepper.Create<T>();
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
		foreach (var view in scene.GetComponentsInChildren<MonoBehaviour>(true))
			for (var t = view.GetType(); t.Assembly == typeof(SceneBase).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(Fields).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
				{
					var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
					bool engine = type.Assembly == typeof(GameObject).Assembly;
					if (f.GetValue(view) is T made && made != scene)
					{
						made.gameObject.SetActive(false);
						UnityEngine.Object.Destroy(made.gameObject);
						f.SetValue(view, scene);
					}
					else if (f.GetValue(view) == null && (type == typeof(GameObject) || type.IsSubclassOf(typeof(Component)) && !type.IsAbstract && (engine || f.FieldType.IsArray)))
					{
						var parts = Array.CreateInstance(type, f.FieldType.IsArray ? 3 : 1);
						for (int i = 0; i < parts.Length; i++)
						{
							var part = engine ? new GameObject(f.Name).transform : (Component)typeof(FrameStepper).GetMethod("Create").MakeGenericMethod(type).Invoke(null, null);
							part.transform.SetParent(view.transform, false);
							parts.SetValue(type == typeof(GameObject) ? part.gameObject : part.GetComponent(type) ?? part.gameObject.AddComponent(type), i);
						}
						f.SetValue(view, f.FieldType.IsArray ? parts : parts.GetValue(0));
					}
				}
		return scene;
	}

	// The SD members stand in the scene's pixel space (100 to a unit).
	static void SdSpace(Component scene, Component sdCharaView)
	{
		var space = new GameObject("SdChara").transform;
		space.SetParent(scene.transform, false);
		space.localScale = Vector3.one * 0.01f;
		sdCharaView.transform.SetParent(space, false);
	}

	// A touch on the main camera's screen, from one world point to another.
	static void Drag(Vector3 from, Vector3 to)
	{
		float unit = Camera.main.orthographicSize / (Screen.height * 0.5f);
		Func<Vector3, Vector3> screen = w => new Vector3(w.x / unit + Screen.width * 0.5f, w.y / unit + Screen.height * 0.5f);
		Input.mousePosition = screen(from);
		Input.mouseButtons.Add(0);
		Input.mouseButtonsDown.Add(0);
		FrameStepper.Step();
		Input.mouseButtonsDown.Clear();
		Input.mousePosition = screen(to);
		FrameStepper.Step();
		Input.mouseButtons.Clear();
		Input.mouseButtonsUp.Add(0);
		FrameStepper.Step();
		Input.mouseButtonsUp.Clear();
	}

	[Fact]
	public void J16_PracticeOfTwoMembersOnTheGround()
	{
		var scene = Scene<PracticeScene>();
		Set(scene, "_allavoMapAutoOpenPopUpWindowPrefab", Prefab<AllavoMapAutoOpenPopUpWindow>());
		Get<Camera>(scene, "_uiCamera").tag = "MainCamera";
		SdSpace(scene, Get<Component>(scene, "_sdCharaViewBase"));
		var ground = new GameObject("Ground", typeof(BoxCollider2D)) { layer = LayerMask.NameToLayer("PracticeGround") };
		ground.transform.SetParent(scene.transform, false);
		ground.transform.position = new Vector3(2.5f, -2.5f);
		ground.GetComponent<BoxCollider2D>().size = new Vector2(4f, 3f);
		var view = Get<PracticeView>(scene, "_practiceView");
		Set(Get<Component>(view, "_practiceStatusController"), "_statusViewListPrefab", Prefab<PracticeStatusView>());
		Set(Get<Component>(view, "_statusAllavoPopUpView"), "_bandInfoBarPrefab", Prefab<BandInfoBar>());
		// what the scene holds hidden until it is called for
		var buttons = Get<Component>(view, "_practiceButtonView");
		foreach (var button in new[] { "_practiceEndButton", "_practiceStatusButton", "_practiceAllavoButton" }) Get<Button>(buttons, button).gameObject.SetActive(false);
		Get<Component>(view, "_encountPopupView").gameObject.SetActive(false);
		Get<GameObject>(Get<Component>(view, "_littlePresentView"), "_window").SetActive(false);

		FrameStepper.Step();
		Assert.True(FrameStepper.RunUntil(() => !Loading.Instance.IsLoading, 3000));
		// the sample user's members stand in the club room and walk about
		var members = scene.SdController.CharaViewList;
		Assert.Equal(new[] { 1, 4, 18 }, members.Select(m => m.CharaId).OrderBy(id => id));
		Assert.All(members, m => Assert.True(m.Root.IsPlaying));
		var standing = members.Select(m => m.transform.position).ToArray();
		Assert.True(FrameStepper.RunUntil(() => members.Where((m, i) => m.transform.position != standing[i]).Any(), 600));

		// lined up, two of them are carried onto the ground and practise shooting
		view.OnParade();
		Drag(members.Single(m => m.CharaId == 1).searchHeadTransform.position, new Vector3(1.5f, -1f));
		Drag(members.Single(m => m.CharaId == 4).searchHeadTransform.position, new Vector3(3.5f, -1f));
		Assert.Equal(2, scene.GetCharaNumInGroundArea());
		view.OnPracticeSelect();
		view.OnPracticeStart(0);
		Func<string, bool> shown = button => FrameStepper.RunUntil(() => Get<Button>(buttons, button).gameObject.activeSelf, 3000);
		Assert.True(shown("_practiceEndButton"));
		var sent = Newtonsoft.Json.Linq.JObject.Parse(_server.Received("practice/execute2").Single().Json);
		Assert.Equal(new[] { 1, 4, 0, 1 }, new[] { "charaId0", "charaId1", "charaId2", "status" }.Select(k => (int)sent[k]));
		view.OnPracticeResultStart();
		Assert.True(shown("_practiceStatusButton"));
		view.OnPracticeStatus();
		var global = GlobalData.Instance;
		Assert.Equal(new[] { 2, 2 }, new[] { global.CharaList.GetChara(1).Lv, global.CharaList.GetChara(4).Costume.Lv });
		Assert.Equal(23, global.CharaList.GetChara(1).BaseShoot);
		Assert.Equal(15, global.CharaAllavoList.GetAllavo(1, 4));
		Assert.Equal(40, global.CostumeList.GetCostume(401).Exp);

		// the sample answer met a team on the way: taking the match leads to its confirm scene
		Assert.True(shown("_practiceAllavoButton"));
		view.OnPracticeAllavo();
		var encounter = Get<PracticeEncountPopupView>(view, "_encountPopupView");
		Assert.True(FrameStepper.RunUntil(() => encounter.IsDisplay, 3000));
		Assert.Equal("Rivals", Get<Text>(encounter, "_enemyNameText").text);
		Assert.Equal(44, global.EncounterList.GetEncounters().Single().ManId);
		Get<Button>(encounter, "_decisionButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "SoccerGameConfirm", 3000));
	}

	[Fact]
	public void LittlePresentGivesTheItemAndCountsItDown()
	{
		_server.SetAnswer("practice/little_present", "{\"charaId\":1,\"isFavoriteFood\":1,\"addShoot\":3,\"addAllavo\":20,"
			+ "\"updateItem\":{\"itemId\":301,\"itemNum\":3},\"updateItemCharaStatus\":{\"charaId\":1,\"shoot\":3},"
			+ "\"updateCostume\":\"101,1,0,20,10,10,10,10,0,0\"}");
		var present = Singleton<GlobalPracticeLittlePresent>.CreateInstance();
		present.Init();
		present.RequestPracticeLittlePresentAPI(1, 301, 2);
		Assert.True(FrameStepper.RunUntil(() => present.IsEndAPI, 600));

		Assert.Contains("\"itemUseNum\":2", _server.Received("practice/little_present").Single().Json);
		Assert.Equal(20, present.PracticeResultData.AddAllavo);
		Assert.Equal(3, GlobalData.Instance.ItemList.GetNum(301));
		Assert.Equal(20, GlobalData.Instance.CharaList.GetChara(1).Costume.Allavo);
		Assert.Equal(23, GlobalData.Instance.CharaList.GetChara(1).Shoot);
	}
}
