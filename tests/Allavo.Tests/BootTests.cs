/*
 * Checks the boot sequence and the first steps after it. Each test builds a fresh BootLoader
 * object and steps frames with FrameStepper until it is ready. Its coroutines, DownloadCoroutine
 * and UserRegister, are then driven through Run, which waits on a flag set only after the routine
 * ends. The constructor points ALLAVO_DOMAIN_URL at _server and clears the stored masters, and
 * Dispose undoes the variable. GlobalData, MasterDataManager and AllavoSceneManager are static
 * singletons, so each assertion sees what the earlier steps of the same test left there.
 */
using System;
using System.Collections;
using System.Linq;
using Allavo;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Tutorial;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.Scene;
using Allavo.View.Common;
using Amazing;
using Amazing.Unity;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test gets its own server and its own
	/// record of received requests.
	/// </summary>
	readonly StubServer _server = new StubServer();

	public BootTests()
	{
		// Drops the frames and objects left by an earlier test before this one creates its own.
		FrameStepper.Reset();
		// Masters that other tests wrote are dropped: the boot downloads them again.
		Singleton<LocalFileManager>.Instance.deleteDirectory(MasterDataManager.MasterDataPath);
		// The boot builds its URLs from this variable: the first test expects _server.Url followed
		// by "app/" and "res/".
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
	}

	public void Dispose()
	{
		// Cleared so that test classes running later do not inherit this server's address.
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		_server.Dispose();
	}

	// The "BootLoader" object as scene Title holds it, run until it is ready.
	static BootLoader Boot()
	{
		var bootLoader = new GameObject("BootLoader", typeof(BootLoader), typeof(AllocMem)).GetComponent<BootLoader>();
		// RunUntil gives up after 3000 steps; a false result fails the test here rather than
		// hanging it.
		Assert.True(FrameStepper.RunUntil(bootLoader.IsReady, 3000));
		return bootLoader;
	}

	// As the title does: after the download the masters are read again.
	static void Download(BootLoader bootLoader)
	{
		Run(bootLoader, bootLoader.DownloadCoroutine());
		MasterDataManager.Instance.Cleanup();
	}

	static void Run(MonoBehaviour host, IEnumerator routine)
	{
		bool done = false;
		// Then runs end only after the nested routine has finished, because Unity treats a yielded
		// IEnumerator as a coroutine to complete first.
		host.StartCoroutine(Then(routine, () => done = true));
		Assert.True(FrameStepper.RunUntil(() => done, 3000));
	}

	static IEnumerator Then(IEnumerator routine, Action end)
	{
		yield return routine;
		end();
	}

	// Loads a scene from a Title scene and answers the scene that came.
	static string LoadFromTitle(string sceneName)
	{
		SceneManager.LoadScene("Title");
		// LoadScene needs a current SceneBase to leave, so an empty one named TitleScene stands in
		// for the title's.
		AllavoSceneManager.Instance.SetActiveScene(new GameObject("TitleScene").AddComponent<SceneBase>());
		AllavoSceneManager.Instance.LoadScene(sceneName);
		// The redirect logic picks the scene, so the caller compares the name that finally became
		// active.
		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name != "Title", 300));
		return SceneManager.GetActiveScene().name;
	}

	[Fact]
	public void BootSetsTheUrlsDownloadsWhatIsNotStoredAndGetsReady()
	{
		var bootLoader = Boot();
		Assert.Equal(_server.Url + "app/", ApplicationConfig.GetApplicationServerURL());
		Assert.Equal(_server.Url + "res/", ApplicationConfig.GetResourceServerURL());
		Assert.Contains(AndroidJavaObject.calls, c => c.method == "SetTapjoyNotificationEnable");
		Assert.Contains("SetAppDataVersion " + ApplicationConfig.GetApplicationVersion(), TapjoyUnity.Tapjoy.Calls);

		// The first download's file list names only b, so b is fetched and stored with hash h2.
		_server.SetAnswer("res/a", "A");
		_server.SetAnswer("res/b", "B");
		_server.SetAnswer("res/filelist.csv", "b,h2");
		Run(bootLoader, bootLoader.DownloadCoroutine());
		// The second list adds a and repeats b with the same hash h2, so only a counts as new: the
		// maximum is 1 and a is requested once.
		_server.SetAnswer("res/filelist.csv", "a,h1\nb,h2");
		Run(bootLoader, bootLoader.DownloadCoroutine());

		Assert.Equal(1, PreDownloadManager.Instance.GetMax());
		Assert.Single(_server.Received("res/a"));
		Assert.Equal("A", Singleton<LocalFileManager>.Instance.readFileString(ApplicationConfig.DownloadFilePath + "a"));
	}

	[Fact]
	public void UserRegisterWithASigninAnswerFillsGlobalData()
	{
		var bootLoader = Boot();
		Download(bootLoader);
		Run(bootLoader, bootLoader.UserRegister());
		int userId = PlayerPrefs.GetInt(PlayerPrefsKey.UserId);
		// A second register finds the stored user id and must not sign in again, which the Single
		// on user/signin checks.
		Run(bootLoader, bootLoader.UserRegister());

		Assert.Single(_server.Received("user/signin"));
		var data = GlobalData.Instance;
		Assert.Equal(userId, data.User.UserId);
		// The rank, the charas, team 1 and the progress of 99 all come from the server's signin
		// answer.
		Assert.Equal(3, data.User.Rank);
		Assert.Equal(new[] { "Aoi", "Hina", "Rin" }, data.CharaList.GetCharas().Select(c => c.Name));
		var team = data.TeamList.GetTeamByTeamId(1);
		Assert.Equal(new[] { 1, 4, 18 }, team.MemberCharaIdList.Take(3));
		Assert.Equal(2, team.Formation.ForwardNum);
		Assert.Equal(99, data.UserTutorial.Progress);
	}

	[Fact]
	public void LoadSceneRedirectsToTheTutorialOrTheLoginBonus()
	{
		var bootLoader = Boot();
		Download(bootLoader);
		Run(bootLoader, bootLoader.UserRegister());
		var data = GlobalData.Instance;

		// A new user starts the tutorial with its ADV.
		Assert.Equal("Adv", LoadFromTitle("Clubroom"));
		// A new user is sent to the ADV scene, and Clubroom is stored as the scene to open after
		// it.
		Assert.Equal(100000100, data.Adv.AdvId);
		Assert.Equal("Clubroom", data.Adv.NextSceneName);
		// With progress 22 the same request goes to TeamEdit instead.
		data.UpdateUserTutorial(new TutorialResponse { progress = 22 });
		Assert.Equal("TeamEdit", LoadFromTitle("Clubroom"));

		data.UpdateUserTutorial(new TutorialResponse { progress = Definitions.TUTORIAL_PROGRESS_END });
		// After the tutorial, a login bonus due in an hour leaves Clubroom alone; one due a minute
		// ago redirects to LoginBonus.
		data.UpdateLoginBonusNextTime(TimeUtil.GetNowUnixTime() + 3600);
		Assert.Equal("Clubroom", LoadFromTitle("Clubroom"));
		data.UpdateLoginBonusNextTime(TimeUtil.GetNowUnixTime() - 60);
		Assert.Equal("LoginBonus", LoadFromTitle("Clubroom"));
		// Practice is not redirected even though the login bonus is due.
		Assert.Equal("Practice", LoadFromTitle("Practice"));
	}

	[Fact]
	public void LoadingHiddenDuringTheSceneChangeFadeOutGoesAway()
	{
		Boot();
		var loading = SingletonMonoBehaviour<Loading>.Instance;
		loading.Show(0.5f);	// as LoadScene shows it
		// One frame passes between Show and Hide so that the fade has started when Hide is called.
		FrameStepper.Step();
		loading.Hide();
		Assert.True(FrameStepper.RunUntil(() => !loading.IsLoading, 300));
	}
}
