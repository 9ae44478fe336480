/*
 * Drives the title, title menu, tutorial, profile and settings, club room, global menu and login
 * bonus screens through their own components against a StubServer, advancing Unity frames by hand
 * with FrameStepper. The constructor points ApplicationConfig and the ALLAVO_DOMAIN_URL variable
 * at this test's server, writes a tutorial progress table and signs a sample user into GlobalData.
 * Dispose undoes the variable, the clock freeze and the server. Boot, Title, Clubroom and Menu
 * build screens in the order the game builds them. Ui reaches private serialized fields by
 * reflection, writes master tables and runs coroutines to their end; its waits return false once
 * their frame budget runs out, so each is wrapped in Assert.True.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Allavo;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Banner;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Scene;
using Allavo.View.Common;
using Allavo.View.EventMap;
using Allavo.View.Gadget;
using Allavo.View.Title;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Ui;

// The title, title menu, tutorial, profile and settings, club room, global menu and login bonus: each through the classes its screen calls.
public class TitleAndClubroomTests : IDisposable
{
	// Frames for a wait that downloads: the files are written by threads, which a busy machine may start late.
	internal const int Frames = 30000;
	// 20:00 on the game clock (as the debug menu freezes it): BgAssetManager picks the night backgrounds (xxx03)
	internal static readonly long Night = TimeUtil.ToUnixTime("2026-06-15 20:00:00");
	/// <summary>
	/// xUnit builds one instance per test, so each test gets its own server and Received counts
	/// only that test's requests.
	/// </summary>
	private readonly StubServer _server = new StubServer();

	public TitleAndClubroomTests()
	{
		// Reset comes before anything is created for this test; Dispose calls it again at the end.
		FrameStepper.Reset();
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		// Requests are matched later by path under these three bases, such as
		// "html/info/userpolicy" and "res/assetbundle/...".
		ApplicationConfig.SetDomain(_server.Url + "app/", _server.Url + "html/", _server.Url + "res/", "1", "");
		// Find looks rows up by the first column: row 11 names Practice, which the cache clear
		// test checks after the download, and row 22 names TeamEdit, where the login bonus test
		// expects to land.
		Master("m_tutorial_progress.tsv", "0\t11\tAdv\t100000100", "11\t22\tPractice\t0", "22\t24\tTeamEdit\t0", "99\t99\tClubroom\t0");
		// Tutorial progress 99 matches the Clubroom row, and viewId 100001007 is the value the
		// banner test expects as vid; event 5's unlock story keeps the "EventMap,5" banner locked.
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>("{\"user\":{\"userId\":7,\"viewId\":100001007,\"name\":\"Aoi\",\"rank\":3,\"cp\":10,\"maxCP\":10},"
			+ "\"userConfig\":{\"bgmVolume\":1.0,\"seVolume\":1.0,\"voiceVolume\":1.0,\"isNotification\":1,\"textSpeed\":1},\"tutorial\":{\"progress\":99},\"sstar\":{\"freeSStar\":120},"
			+ "\"masterEvents\":[{\"eventId\":5,\"unlockConditionStoryId\":10203}]}"));
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		// Puts the freeze back to 0 after tests that froze the clock at Night.
		TimeUtil.SetTimeFreeze(0);
		_server.Dispose();
		FrameStepper.Reset();
	}


	// 起動時と同じくサウンドを用意する (キューの表はサーバーの見本)
	private static void StartAudio()
	{
		foreach (string cue in new[] { "bgm", "se", "voice" })
		{
			// The cue tables ship beside the StubServer assembly; their first line is skipped
			// because Master writes its own header line.
			string file = Path.Combine(Path.GetDirectoryName(typeof(StubServer).Assembly.Location), "GameServer/res/master/m_cuedata_" + cue + ".tsv");
			Master(Path.GetFileName(file), File.ReadAllLines(file).Skip(1).ToArray());
		}
		// The audio manager is rooted at the same download folder that the other downloads use.
		SingletonMonoBehaviour<CriAudioAssetManager>.CreateInstance().CreateAudioManager(Application.persistentDataPath + "/" + ApplicationConfig.DownloadFilePath);
	}

	// The "BootLoader" object as scene Title holds it, run until it is ready (masters that other tests wrote are downloaded again).
	private static BootLoader Boot()
	{
		// Without this delete, Boot would read tables that Master wrote in this or earlier tests
		// instead of downloading them.
		LocalFileManager.Instance.deleteDirectory(MasterDataManager.MasterDataPath);
		var boot = new GameObject("BootLoader", typeof(BootLoader), typeof(AllocMem)).GetComponent<BootLoader>();
		// Fails the test if the loader is not ready within Frames.
		Assert.True(FrameStepper.RunUntil(boot.IsReady, Frames));
		return boot;
	}

	// The club room's object as the title leaves for it: everything downloaded, the server's sample user signed in
	// with the first name change saved, and the tables and art that the sample data lacks.
	internal static ClubroomScene Clubroom(StubServer server)
	{
		var boot = Boot();
		// Masters are downloaded before the two tables below are written, so those header-only
		// tables stay in place.
		Assert.True(Ui.Run(boot.DownloadCoroutine()));
		foreach (string table in new[] { "m_clubroom_chara_serif", "m_story" }) Master(table + ".tsv");
		// UserId 7 matches the constructor's signed-in user before UserRegister runs.
		PlayerPrefs.SetInt("UserId", 7);
		Assert.True(Ui.Run(boot.UserRegister()));
		GlobalData.Instance.UserSaveList.UpdateUserSave(new UserSaveResponse { saveId = (int)SaveId.FIRST_CLUBROOM });
		// At Night the room asks for the night background and character bundles, which get empty
		// answers on the next line.
		TimeUtil.SetTimeFreeze(Night);
		foreach (string bundle in new[] { "background_00403", "chara/00001/04_01" }) server.SetAnswer("res/assetbundle/" + bundle + ".unity3d", "");
		return FrameStepper.Create<ClubroomScene>();
	}

	/// <summary>
	/// True once the server has seen at least one request to path within Frames.
	/// </summary>
	private bool Requested(string path) { return FrameStepper.RunUntil(() => _server.Received(path).Length > 0, Frames); }

	// The title's object as scene Title holds it (the policy page's prefab given), run until START shows.
	private static TitleScene Title()
	{
		var title = FrameStepper.Create<TitleScene>();
		// The prefab is set between Create and the first Step, so the policy view has it before
		// the scene's first frame runs.
		Ui.Set(Ui.Get<TitleUserPolicyView>(title, "_titleUserPolicyView"), "_webViewPrefab", Ui.Prefab<WebView>());
		FrameStepper.Step();
		// Waits at most 600 frames for START to become visible.
		Assert.True(FrameStepper.RunUntil(() => Ui.Get<GameObject>(title, "_startButtonObject").activeSelf, 600));
		return title;
	}

	private static TitleScene StartTitle()
	{
		var title = Title();
		title.OnClickStartButton();
		return title;
	}

	// The global menu as every main scene loads it.
	private static GlobalMenuView Menu()
	{
		var menu = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Common/GlobalMenu")).GetComponent<GlobalMenuView>();
		menu.Initialize();
		Loading.Instance.Startup();	// 起動時と同じ
		return menu;
	}

	[Fact]
	public void TitleRegistersANewUserOrReturnsToTheSavedMatch()
	{
		// Boot is not downloaded here; the title goes on from the loader's ready state.
		Boot();
		// 新規ユーザーは規約に同意し、オープニングムービーを最後まで見てから登録する
		var title = StartTitle();
		// タイトルの BGM は awb の無いシートからメモリ再生、START の SE 1 はキューの表の SE_System から鳴る
		Assert.True(AudioManager.Instance.IsPlayingBGM(1) && AudioManager.Instance.IsPlayingSE(1));
		// Once the SE_System sheet is destroyed, SE 1 stops, which shows that it was played from
		// that sheet.
		CriAudioAssetManager.Instance.DestoryAudio("SE_System");
		Assert.False(AudioManager.Instance.IsPlayingSE(1));
		Assert.True(Requested("html/info/userpolicy"));
		Ui.Get<TitleUserPolicyView>(title, "_titleUserPolicyView").OnClickUserPolicyAgreeButton();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "Adv", Frames));
		// Exactly one register call is made for the agreement and the movie.
		Assert.Single(_server.Received("user/register"));
		Assert.True(PlayerPrefs.HasKey("UserId"));

		// 次の起動: チュートリアルを終えていて試合の結果IDが残っていれば、試合に戻るか尋ねる
		PlayerPrefs.SetInt("GAME_SOCCER_RESULT_ID", 12);
		// Result ID 12 and strategy 2 are expected back in StoryUser and in the SoccerLoad scene
		// argument.
		PlayerPrefs.SetInt("GAME_SOCCER_STRATEGY", 2);
		var popup = Ui.Get<PopUpWindow>(StartTitle(), "_popUpWindow");
		Assert.True(FrameStepper.RunUntil(() => popup.gameObject.activeSelf, Frames));
		// The saved user signs in once rather than registering again.
		Assert.Single(_server.Received("user/signin"));
		Ui.Get<Button>(popup, "_trueButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "SoccerLoad2", 600));
		Assert.Equal(12, GlobalData.Instance.StoryUser.NowSoccerResultId);
		Assert.Equal(2, AllavoSceneManager.Instance.GetSceneArg<int>(SceneArg.SoccerLoad_Strategy));
	}

	[Fact]
	public void CacheClearDropsTheDownloadsAndGetsTheDomainAgain()
	{
		GlobalData.Instance.DestroyInstance();	// サインイン前
		var boot = Boot();
		var title = Title();
		title.OnClickTitleMenuButton();
		var menu = Ui.Get<TitleMenuView>(title, "_titleMenuPanel");
		// The mail body is expected to carry this ViewId as "ID:100001002".
		PlayerPrefs.SetInt("ViewId", 100001002);

		// 不具合報告のメールには端末の情報が付く
		menu.OnClickBugSupportMailButton();
		Ui.Get<Button>(Ui.Get<PopUpWindow>(menu, "_confirmSupportPopUpWindow"), "_trueButton").onClick.Invoke();
		// The mailto URL is unescaped so the Japanese subject can be matched as text.
		string mail = Uri.UnescapeDataString(Application.openedURLs.Last());
		Assert.StartsWith("mailto:", mail);
		Assert.Contains("subject=不具合報告", mail);
		Assert.Contains("ID:100001002", mail);

		// キャッシュクリア: LocalData を消し、マスターを捨て、ドメインを取り直してタイトルへ
		string old = Path.Combine(Application.persistentDataPath, "LocalData", "old.txt");
		File.WriteAllText(old, "");
		// Row 11 is overwritten with Room so that Practice returning after the download proves the
		// masters were dropped.
		Master("m_tutorial_progress.tsv", "11\t22\tRoom\t0");
		Assert.Equal("Room", MasterDataManager.Instance.MasterTutorialProgress.Find(11).scene_name);
		// The domain request count is read first, because the cache clear must add exactly one.
		int domainGets = _server.Received("domain/get").Length;
		menu.OnClickCacheClearButton();
		Ui.Get<Button>(Ui.Get<PopUpWindow>(menu, "_cacheClearConfiromWindow"), "_trueButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "Title", Frames));
		Assert.True(menu.IsCacheClear);
		Assert.False(File.Exists(old));
		Assert.Single(_server.Received("user/cache_clear_log"));
		Assert.Equal(domainGets + 1, _server.Received("domain/get").Length);
		// 読み直したタイトルの新しい BootLoader は捨てられ、最初のものが残る
		new GameObject("BootLoader", typeof(BootLoader), typeof(AllocMem));
		FrameStepper.Step(2);
		Assert.Same(boot, UnityEngine.Object.FindObjectsOfType<BootLoader>().Single());
		Assert.True(boot.IsReady() && BootLoader.Instance == boot);
		// Download for the next title.
		Assert.True(Ui.Run(boot.DownloadCoroutine()));	// 次のタイトルのダウンロード
		// Practice comes from the server's table and replaces the Room row written above.
		Assert.Equal("Practice", MasterDataManager.Instance.MasterTutorialProgress.Find(11).scene_name);
	}

	[Fact]
	public void MigrationCreateShowsTheCodeAndExecuteReplacesTheSavedIds()
	{
		// The code stays valid for 86400 seconds, one day past the current time.
		_server.SetAnswer("migration/create", "{\"migration\":{\"code\":\"AB12CD34\",\"pass\":\"0612\",\"validTime\":" + (TimeUtil.GetNowUnixTime() + 86400) + "}}");
		var menu = Menu();
		menu.OnClickMigrationButton();
		var view = menu.GetComponentInChildren<MigrationCreateView>();
		// The code area stays hidden until create has answered.
		Assert.False(Ui.Get<GameObject>(view, "_codeArea").activeSelf);

		Ui.Get<InputField>(view, "_passInputField").text = "0612";
		view.OnClickCreateButton();
		Assert.True(FrameStepper.RunUntil(() => Ui.Get<GameObject>(view, "_codeArea").activeSelf, 600));
		Assert.Contains("\"pass\":\"0612\"", _server.Received("migration/create").Single().Json);
		Assert.Equal("AB12CD34", Ui.Get<Text>(view, "_codeText").text);
		Assert.True(GlobalData.Instance.UserMigration.IsCodeCreated());

		// 引き継ぐ側の端末: 保存したIDが移行元のものになる
		PlayerPrefs.SetInt("UserId", 7);
		PlayerPrefs.SetInt("GAME_SOCCER_RESULT_ID", 5);
		// The answer carries the source user's IDs and key, which must replace the device's saved
		// UserId 7 and CryptKey.
		_server.SetAnswer("migration/execute", "{\"userId\":1001,\"viewId\":100001001,\"key\":\"k\",\"iv\":\"v\"}");
		bool done = false;
		var execute = FrameStepper.Create<MigrationExecuteView>();
		execute.Initialize(() => done = true);
		execute.Show();
		Ui.Get<InputField>(execute, "_codeInputField").text = "AB12CD34";
		Ui.Get<InputField>(execute, "_passInputField").text = "0612";
		execute.OnClickExecuteButton();
		Assert.True(FrameStepper.RunUntil(() => done, 600));
		Assert.Contains("\"code\":\"AB12CD34\"", _server.Received("migration/execute").Single().Json);
		Assert.Equal(1001, PlayerPrefs.GetInt("UserId"));
		Assert.Equal(100001001, PlayerPrefs.GetInt("ViewId"));
		Assert.Equal("k", PlayerPrefs.GetString("CryptKey"));
		// The leftover match result ID 5 belongs to the old user and is expected to be removed.
		Assert.False(PlayerPrefs.HasKey("GAME_SOCCER_RESULT_ID"));
		// Migration state is cleared once the execute step is finished.
		Assert.Null(GlobalData.Instance.UserMigration);
		Assert.True(Ui.Get<Button>(execute, "_closeButton").gameObject.activeSelf);
	}

	[Fact]
	public void TutorialUpdateMovesTheProgressAndItsScene()
	{
		// チャレンジ誘導の段階でクラブルームのチャレンジを押すと進行度を進め、その段階の場面へ
		var room = Clubroom(_server);
		Assert.True(FrameStepper.RunUntil(room.IsReady, Frames));
		// Row 81 leads to 82, and Find(82) names Practice, so the answer's progress 82 sends the
		// room to Practice.
		Master("m_tutorial_progress.tsv", "81\t82\tChallenge\t0", "82\t99\tPractice\t0");
		GlobalData.Instance.UpdateUserTutorial(new TutorialResponse { progress = 81 });
		_server.SetAnswer("tutorial/update", "{\"tutorial\":{\"progress\":82}}");
		room.OnClickChallengeButton();
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "Practice", 600));
		// The request carries the current progress 81; the stored value then becomes the answer's
		// 82.
		Assert.Contains("\"progress\":81", _server.Received("tutorial/update").Single().Json);
		Assert.Equal(82, GlobalData.Instance.UserTutorial.Progress);
	}

	[Fact]
	public void UserNameAndConfigAreSaved()
	{
		// クラブルームのユーザー名変更 (閉じるボタンなし)
		var room = Clubroom(_server);
		// The name change prefab is given by reflection, as the scene would have it serialized.
		Ui.Set(room, "_userNameChangeViewPrefab", Ui.Prefab<UserNameChangeView>());
		_server.SetAnswer("user/change_name", "{\"ret\":0,\"userSaveResponse\":{\"saveId\":1}}");
		var nameView = room.ShowUserNameChangeView();
		Assert.False(Ui.Get<Button>(nameView, "_closeButton").gameObject.activeSelf);
		// The padded name is expected to be stored and sent trimmed.
		Ui.Get<InputField>(nameView, "_nameInputField").text = " Kaito ";
		nameView.OnClickDecideButton();
		Assert.True(FrameStepper.RunUntil(() => !nameView.IsShow, 600));
		Assert.Equal("Kaito", GlobalData.Instance.User.Name);
		Assert.Contains("\"name\":\"Kaito\"", _server.Received("user/change_name").Single().Json);

		// メニューの設定
		_server.SetAnswer("user/config", "{\"bgmVolume\":0.5,\"seVolume\":1.0,\"voiceVolume\":1.0,\"isNotification\":0,\"textSpeed\":2,\"isAdvSkip\":1,\"isAdvAuto\":0}");
		var menu = Menu();
		menu.OnClickConfigButton();
		var setting = menu.GetComponentInChildren<SettingView>();
		// The toggles are indexed by text speed: speed 1 shows on index 1, and moving to index 2
		// saves textSpeed 2.
		var speeds = Ui.Get<Toggle[]>(setting, "_textSpeedToggles");
		Assert.True(speeds[1].isOn && Ui.Get<Toggle>(setting, "_notificationToggle").isOn);
		Ui.Get<Slider>(setting, "_bgmVolumeSlider").value = 0.5f;
		speeds[1].isOn = false;
		speeds[2].isOn = true;
		// Recorded Android calls are cleared, so only the save's calls are checked below.
		AndroidJavaObject.calls.Clear();
		setting.OnClickSaveButton();
		Assert.True(FrameStepper.RunUntil(() => !setting.gameObject.activeSelf, 600));
		Assert.Contains("\"textSpeed\":2", _server.Received("user/config").Single().Json);
		Assert.Equal(0.5f, GlobalData.Instance.UserConfig.bgmVolume);
		Assert.Equal(2, GlobalData.Instance.UserConfig.textSpeed);
		// Notification off is passed to the native call as 0.
		Assert.Contains(AndroidJavaObject.calls, c => c.method == "SetTapjoyNotificationEnable" && (int)c.args[0] == 0);

		// 次の起動 (端末に保存した値だけが残る): 保存した音量と通知設定で始まる
		float bgm = PlayerPrefs.GetFloat("BGM_VOLUME", -1f);
		// Both prefs are read before Reset and written back after it, so only what the device
		// stored carries over into the new boot.
		int notification = PlayerPrefs.GetInt("IS_NOTIFICATION", -1);
		FrameStepper.Reset();
		CriAtomExCategory.SetVolume("BGM", 1f);	// 新しいプロセスの音量は既定の 1
		PlayerPrefs.SetFloat("BGM_VOLUME", bgm);
		PlayerPrefs.SetInt("IS_NOTIFICATION", notification);
		Boot();
		// Boot applies the saved 0.5 BGM volume over the default of 1.
		Assert.Equal(0.5f, CriAtomExCategory.GetVolume("BGM"));
		// Boot does not apply the notification setting natively again.
		Assert.DoesNotContain(AndroidJavaObject.calls, c => c.method == "SetTapjoyNotificationEnable");
	}

	[Fact]
	public void ClubroomLoadShowsNewerNewsThenTheSerialCodeRewards()
	{
		// Held news ID 4; the answer's newest is 9, which differs, so news shows and 9 is kept.
		GlobalData.Instance.UpdateLastNewsID(4);
		_server.SetAnswer("clubroom/load", "{\"codeResult\":0,\"codeMessage\":\"OK\",\"codeRewardObjects\":[{\"objectType\":1,\"objectNum\":50},{\"objectType\":5,\"objectNum\":300}],"
			+ "\"masterNewses\":[{\"newsId\":4},{\"newsId\":9},{\"newsId\":7}]}");
		var room = Clubroom(_server);
		var news = Ui.Get<NewsView>(room, "_newsView");
		// The news page URL and web view prefab are set by reflection before the view opens.
		Ui.Set(news, "_url", "news/news_top");
		Ui.Set(news, "_webViewPrefab", Ui.Prefab<WebView>());

		// 新しい順の先頭が保持しているIDと違えばお知らせを出し、閉じるとシリアルコードの報酬を出す
		Assert.True(Requested("html/news/news_top"));
		Assert.Equal(9, GlobalData.Instance.LastNewsId);
		// Closing the news web view is what lets the serial code reward popup appear.
		news.GetComponentInChildren<WebView>(true).Close(true);
		var popup = Ui.Get<ResultGetObjectPopUpWindowView>(room, "_resultGetObjectPopUpWindow");
		Assert.True(FrameStepper.RunUntil(() => popup.gameObject.activeSelf, 60));
		Assert.Equal(50, popup.GetNum(RewardObjectResponse.OBJECT_TYPE_SSTAR));
		Assert.Equal("OK", Ui.Get<Text>(popup, "_windowText").text);
		// One reward row for each of the two codeRewardObjects.
		Assert.Equal(2, Ui.Get<GameObject>(popup, "_contents").GetComponentsInChildren<ResultGetObjectView>().Length);
		Ui.Get<Button>(popup, "_closeButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(room.IsReady, 60));
		// BGM 2 plays once the room is ready again.
		Assert.True(Singleton<AudioManager>.Instance.IsPlayingBGM(2));
	}

	[Fact]
	public void GlobalMenuBannerRowsAndTheirAction()
	{
		long now = TimeUtil.GetNowUnixTime();
		// Banner 3 ended 60 seconds ago, so three rows remain, ordered by sort: banner 2 (sort 1),
		// banner 1 (sort 2), banner 4 (sort 4).
		GlobalData.Instance.MasterBannerList.UpdateResponses(new[] {
			new MasterBannerResponse { bannerId = 1, imagePath = "b", bannerType = 1, param = "Gacha,7", sort = 2, startTime = now - 60, endTime = now + 60 },
			new MasterBannerResponse { bannerId = 2, imagePath = "b", bannerType = 2, param = "https://example.com/ev?x=1", sort = 1, startTime = now - 60, endTime = now + 60 },
			new MasterBannerResponse { bannerId = 3, imagePath = "b", bannerType = 4, param = "event/top", sort = 3, startTime = now - 120, endTime = now - 60 },
			new MasterBannerResponse { bannerId = 4, imagePath = "b", bannerType = 1, param = "EventMap,5", sort = 4, startTime = now - 60, endTime = now + 60 } });
		// All banners share image "b", so one empty bundle answer covers them.
		_server.SetAnswer("res/assetbundle/b.unity3d", "");

		// メニューを開くと期間内のバナーが並び順に出て、外部URLの行はユーザーの表示IDを付けて開く
		var menu = Menu();
		menu.MenuButton.onClick.Invoke();
		var rows = Ui.Get<GameObject>(menu, "_bannerParentObject").transform;
		Assert.True(FrameStepper.RunUntil(() => rows.childCount == 3, 600));
		Assert.True(menu.IsOpenGlobalMenu());
		rows.GetChild(0).GetComponent<Button>().onClick.Invoke();
		// Banner 2's URL already has a query string, so the view ID is appended with "&vid=".
		Assert.Equal("https://example.com/ev?x=1&vid=100001007", Application.openedURLs.Last());

		// まだ参加できないイベントのバナーはタップを送ってから解放条件を出す
		rows.GetChild(2).GetComponent<Button>().onClick.Invoke();
		EventUnlockConditionPopUpWindowView popup = null;
		Assert.True(FrameStepper.RunUntil(() => (popup = menu.GetComponentInChildren<EventUnlockConditionPopUpWindowView>()) != null, 600));
		Assert.Single(_server.Received("event_banner/tap"));
		Assert.Contains("『メインストーリー第1部第2章第3話』", Ui.Get<Text>(popup, "_windowText").text);
		// A locked event does not change the scene.
		Assert.NotEqual("EventMap", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LoginBonusAnswerUpdatesNextTimeAndTheNextScene()
	{
		// 答えにチュートリアルがあればその段階の場面へ進む
		Assert.True(Ui.Run(Boot().DownloadCoroutine()));
		Loading.Instance.Startup();
		TimeUtil.SetTimeFreeze(Night);
		// With the clock frozen at Night, the login bonus scene asks for this background bundle.
		_server.SetAnswer("res/assetbundle/background_00803.unity3d", "");
		_server.SetAnswer("loginbonus/execute", "{\"status\":1,\"loginBonusNextTime\":1781600000,\"tutorial\":{\"progress\":22}}");
		FrameStepper.Create<LoginBonusScene>();
		// Progress 22 in the answer leads to row 22's scene, TeamEdit.
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "TeamEdit", Frames));
		Assert.Equal(1781600000, GlobalData.Instance.LoginBonusNextTime);
		Assert.Equal(22, GlobalData.Instance.UserTutorial.Progress);
	}
}

// Test helpers: prefabs, serialized fields, coroutines.
static class Ui
{
	/// <summary>
	/// DeclaredOnly makes each type in the chain report only its own fields, so Field can find
	/// private fields declared on base classes by walking up itself.
	/// </summary>
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>
	/// Exists only to give coroutines a MonoBehaviour to run on.
	/// </summary>
	class Host : MonoBehaviour { }

	// A prefab: the object as a scene holds it, kept under an inactive holder.
	public static GameObject Prefab<T>() where T : Component
	{
		var holder = new GameObject("Prefabs");
		// The holder is made inactive first, so the view parented under it is inactive in the
		// hierarchy and stays a template.
		holder.SetActive(false);
		var view = FrameStepper.Create<T>();
		view.transform.SetParent(holder.transform, false);
		return view.gameObject;
	}

	static FieldInfo Field(object view, string name)
	{
		// Walks from the runtime type up to object and returns the first field with this name; it
		// throws ArgumentException naming the field if none is found.
		for (var t = view.GetType(); t != null; t = t.BaseType)
			if (t.GetField(name, Fields) is FieldInfo f) return f;
		throw new ArgumentException(name);
	}

	// A master table as downloaded: a header line, then the rows.
	public static void Master(string file, params string[] rows)
	{
		// ".tsv" is added only when the name lacks it, so both "m_story" and "m_story.tsv" resolve
		// to the same file.
		var path = Path.Combine(Application.persistentDataPath, MasterDataManager.MasterDataPath + (file.EndsWith(".tsv") ? file : file + ".tsv"));
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		// With no rows the file holds only the header, which gives an empty table.
		File.WriteAllText(path, "header\n" + string.Join("\n", rows));
		// Cleanup runs after every write, as tests read the new rows right away.
		MasterDataManager.Instance.Cleanup();
	}

	public static void Set(object view, string field, object value) { Field(view, field).SetValue(view, value); }

	public static T Get<T>(object view, string field) { return (T)Field(view, field).GetValue(view); }

	// Runs a coroutine on a host object until it ends.
	public static bool Run(System.Collections.IEnumerator routine)
	{
		bool done = false;
		// Then sets done only after the routine has finished, because Unity runs a yielded
		// IEnumerator to its end before resuming.
		new GameObject("Host").AddComponent<Host>().StartCoroutine(Then(routine, () => done = true));
		// False if the routine has not ended within Frames.
		return FrameStepper.RunUntil(() => done, TitleAndClubroomTests.Frames);
	}

	static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action end)
	{
		yield return routine;
		end();
	}
}
