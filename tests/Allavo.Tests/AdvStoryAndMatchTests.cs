/*
 * Tests that drive the game's ADV player, story panel, match end, result screens and mini-game
 * against a StubServer, advancing Unity frames through FrameStepper. Each test gets its own
 * instance, so the constructor and Dispose bracket every test: they reset the stepper and point
 * the domain settings at the stub. Master tables, scripts and empty asset bundles are written
 * under persistentDataPath by Download, after which MasterDataManager.Cleanup is called. Scene
 * objects are assembled by reflection: Build and Wire fill serialized view fields with child
 * objects, Scene runs SceneBase's private Initialize, and ResultScene and Arrays fill the deeper
 * levels. Tests then invoke button handlers and check the stub's received JSON, PlayerPrefs,
 * GlobalData and the active scene's name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Allavo;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Soccer;
using Allavo.Domain.SoccerGame;
using Allavo.Infrastructure.WebAPI.Banner;
using Allavo.Infrastructure.WebAPI.Event;
using Allavo.Infrastructure.WebAPI.Story;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Scene;
using Allavo.View.Adv;
using Allavo.View.AllavoMap;
using Allavo.View.Clubroom;
using Allavo.View.Common;
using Allavo.View.Practice;
using Allavo.View.Soccer;
using Allavo.View.SoccerGame;
using Amazing;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// ADV scenarios, the story, matches and the mini-game.
public class AdvStoryAndMatchTests : IDisposable
{
	/// <summary>
	/// A fresh stub per test; its URLs feed the constructor's settings, and tests queue answers
	/// with SetAnswer and read requests back with Received.
	/// </summary>
	private readonly StubServer _server = new StubServer();

	public AdvStoryAndMatchTests()
	{
		// Reset runs before anything else, so frames or objects left over from an earlier test do
		// not affect this one.
		FrameStepper.Reset();
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		// The app, html and res roots are subpaths of the stub's URL, so a bundle path such as
		// "res/assetbundle/b.unity3d" is answered by SetAnswer with that same key.
		ApplicationConfig.SetDomain(_server.Url + "app/", _server.Url + "html/", _server.Url + "res/", "1", "");
	}

	/// <summary>
	/// Sets the time freeze to 0, disposes the stub and resets the stepper again, in that order,
	/// leaving nothing for the next test.
	/// </summary>
	public void Dispose() { TimeUtil.SetTimeFreeze(0); _server.Dispose(); FrameStepper.Reset(); }

	private static void Signin(string json)
	{
		// JsonUtility maps the JSON fields onto UserSigninAPIResponse; GlobalData then takes the
		// user, tutorial, story and scenario state from it.
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>(json));
	}

	// Story 1: against team 20, start scenario 100010101, end scenario 100010102
	private static void Story()
	{
		Download("master/m_story.tsv", "header\n1\t1\t1\t1\t5\t5\t10\t10\t20\t1\t1\t100010101\t100010102\t\t\t\t\t");
		Download("master/m_event_story.tsv", "header");
		Download("master/m_formation.tsv", "header\n1\t4-4-2\td\t4\t3\t3\t3\t3\t2\t2\t2\t2\t1\t1\t10\t6\t2");
		Download("master/m_formation_param.tsv", "header\n1\t10\t20\t30\t40");
		// One id column followed by eleven "\t0,0" cells, built with Enumerable.Repeat rather than
		// written out.
		Download("master/m_formation_position.tsv", "header\n1" + string.Concat(Enumerable.Repeat("\t0,0", 11)));
		// Comes after all five files are written; ResultBoot uses the same order of writing tables
		// first and calling Cleanup afterwards.
		MasterDataManager.Instance.Cleanup();
		Signin("{\"user\":{\"userId\":7,\"name\":\"Kei\"},\"tutorial\":{\"progress\":99},\"storys\":[{\"storyId\":1,\"unlockFlag\":1}]}");
		// Makes story 1, the one unlocked in the signin JSON above, the current story, so the
		// match code reads its row.
		GlobalData.Instance.StoryUser.UpdateNowStoryId(1);
	}

	private static void Download(string path, string text)
	{
		// The relative path goes after ApplicationConfig.DownloadFilePath, so "master/m_story.tsv"
		// ends up in that folder's master subfolder under persistentDataPath.
		path = Path.Combine(Application.persistentDataPath, ApplicationConfig.DownloadFilePath + path);
		// The directory is created first because WriteAllText does not create missing folders; an
		// existing file is overwritten, which lets later calls replace earlier tables.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
	}

	// A scene's object as the editor builds it: every serialized view field of the project's classes gets a child holding that component.
	private static T Build<T>(Action<T> prepare = null) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		// The object is inactive while the component is added, so Unity defers Awake and OnEnable
		// until SetActive(true). Wiring and prepare therefore run before the component's own
		// startup code sees its fields.
		go.SetActive(false);
		var c = go.AddComponent<T>();
		Wire(c);
		prepare?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	private static void Wire(Component target)
	{
		// Walks up the base-class chain only while the type belongs to the game's assembly
		// (AdvScene's), so engine classes such as MonoBehaviour are not touched. DeclaredOnly
		// makes each level report only its own fields.
		for (var t = target.GetType(); t.Assembly == typeof(AdvScene).Assembly; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Only public or [SerializeField] fields that are still null are filled, so
				// anything already assigned is kept.
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(target) != null) continue;
				var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				// Fields whose (element) type is neither a Component nor a GameObject are left as
				// they are.
				if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) continue;
				// Array fields get three elements and single fields get one. For example, a
				// Button[] field becomes three child objects named after the field, each holding a
				// Button.
				var items = Array.CreateInstance(type, f.FieldType.IsArray ? 3 : 1);
				for (int i = 0; i < items.Length; i++)
				{
					var child = new GameObject(f.Name);
					child.transform.SetParent(target.transform);
					if (type == typeof(GameObject)) { items.SetValue(child, i); continue; }
					// Every GameObject already has a Transform, so Transform fields reuse the
					// child's own transform instead of adding one.
					var c = type == typeof(Transform) ? child.transform : child.AddComponent(type);
					// The new component is wired in turn, so views nested inside views get their
					// own children too.
					Wire(c);
					items.SetValue(c, i);
				}
				// A single field receives element 0 of the one-item array.
				f.SetValue(target, f.FieldType.IsArray ? items : items.GetValue(0));
			}
	}

	// Boots against the game server's stand-in.
	private static void Boot()
	{
		var boot = new GameObject("BootLoader", typeof(BootLoader)).GetComponent<BootLoader>();
		// Fails the test unless the BootLoader reports ready within 3000 steps.
		Assert.True(FrameStepper.RunUntil(boot.IsReady, 3000));
	}

	// A scene as its Start begins it (the common SceneBase initialisation), without its own Start.
	private static T Scene<T>() where T : SceneBase
	{
		// The scene is built disabled, so Unity never calls its Start; only SceneBase's private
		// Initialize, found by reflection, is started as a coroutine on it.
		var scene = Build<T>(s => s.enabled = false);
		scene.StartCoroutine((System.Collections.IEnumerator)typeof(SceneBase).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scene, null));
		return scene;
	}

	private static T Child<T>(Component root, string name) where T : Component
	{
		// Searches inactive children as well; First throws if no component of that type has the
		// given name.
		return root.GetComponentsInChildren<T>(true).First(c => c.name == name);
	}

	[Fact]
	public void AdvRunsItsScriptThroughAChoiceAndMarksTheScenarioRead()
	{
		const int advId = 100010101;
		Boot();
		// The scenario is listed with flag 0, and the test later expects a scenario/read call and
		// IsRead.
		Signin("{\"user\":{\"userId\":7,\"name\":\"Kei\"},\"tutorial\":{\"progress\":99},\"scenarios\":[\"" + advId + ",0\"]}");
		GlobalData.Instance.Adv.Reset();
		GlobalData.Instance.Adv.SetAdvId(advId);
		GlobalData.Instance.Adv.SetNextSceneName("SoccerConfirm");
		// The script file is written under adv/script with the scenario id as its name. $NAME$ in
		// the first line is expected to show as the signed-in name, giving "HiKei".
		Download("adv/script/" + advId + ".txt", "3 7\n1 -1,Mio,Hi$NAME$,1,1,0,1\n30 2,Yes,No\n31 2\n1 -1,Mio,Nothen,1,1,0,1\n32\n2 3\n1 -1,Mio,Bye,1,1,0,1");
		_server.SetAnswer("scenario/read", "{\"scenarios\":[\"" + advId + ",1\"],\"releaseCGIds\":[]}");

		// The controller is created inside a lambda, so no local keeps it and the GC.Collect below
		// can reclaim it.
		new Action(() => new AdvController(null))(); // an earlier scene's controller, dropped
		var scene = Build<AdvScene>();
		// Wire gave the window group its own separate chara controller; this points it at the
		// scene's controller, so both use the same one.
		scene.windowGroupController.charaGroupController = scene.charaGroupController;
		var charaView = Build<AdvCharaView>(view => Child<Image>(view, "_charaImage").material = Resources.Load<Material>("Materials/Chara"));
		// The private prefab field is set by reflection to the built chara view, so the controller
		// instantiates that view.
		typeof(AdvCharaGroupController).GetField("_charaViewArrayPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scene.charaGroupController, charaView.gameObject);
		var message = Child<Text>(scene.windowGroupController, "_windowMessageText");
		// A line counts as shown only when the text matches and the TextPut state flag is off, so
		// a line that is still being typed out does not pass.
		Func<string, bool> shown = text => message.text == text && !AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.TextPut);

		// 背景のバンドルが取れなければリトライを尋ね、取れるようになれば進む
		AlertViewController alert = null;
		// The alert is captured inside the predicate so the retry button can be tapped once it
		// appears; answering the bundle only after that makes the retry succeed.
		Assert.True(FrameStepper.RunUntil(() => (alert = UnityEngine.Object.FindObjectOfType<AlertViewController>()) != null, 600));
		_server.SetAnswer("res/assetbundle/bg/bg_00007.unity3d", "");
		alert.transform.Find("_okButton").GetComponent<Button>().onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => shown("HiKei"), 2000));
		// READING_SCENARIO_ID is set while the scenario is read, and the test expects it removed
		// at the end.
		Assert.Equal(advId, PlayerPrefs.GetInt("READING_SCENARIO_ID"));
		scene.ExeAdvScript();
		var choices = scene.selectGroupController.GetComponentsInChildren<Button>(true);
		// A tap after the first line brings up the choice buttons; index 1 is the second choice.
		Assert.True(FrameStepper.RunUntil(() => choices[1].gameObject.activeSelf, 100));
		// a tap while the choice is shown waits for it, even when the earlier controller is collected meanwhile
		GC.Collect();
		GC.WaitForPendingFinalizers();
		// This tap comes while the choices are still shown; the message must stay "HiKei" after 10
		// steps.
		scene.ExeAdvScript();
		FrameStepper.Step(10);
		Assert.Equal("HiKei", message.text);
		Assert.Equal("No", scene.selectGroupController.GetComponentsInChildren<Text>(true)[1].text);
		// Picking the second choice ("No") leads to the "Nothen" line.
		choices[1].onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => shown("Nothen"), 2000));
		scene.ExeAdvScript();
		Assert.True(FrameStepper.RunUntil(() => shown("Bye"), 2000));
		// EndAdvScript must return true once the last line has been shown, and then the scene
		// changes to the stored next scene.
		Assert.True(scene.EndAdvScript());

		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "SoccerConfirm", 600));
		// The read call must carry the scenario id, and its answer (flag 1) marks the scenario
		// read in ScenarioList.
		Assert.Contains("\"scenarioId\":" + advId, _server.Received("scenario/read").Single().Json);
		Assert.True(GlobalData.Instance.ScenarioList.IsRead(advId));
		Assert.False(PlayerPrefs.HasKey("READING_SCENARIO_ID"));
	}

	[Fact]
	public void SoccerStartPlaysTheUnreadStartScenarioBeforeTheConfirm()
	{
		Boot();
		Story();
		// Initialises a bare SceneBase before the request.
		Scene<SceneBase>();
		// With no scenarios read, the start scenario of story 1 (100010101 in Story's table) plays
		// first, and SoccerConfirm is stored as the scene after it.
		_server.SetAnswer("soccer/start", "{\"status\":1,\"story\":{\"storyId\":1,\"unlockFlag\":1},\"scenarios\":[]}");
		new SoccerStart().RequestSoccerStartAPI();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "Adv", 600));
		Assert.Contains("\"story_id\":1", _server.Received("soccer/start").Single().Json);
		Assert.Equal(100010101, GlobalData.Instance.Adv.AdvId);
		Assert.Equal("SoccerConfirm", GlobalData.Instance.Adv.NextSceneName);

		// The same start with "100010101,1" marks that scenario read, so the flow goes straight to
		// SoccerConfirm.
		_server.SetAnswer("soccer/start", "{\"status\":1,\"story\":{\"storyId\":1,\"unlockFlag\":1},\"scenarios\":[\"100010101,1\"]}");
		new SoccerStart().RequestSoccerStartAPI();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "SoccerConfirm", 600));
	}

	[Fact]
	public void StoryPanelOpensAChapterWithItsKeyReadsAStoryWithoutAMatchAndShowsABannersStory()
	{
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		var room = TitleAndClubroomTests.Clubroom(_server);
		// The variable is needed only while the club room is built, and setting it to null removes
		// it again.
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		// story 1 (chapter 2, no opponent) behind the chapter's key; event 5's first story against team 20
		Ui.Master("m_story", "1\t1\t2\t1\t5\t3\t10\t10\t0\t0\t0\t100020101\t0\t\t\t\t\t");
		Ui.Master("m_story_episode", "1\t2\t1\tKickoff\t0");
		Ui.Master("m_event_story", "1050101\t5\t1\t1\t5\t5\t10\t10\t10\t20\t1\t1\t105010101\t0\t\t\t\t\t");
		Ui.Master("m_event_story_episode", "5\t1\t1\tBeach Cup\t0");
		GlobalData.Instance.UpdateUserTutorial(new Allavo.Infrastructure.WebAPI.Tutorial.TutorialResponse { progress = Allavo.Domain.Tutorial.Definitions.TUTORIAL_PROGRESS_END });
		GlobalData.Instance.UpdateLoginBonusNextTime(Amazing.TimeUtil.GetNowUnixTime() + 3600);
		GlobalData.Instance.StoryUser.UpdateNowStoryId(1);
		// unlockFlag 1 on chapter 2's key makes the panel show the key button, which the asserts
		// below check.
		GlobalData.Instance.StoryChapterKey.UpdateStoryChapterKey(new StoryChapterKeyResponse { partId = 1, chapterId = 2, unlockFlag = 1 });
		Assert.True(FrameStepper.RunUntil(room.IsReady, TitleAndClubroomTests.Frames));
		Func<StorySelectView> panel = () => Ui.Get<StorySelectView>(Ui.Get<StoryView>(room, "_storyView"), "_storySelectView");
		var key = Ui.Get<Button>(panel(), "_keyButton");
		Assert.Equal("Kickoff", Ui.Get<Text>(panel(), "_thisTitleText").text);
		Assert.True(key.gameObject.activeSelf);

		// the key opens the chapter; a story with no opponent reads its scenario
		_server.SetAnswer("story/story_chapter_open", "{\"status\":1,\"storyChapterKeyResponse\":{\"partId\":1,\"chapterId\":2,\"unlockFlag\":0}}");
		key.onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => !key.gameObject.activeSelf, 600));
		Assert.False(Ui.Get<GameObject>(panel(), "_comingSoon").activeSelf);
		Assert.Contains("\"part_id\":1,\"chapter_id\":2", _server.Received("story/story_chapter_open").Single().Json);
		_server.SetAnswer("story/story_scenario", "{\"status\":1,\"getReward\":\"\"}");
		// Story 1 has no opponent in its row, so tapping it calls story/story_scenario and opens
		// the Adv scene with scenario 100020101.
		Ui.Get<Button>(panel(), "_thisButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "Adv", 600));
		Assert.Contains("\"story_id\":1", _server.Received("story/story_scenario").Single().Json);
		Assert.Equal(100020101, GlobalData.Instance.Adv.AdvId);

		// back in the club room, the global menu's event banner opens it on the event's story: a match, read from its scenario on
		long now = Amazing.TimeUtil.GetNowUnixTime();
		// Event 5 is open from a minute ago to a minute from now, so it counts as current.
		GlobalData.Instance.MasterEventList.UpdateEvent(new MasterEventResponse { eventId = 5, startTime = now - 60, endTime = now + 60 });
		// The banner shares that time window; its image path "b" is answered as an empty bundle on
		// the next line.
		GlobalData.Instance.MasterBannerList.UpdateResponses(new[] { new MasterBannerResponse { bannerId = 1, imagePath = "b", bannerType = 3, param = "1,5,1", startTime = now - 60, endTime = now + 60 } });
		_server.SetAnswer("res/assetbundle/b.unity3d", "");
		var menu = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Common/GlobalMenu")).GetComponent<GlobalMenuView>();
		menu.Initialize();
		menu.MenuButton.onClick.Invoke();
		var rows = Ui.Get<GameObject>(menu, "_bannerParentObject").transform;
		// Opening the menu must lay out exactly one banner row.
		Assert.True(FrameStepper.RunUntil(() => rows.childCount == 1, 600));
		rows.GetChild(0).GetComponent<Button>().onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "Clubroom", 600));
		// The Clubroom scene is loaded again, so a new ClubroomScene is created and waited on
		// before its panel is read.
		room = FrameStepper.Create<ClubroomScene>();
		Assert.True(FrameStepper.RunUntil(room.IsReady, TitleAndClubroomTests.Frames));
		Assert.Equal("Beach Cup", Ui.Get<Text>(panel(), "_thisTitleText").text);
		_server.SetAnswer("event_soccer/start", "{\"status\":1,\"story\":{\"storyId\":1050101}}");
		Ui.Get<Button>(panel(), "_thisButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => GlobalData.Instance.Adv.AdvId == 105010101, 600));
		Assert.Contains("\"story_id\":1050101", _server.Received("event_soccer/start").Single().Json);
		// After event_soccer/start, MAIN_STORY_SCENARIO_READ is expected to be 1.
		Assert.Equal(1, PlayerPrefs.GetInt("MAIN_STORY_SCENARIO_READ"));
	}

	/// <summary>
	/// Shared soccer/end answer: the user scored 3 against 1, and beforeResultData carries level 4
	/// for BeforeUserLv. AWonStoryMatchReturnsThroughItsEndScenario edits it with Replace.
	/// </summary>
	private const string SoccerEndAnswer = "{\"soccerResultId\":9,\"strategy\":2,\"shootDiff\":5,\"teamId\":1,\"userScore\":3,\"targetScore\":1,\"isReadScenario\":1,\"updateUser\":{\"userId\":7,\"name\":\"Kei\",\"rank\":5,\"exp\":320},\"getReward\":\"\","
		+ "\"beforeResultData\":\"|4,120|\",\"beforeTeamData\":{\"teamId\":1,\"formationId\":1},\"updateStories\":[{\"storyId\":1,\"unlockFlag\":1,\"clearFlag\":1}],"
		+ "\"soccerManga\":{\"mangaType\":2,\"isFailed\":0,\"kind\":1,\"variation\":2,\"wazaId\":5,\"charaDataList\":[{\"affiliation\":1,\"relation\":1,\"charaId\":1}]}}";

	[Fact]
	public void SoccerEndGivesTheMangaScenesAndTheResult()
	{
		Story();
		_server.SetAnswer("soccer/end", SoccerEndAnswer);
		var end = Amazing.Singleton<GlobalSoccerEnd>.CreateInstance();
		// The singleton is reset before and after the request, so result data does not leak into
		// other tests.
		end.Reset();
		end.RequestSoccerEndAPI(2);
		Assert.True(FrameStepper.RunUntil(() => end.IsEndAPI, 600));

		var request = _server.Received("soccer/end").Single().Json;
		// Team 20 comes from story 1's row written by Story, not from the answer.
		Assert.Contains("\"target_team_id\":20", request);
		Assert.Contains("\"strategy\":2", request);
		// SoccerManga is built from the manga part of the answer, and its scene name and waza id
		// are checked.
		var manga = new SoccerManga(end.SoccerResultData.SoccerMangaResponse);
		Assert.Equal("Shoot_012", manga.MangaSceneName);
		Assert.Equal(5, manga.WazaId);
		Assert.True(end.SoccerResultData.isWin());
		Assert.Equal(4, end.SoccerResultData.BeforeUserLv);
		// The result id and strategy from the answer are stored in PlayerPrefs.
		Assert.Equal(9, PlayerPrefs.GetInt("GAME_SOCCER_RESULT_ID"));
		Assert.Equal(2, PlayerPrefs.GetInt("GAME_SOCCER_STRATEGY"));
		end.Reset();
	}

	[Fact]
	public void MoreSkillUsersThanCutInViewsStillEndTheSkillLoad()
	{
		ResultBoot();
		// Build gives the cut-in array three views, fewer than the four skill users supplied
		// below.
		var cutIns = Build<Allavo.View.SoccerLoad2.SoccerLoad2CutInGroupController>();
		var chara = "{\"charaId\":1,\"skillId\":11}";
		// One skill group with the same chara and skill repeated four times.
		var game = JsonUtility.FromJson<Allavo.Infrastructure.WebAPI.Soccer.SoccerEndGameDataResponse>("{\"skillDataList\":[{\"paramType\":1,\"charaDataList\":[" + string.Join(",", Enumerable.Repeat(chara, 4)) + "]}]}");
		cutIns.InitSkill(true, new Allavo.View.SoccerLoad2.SoccerLoad2GameDataManager(game));
		// Loading must still finish (_isLoadEndSkillData) and every view must report IsSetupEnd.
		Assert.True(FrameStepper.RunUntil(() => Ui.Get<bool>(cutIns, "_isLoadEndSkillData"), 600));
		Assert.All(Ui.Get<Allavo.View.SoccerLoad2.SoccerLoad2CutInView[]>(cutIns, "_skillCutInView"), view => Assert.True(view.IsSetupEnd));
	}

	// Boots and signs in with the game server's sample user (charas 1, 4 and 18, team 1 led by 1) at story 1, with the masters and art the result screens read.
	private void ResultBoot()
	{
		// The leader's voice: served at boot, or kept from an earlier boot of this process.
		const string voices = "number\tcue_sheet_name\tupdate_date\n1040001\tVoice_00001\t2017-04-01";
		_server.SetAnswer("res/master/m_cuedata_voice.tsv", voices);
		// The voice table is both served by the stub and written to disk, so it is present
		// whichever way boot reads it.
		Download("master/m_cuedata_voice.tsv", voices);
		MasterDataManager.Instance.Cleanup();
		Boot();
		// The sample server data sits in a GameServer folder next to the test assembly.
		var samples = Path.Combine(Path.GetDirectoryName(typeof(StubServer).Assembly.Location), "GameServer");
		foreach (var file in Directory.GetFiles(Path.Combine(samples, "res/master"))) Download("master/" + Path.GetFileName(file), File.ReadAllText(file));
		// Story runs after the sample masters are copied, so its m_story, m_formation and related
		// rows overwrite the samples'.
		Story();
		Download("master/m_soccer_result_comment.tsv", "header\n1\t1\t0\t1\tNice shots\n2\t1\t0\t1\t-\n3\t1\t0\t1\t-\n4\t1\t0\t1\t-");
		Download("master/m_adv_face_pos.tsv", "header\n180000\t0\t0");
		// Writes rank rows 1 to 6 with exp 0, 0, 0, 100, 300 and 600; row 5 reads
		// "5\t300\t10\t10".
		Download("master/m_user_rank.tsv", "header" + string.Concat(new[] { 0, 0, 0, 100, 300, 600 }.Select((exp, i) => "\n" + (i + 1) + "\t" + exp + "\t10\t10")));
		Download("master/m_skill.tsv", "header\n11\t1\t1\t1\tDash\tShoot +#VALUE#\t1\t1\t5\t10\t0\t1\t0\t0\t0\n13\t1\t2\t1\tCheer\tAll +#VALUE#\t6\t1\t3\t6\t0\t1\t0\t0\t0");
		// Empty files stand in for the two art bundles the result screens load.
		foreach (var bundle in new[] { "chara/00018/00_00", "chara_costume_00001_04_01" }) Download("assetbundle/" + bundle + ".unity3d", "");
		MasterDataManager.Instance.Cleanup();
		// Inserts the story and skill entries just before the "tutorial" key of the sample signin
		// JSON, so that key must be present in the file.
		Signin(File.ReadAllText(Path.Combine(samples, "data/user/signin.json")).Replace("\"tutorial\"", "\"storys\":[{\"storyId\":1,\"unlockFlag\":1}],\"skills\":[\"11,0\",\"13,0\"],\"tutorial\""));
		// EventMap is set as the return scene, so it is later the Adv's next scene and the
		// mini-game result's final scene.
		GlobalData.Instance.StoryUser.SetReturnSceneName("EventMap");
	}

	// A result scene as its scene holds it; the stand-in fills two levels, so the views below them and the arrays are made here.
	private static T ResultScene<T>() where T : SceneBase
	{
		var scene = FrameStepper.Create<T>();
		var user = Ui.Get<Component>(scene, "_userResultView");
		// The placeholder made for _resultScene is deactivated, and the field is pointed at the
		// real scene.
		Ui.Get<Component>(user, "_resultScene").gameObject.SetActive(false);
		Ui.Set(user, "_resultScene", scene);
		Arrays(user);
		Arrays(Ui.Get<Component>(Ui.Get<Component>(scene, "_characterResultView"), "_practicesStatusAllavoResultView"));
		var strategy = FrameStepper.Create<StrategyParamPopUpView>();
		foreach (var view in strategy.GetComponentsInChildren<StrategyParamView>(true))
		{
			// Each StrategyParamView gets an AreaNumSelect child holding ButtonValueDown and
			// ButtonValueUp buttons.
			var area = new GameObject("AreaNumSelect").transform;
			area.SetParent(view.transform, false);
			new GameObject("ButtonValueDown", typeof(Button)).transform.SetParent(area, false);
			new GameObject("ButtonValueUp", typeof(Button)).transform.SetParent(area, false);
		}
		Ui.Set(user, "_strategyParamPopUpView", strategy);
		return scene;
	}

	// A view's serialized arrays: seven objects each, made as the scene holds them.
	private static void Arrays(Component view)
	{
		foreach (var f in view.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			var type = f.FieldType.GetElementType();
			// GetElementType is null for non-array fields, so those are skipped, as are arrays of
			// types that are not Components.
			if (type != typeof(GameObject) && (type == null || !typeof(Component).IsAssignableFrom(type))) continue;
			var items = Array.CreateInstance(type, 7);
			for (int i = 0; i < items.Length; i++)
			{
				// FrameStepper.Create is called by reflection for each element type. GameObject
				// arrays get a created Transform's gameObject instead.
				var item = (Component)typeof(FrameStepper).GetMethod("Create").MakeGenericMethod(type == typeof(GameObject) ? typeof(Transform) : type).Invoke(null, null);
				item.transform.SetParent(view.transform, false);
				items.SetValue(type == typeof(GameObject) ? item.gameObject : (object)item, i);
			}
			f.SetValue(view, items);
		}
	}

	// The user's taps through a result: to the characters, past the kizuna panel, to the end button and the rewards' close.
	private static void TapThroughResult(SceneBase scene, Action next, Action nextScene)
	{
		// next is called every step until the animator's User_Chara flag turns on, within 1200
		// steps.
		Assert.True(FrameStepper.RunUntil(() => { next(); return Ui.Get<Animator>(scene, "_soccerResultAnim").GetBool("User_Chara"); }, 1200));
		var chara = Ui.Get<Component>(scene, "_characterResultView");
		// Keeps tapping the characters' next button until the end button becomes interactable.
		Assert.True(FrameStepper.RunUntil(() => { Ui.Get<Button>(chara, "_buttonAllavoResultNext").onClick.Invoke(); return Ui.Get<Button>(chara, "_soccerEndButton").interactable; }, 1200));
		nextScene();
		// After nextScene, the rewards popup is closed, which lets the flow move on.
		Ui.Get<Button>(Ui.Get<ResultGetObjectPopUpWindowView>(chara, "_resultGetPopUpView"), "_closeButton").onClick.Invoke();
	}

	[Fact]
	public void AWonStoryMatchReturnsThroughItsEndScenario()
	{
		ResultBoot();
		// Adds a leader to the team data and one kizuna map entry (chara 1 to 4) to the shared
		// answer.
		_server.SetAnswer("soccer/end", SoccerEndAnswer.Replace("\"formationId\":1", "\"formationId\":1,\"leaderCharaId\":1").Replace("\"getReward", "\"allavoMapCharas\":[{\"charaId\":1,\"targetCharaId\":4}],\"getReward"));
		var scene = ResultScene<SoccerResultScene>();
		var comment = Ui.Get<SoccerResultCommentView>(scene, "_commentResultView");
		// The comment's bust-up controller gets a created AdvCharaView.
		Ui.Set(Ui.Get<AdvCharaBustUpController>(comment, "_commentAdvCharaBustUpController"), "_advCharaView", FrameStepper.Create<AdvCharaView>());
		var chara = Ui.Get<SoccerResultCharacterView>(scene, "_characterResultView");
		Ui.Set(chara, "_allavoMapAutoOpenPopUpWindowPrefab", Ui.Prefab<AllavoMapAutoOpenPopUpWindow>());
		var anim = Ui.Get<Animator>(scene, "_soccerResultAnim");

		Assert.True(FrameStepper.RunUntil(() => anim.GetBool("In_Comment"), 1200));
		Assert.Equal("Nice shots", Ui.Get<Text>(comment, "_fkdsText").text);
		// OnChangeUserResult is called each step, for up to 10 steps, until Comment_User is set.
		Assert.True(FrameStepper.RunUntil(() => { scene.OnChangeUserResult(); return anim.GetBool("Comment_User"); }, 10));
		// The rank text uses rank 5 from the answer's updateUser.
		Assert.True(FrameStepper.RunUntil(() => Ui.Get<Text>(Ui.Get<SoccerResultUserView>(scene, "_userResultView"), "_userLvText").text == "監督ランク 5", 1200));
		TapThroughResult(scene, scene.OnChangeCharacterResult, scene.OnNextScene);

		// The end scenario plays next, so the kizuna map's button is hidden.
		var map = scene.GetComponentInChildren<AllavoMapAutoOpenPopUpWindow>(true);
		Assert.True(map.IsShow);
		Assert.False(Ui.Get<Button>(map, "_allavoMapButton").gameObject.activeSelf);
		Ui.Get<Button>(map, "_closeButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "Adv", 600));
		// Closing the map plays story 1's end scenario, whose next scene is EventMap from
		// ResultBoot. The story's return scene becomes Clubroom.
		Assert.Equal(100010102, GlobalData.Instance.Adv.AdvId);
		Assert.Equal("EventMap", GlobalData.Instance.Adv.NextSceneName);
		Assert.Equal("Clubroom", GlobalData.Instance.StoryUser.ReturnSceneName);
	}

	// More skills than the scene's three cut-ins: the first three play.
	[Fact]
	public void MiniGameSkillCutInsPlayWhenMoreSkillsCameThanCutIns()
	{
		ResultBoot();
		var cutIns = Build<SoccerGameSkillCutInGroupController>();
		// Four skill entries with the same chara and skill, one more than the three cut-in views
		// Build makes.
		var skills = Enumerable.Range(0, 4).Select(i => new Allavo.Infrastructure.WebAPI.SoccerGame.SoccerGameSkillCharaDataResponse { charaId = 1, skillId = 11 }).ToList();
		// Ui.Run must report that the skill load coroutine succeeded.
		Assert.True(Ui.Run(cutIns.LoadSkillData(skills)));
		// StartCutInSkill must return 0.3, compared to three decimal places.
		Assert.Equal(0.3f, cutIns.StartCutInSkill(), 3);
		// Each of the three views must set _isPlayed within 60 steps.
		Assert.All(Ui.Get<SoccerGameSkillCutInView[]>(cutIns, "_skillCutInView"), view => Assert.True(FrameStepper.RunUntil(() => Ui.Get<bool>(view, "_isPlayed"), 60)));
	}

	[Fact]
	public void MiniGameScoresGoThroughSaveAndEndToTheResult()
	{
		ResultBoot();
		_server.SetAnswer("soccer_game/end", "{\"gameResult\":1,\"beforeUserData\":\"4,120\",\"invokeSkillListString\":\"1,0;4,11|18,13\","
			+ "\"updateUser\":{\"userId\":7,\"name\":\"Kei\",\"rank\":5,\"exp\":320},\"beforeTeamData\":{\"teamId\":1,\"formationId\":1,\"leaderCharaId\":1}}");
		var scene = Scene<SoccerGameScene>();
		var data = new SoccerGameData();
		data.SetPlayGameType(SoccerGameType.DRIBBLE_PHASE);
		// Dribble adds 30 and saves result 1, pass saves 0 without a score, and defense adds 20
		// and saves 1. Shoot is never saved.
		data.AddScore(30);
		data.SaveGameResult(SoccerGameType.DRIBBLE_PHASE, 1);
		data.SetPlayGameType(SoccerGameType.PASS_PHASE);
		data.SaveGameResult(SoccerGameType.PASS_PHASE, 0);
		data.SetPlayGameType(SoccerGameType.DEFENSE_PHASE);
		data.AddScore(20);
		data.SaveGameResult(SoccerGameType.DEFENSE_PHASE, 1);
		data.SetPlayGameType(SoccerGameType.RESULT);
		// Saving with the RESULT type sends soccer_game/save and then soccer_game/end before the
		// scene change.
		scene.SaveGameData(data);

		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "SoccerGameResult", 600));
		var save = _server.Received("soccer_game/save").Single().Json;
		Assert.Contains("\"dribbleResult\":1", save);
		Assert.Contains("\"passResult\":0", save);
		// The unsaved shoot phase goes out as -1.
		Assert.Contains("\"shootResult\":-1", save);
		Assert.Contains("\"defenceResult\":1", save);
		var end = _server.Received("soccer_game/end").Single().Json;
		// The dribble's 30 is sent as offenseScore and the defense's 20 as defenseScore.
		Assert.Contains("\"offenseScore\":30", end);
		Assert.Contains("\"defenseScore\":20", end);
		Assert.Equal(1, Amazing.Singleton<GlobalSoccerGameEnd>.Instance.SoccerResultData.GameResult);

		// The result: the skills used (chara 4's on the field, chara 18's on the bench), then back to where the game was started.
		var result = ResultScene<SoccerGameResultScene>();
		var anim = Ui.Get<Animator>(result, "_soccerResultAnim");
		Assert.True(FrameStepper.RunUntil(() => anim.GetBool("Comment_User"), 1200));
		var user = Ui.Get<SoccerGameResultUserView>(result, "_userResultView");
		var skills = Ui.Get<Button[]>(user, "_skillButton");
		// Only the second skill button shows a field skill, and the bench skill button is shown
		// too.
		Assert.True(skills[1].gameObject.activeSelf && !skills[0].gameObject.activeSelf && Ui.Get<Button>(user, "_benchSkillButton").gameObject.activeSelf);
		// Skill 11's description "Shoot +#VALUE#" from m_skill shows with the value filled in as
		// 5.
		Assert.Equal("Shoot +5", Ui.Get<Text>(user, "_skillDescriptionText").text);
		Assert.True(FrameStepper.RunUntil(() => Ui.Get<Text>(user, "_userLvText").text == "監督ランク 5", 1200));
		TapThroughResult(result, result.OnChangeCharacterResult, result.OnNextScene);
		// The result ends in EventMap, the return scene ResultBoot set.
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "EventMap", 600));
	}
}
