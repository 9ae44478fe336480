using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Allavo;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.LoginBonus;
using Allavo.Infrastructure.WebAPI.Banner;
using Allavo.Infrastructure.WebAPI.Clubroom;
using Allavo.Infrastructure.WebAPI.LoginBonus;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.View.Common;
using Allavo.View.Gadget;
using Allavo.View.Title;
using Amazing;
using Amazing.Unity;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Screens 1 (title, title menu, tutorial, profile and settings, club room, global menu, login bonus): each job through the classes its screen calls.
public class Screens1Tests : IDisposable
{
	private readonly StubServer _server = new StubServer();

	public Screens1Tests()
	{
		FrameStepper.Reset();
		PlayerPrefs.DeleteAll();
		ApplicationConfig.SetDomain(_server.Url + "app/", _server.Url + "html/", _server.Url + "res/", "1", "");
		Master("m_tutorial_progress.tsv", "0\t11\tAdv\t100000100", "11\t22\tPractice\t0", "22\t24\tTeamEdit\t0", "99\t99\tClubroom\t0");
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>("{\"user\":{\"userId\":7,\"viewId\":100001007,\"name\":\"Aoi\",\"rank\":3,\"cp\":10,\"maxCP\":10},"
			+ "\"userConfig\":{\"bgmVolume\":1.0,\"seVolume\":1.0,\"voiceVolume\":1.0,\"isNotification\":1,\"textSpeed\":1},\"tutorial\":{\"progress\":99},\"sstar\":{\"freeSStar\":120}}"));
	}

	public void Dispose() { _server.Dispose(); FrameStepper.Reset(); }

	private static void Master(string file, params string[] rows)
	{
		var path = Path.Combine(Application.persistentDataPath, MasterDataManager.MasterDataPath + file);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, "header\n" + string.Join("\n", rows));
		MasterDataManager.Instance.Cleanup();
	}

	// 起動時と同じくサウンドを用意する (キューの表はサーバーの見本)
	private static void StartAudio()
	{
		foreach (string cue in new[] { "bgm", "se", "voice" })
		{
			string file = Path.Combine(Path.GetDirectoryName(typeof(StubServer).Assembly.Location), "GameServer/res/master/m_cuedata_" + cue + ".tsv");
			Master(Path.GetFileName(file), File.ReadAllLines(file).Skip(1).ToArray());
		}
		SingletonMonoBehaviour<CriAudioAssetManager>.CreateInstance().CreateAudioManager(Application.persistentDataPath + "/" + ApplicationConfig.DownloadFilePath);
	}

	private bool Requested(string path) { return FrameStepper.RunUntil(() => _server.Received(path).Length > 0, 600); }

	[Fact]
	public void J02_NewUserAgreesToThePolicyThenRegisters()
	{
		var policy = FrameStepper.Create<TitleUserPolicyView>();
		Ui.Set(policy, "_webViewPrefab", Ui.Prefab<WebView>());
		policy.Initialize();
		policy.OpenWebViewWindow();
		Assert.True(Requested("html/info/userpolicy"));
		Assert.False(policy.IsClickUserPolicyButton());
		policy.OnClickUserPolicyAgreeButton();
		Assert.True(policy.IsClickUserPolicyButton() && policy.IsAgreeUserPolicy());
		Assert.False(policy.GetComponentInChildren<WebView>(true).gameObject.activeSelf);

		_server.SetAnswer("user/register", "{\"user\":{\"userId\":1001,\"viewId\":100001001},\"userAuth\":{\"key\":\"\",\"iv\":\"\"},\"tutorial\":{\"progress\":0}}");
		var boot = new GameObject("BootLoader").AddComponent<BootLoader>();
		boot.enabled = false;	// no start-up: only the title's register step
		Assert.True(Ui.Run(boot.UserRegister()));
		Assert.Single(_server.Received("user/register"));
		Assert.Equal(1001, PlayerPrefs.GetInt("UserId"));
		Assert.Equal(0, GlobalData.Instance.UserTutorial.Progress);

		// 次の起動はサインイン: チュートリアルを終えていれば試合などの再開を選べる
		_server.SetAnswer("user/signin", "{\"user\":{\"userId\":1001,\"viewId\":100001001},\"userAuth\":{\"key\":\"\",\"iv\":\"\"},\"tutorial\":{\"progress\":99}}");
		Assert.True(Ui.Run(boot.UserRegister()));
		Assert.Single(_server.Received("user/signin"));
		Assert.Equal(99, GlobalData.Instance.UserTutorial.Progress);
	}

	[Fact]
	public void J03_CacheClearDropsTheDownloadsAndGetsTheDomainAgain()
	{
		Assert.Equal("Practice", MasterDataManager.Instance.MasterTutorialProgress.Find(11).scene_name);
		StartAudio();
		var boot = new GameObject("BootLoader").AddComponent<BootLoader>();
		boot.enabled = false;
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		try
		{
			// タイトルメニューのキャッシュクリアの順
			var api = new UserCacheClearLogAPI();
			api.Request(new UserCacheClearLogAPIRequest(), r => { });
			Assert.True(FrameStepper.RunUntil(() => api.IsCompleted, 600));
			boot.Cleanup();
			LocalFileManager.Instance.deleteDirectory("LocalData");
			MasterDataManager.Instance.Cleanup();
			Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "LocalData")));
			Assert.True(Ui.Run(boot.DomainGetAPICoroutine(true)));
		}
		finally
		{
			Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		}
		Assert.Single(_server.Received("user/cache_clear_log"));
		Assert.Single(_server.Received("domain/get"));
		Assert.Equal(_server.Url + "html/", ApplicationConfig.GetApplicationServerHtmlURL());
		Master("m_tutorial_progress.tsv", "11\t22\tRoom\t0");
		Assert.Equal("Room", MasterDataManager.Instance.MasterTutorialProgress.Find(11).scene_name);

		// サポートメールには端末の情報が付く
		PlayerPrefs.SetInt("ViewId", 100001002);
		Mailer.OpenTroubleReport();
		string mail = Uri.UnescapeDataString(Application.openedURLs.Last());
		Assert.StartsWith("mailto:", mail);
		Assert.Contains("subject=不具合報告", mail);
		Assert.Contains("ID:100001002", mail);
	}

	[Fact]
	public void J04_MigrationCreateShowsTheIssuedCode()
	{
		_server.SetAnswer("migration/create", "{\"migration\":{\"code\":\"AB12CD34\",\"pass\":\"0612\",\"validTime\":" + (TimeUtil.GetNowUnixTime() + 86400) + "}}");
		var view = FrameStepper.Create<MigrationCreateView>();
		view.Show();
		Assert.False(Ui.Get<GameObject>(view, "_codeArea").activeSelf);

		Ui.Get<InputField>(view, "_passInputField").text = "0612";
		view.OnClickCreateButton();
		Assert.True(FrameStepper.RunUntil(() => Ui.Get<GameObject>(view, "_codeArea").activeSelf, 600));
		Assert.Contains("\"pass\":\"0612\"", _server.Received("migration/create").Single().Json);
		Assert.Equal("AB12CD34", Ui.Get<Text>(view, "_codeText").text);
		Assert.True(GlobalData.Instance.UserMigration.IsCodeCreated());
	}

	[Fact]
	public void J05_TutorialUpdateMovesTheProgressAndItsScene()
	{
		GlobalData.Instance.UpdateUserTutorial(new TutorialResponse { progress = 11 });
		_server.SetAnswer("tutorial/update", "{\"tutorial\":{\"progress\":22}}");
		var api = new TutorialUpdateAPI();
		api.Request(new TutorialUpdateAPIRequest { progress = 11 }, r => GlobalData.Instance.UpdateUserTutorial(r.tutorial));
		Assert.True(FrameStepper.RunUntil(() => api.IsCompleted, 600));
		Assert.Equal(22, GlobalData.Instance.UserTutorial.Progress);

		// 画面は進行度の場面へ進む
		Assert.Equal("TeamEdit", MasterDataManager.Instance.MasterTutorialProgress.Find(GlobalData.Instance.UserTutorial.Progress).scene_name);
	}

	[Fact]
	public void J06_UserNameAndConfigAreSaved()
	{
		_server.SetAnswer("user/change_name", "{\"ret\":0,\"userSaveResponse\":{\"saveId\":1}}");
		var nameView = FrameStepper.Create<UserNameChangeView>();
		nameView.Show(false);
		Assert.False(Ui.Get<Button>(nameView, "_closeButton").gameObject.activeSelf);
		Ui.Get<InputField>(nameView, "_nameInputField").text = " Kaito ";
		nameView.OnClickDecideButton();
		Assert.True(FrameStepper.RunUntil(() => !nameView.IsShow, 600));
		Assert.Equal("Kaito", GlobalData.Instance.User.Name);
		Assert.True(GlobalData.Instance.UserSaveList.isSave((int)SaveId.FIRST_CLUBROOM));

		_server.SetAnswer("user/config", "{\"bgmVolume\":0.5,\"seVolume\":1.0,\"voiceVolume\":1.0,\"isNotification\":0,\"textSpeed\":2,\"isAdvSkip\":1,\"isAdvAuto\":0}");
		StartAudio();
		var setting = FrameStepper.Create<SettingView>();
		var speeds = Enumerable.Range(0, 3).Select(i => new GameObject("Speed" + i).AddComponent<Toggle>()).ToArray();
		Ui.Set(setting, "_textSpeedToggles", speeds);
		setting.ShowWindowView();
		Assert.True(speeds[1].isOn && Ui.Get<Toggle>(setting, "_notificationToggle").isOn);
		Ui.Get<Slider>(setting, "_bgmVolumeSlider").value = 0.5f;
		speeds[1].isOn = false;
		speeds[2].isOn = true;
		setting.OnClickSaveButton();
		Assert.True(FrameStepper.RunUntil(() => !setting.gameObject.activeSelf, 600));
		Assert.Contains("\"textSpeed\":2", _server.Received("user/config").Single().Json);
		Assert.Equal(0.5f, GlobalData.Instance.UserConfig.bgmVolume);
		Assert.Equal(2, GlobalData.Instance.UserConfig.textSpeed);
	}

	[Fact]
	public void J07_ClubroomLoadShowsNewerNewsAndSerialCodeRewards()
	{
		GlobalData.Instance.UpdateLastNewsID(4);
		_server.SetAnswer("clubroom/load", "{\"codeResult\":0,\"codeMessage\":\"OK\",\"codeRewardObjects\":[{\"objectType\":1,\"objectNum\":50},{\"objectType\":5,\"objectNum\":300}],"
			+ "\"masterNewses\":[{\"newsId\":4},{\"newsId\":9},{\"newsId\":7}]}");
		ClubroomLoadAPIResponse answer = null;
		var api = new ClubroomLoadAPI();
		api.Request(new ClubroomLoadAPIRequest(), r => answer = r);
		Assert.True(FrameStepper.RunUntil(() => api.IsCompleted, 600));

		// 新しい順に並べて先頭が保持しているIDと違えばお知らせを出す
		answer.masterNewses.Sort(n => n.newsId, true);
		Assert.NotEqual(GlobalData.Instance.LastNewsId, answer.masterNewses[0].newsId);
		GlobalData.Instance.UpdateLastNewsID(answer.masterNewses[0].newsId);
		var news = FrameStepper.Create<NewsView>();
		Ui.Set(news, "_url", "news/news_top");
		Ui.Set(news, "_webViewPrefab", Ui.Prefab<WebView>());
		FrameStepper.Step();
		news.OpenWebViewWindow();
		Assert.True(news.IsActive() && Requested("html/news/news_top"));
		Assert.Equal(9, GlobalData.Instance.LastNewsId);

		// シリアルコードの報酬はポストへ
		var popup = FrameStepper.Create<ResultGetObjectPopUpWindowView>();
		Ui.Set(popup, "_prefab", Ui.Prefab<ResultGetObjectView>().GetComponent<ResultGetObjectView>());
		popup.Init();
		popup.Adds(answer.codeRewardObjects);
		popup.SetPostData(popup, answer.codeMessage);
		popup.UpdatePopUp(true);
		FrameStepper.Step(10);
		Assert.Equal(50, popup.GetNum(1));
		Assert.Equal("OK", Ui.Get<Text>(popup, "_windowText").text);
		Assert.Equal(2, Ui.Get<GameObject>(popup, "_contents").GetComponentsInChildren<ResultGetObjectView>().Length);
		Ui.Get<Button>(popup, "_closeButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => !popup.gameObject.activeSelf, 60));
	}

	[Fact]
	public void J08_GlobalMenuBannerRowsAndTheirAction()
	{
		long now = TimeUtil.GetNowUnixTime();
		GlobalData.Instance.MasterBannerList.UpdateResponses(new[] {
			new MasterBannerResponse { bannerId = 1, bannerType = 1, param = "Gacha,7", sort = 2, startTime = now - 60, endTime = now + 60 },
			new MasterBannerResponse { bannerId = 2, bannerType = 2, param = "https://example.com/ev?x=1", sort = 1, startTime = now - 60, endTime = now + 60 },
			new MasterBannerResponse { bannerId = 3, bannerType = 4, param = "event/top", sort = 3, startTime = now - 120, endTime = now - 60 } });

		// 期間内のものが並び順に出る
		var rows = GlobalData.Instance.MasterBannerList.GetSortedMasterBanners(now);
		Assert.Equal(new[] { 2, 1 }, rows.Select(b => b.BannerId));
		// 外部URLのバナーはユーザーの表示IDを付けて開く
		Assert.Equal(2, rows[0].BannerType);
		Application.OpenURL(StringUtility.AddQuery(rows[0].Param, "vid", GlobalData.Instance.User.ViewId.ToString()));
		Assert.Equal("https://example.com/ev?x=1&vid=100001007", Application.openedURLs.Last());
	}

	[Fact]
	public void J09_LoginBonusAnswerUpdatesNextTimeAndTheDays()
	{
		_server.SetAnswer("loginbonus/execute", "{\"status\":1,\"loginBonusNextTime\":1781600000,\"tutorial\":{\"progress\":0},"
			+ "\"updateLoginBonusResponses\":[{\"loginBonusId\":3,\"loginDay\":9,\"charaId\":4,\"isMember\":1}],"
			+ "\"masterLoginBonusResponses\":[{\"loginBonusId\":3,\"name\":\"Weekly\"}],"
			+ "\"masterLoginBonusContentResponses\":[" + string.Join(",", Enumerable.Range(1, 7).Select(d =>
				"{\"loginBonusId\":3,\"loginDay\":" + d + ",\"objectType\":5,\"objectNum\":" + d * 100 + "}")) + "]}");
		LoginBonusExecuteAPIResponse answer = null;
		var api = new LoginBonusExecuteAPI();
		api.Request(new LoginBonusExecuteAPIRequest(), r => { answer = r; GlobalData.Instance.UpdateLoginBonusNextTime(r.loginBonusNextTime); });
		Assert.True(FrameStepper.RunUntil(() => api.IsCompleted, 600));
		Assert.Equal(1781600000, GlobalData.Instance.LoginBonusNextTime);

		// 9日目は7日周期の2日目: 1日目は受取済み、2日目を今回受け取る
		var bonus = new LoginBonus(answer.updateLoginBonusResponses[0]);
		var master = new MasterLoginBonus(answer.masterLoginBonusResponses[0], answer.masterLoginBonusContentResponses);
		int day = (bonus.loginDay - 1) % master.getMaxLoginDay() + 1;
		var contents = master.getMasterLoginBonusContents().Select(c => new LoginBonusContent(c.loginDay, c.loginDay < day, c.loginDay == day, c)).ToList();
		Assert.Equal(2, day);
		Assert.True(contents[0].GotFlag && contents[1].NowGetFlag && !contents[2].GotFlag);
		Assert.Equal(200, contents[1].RewardObject.objectNum);
	}
}

// Test helpers: prefabs, serialized fields, coroutines.
static class Ui
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	class Host : MonoBehaviour { }

	// A prefab: the object as a scene holds it, kept under an inactive holder.
	public static GameObject Prefab<T>() where T : Component
	{
		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		var view = FrameStepper.Create<T>();
		view.transform.SetParent(holder.transform, false);
		return view.gameObject;
	}

	static FieldInfo Field(object view, string name)
	{
		for (var t = view.GetType(); t != null; t = t.BaseType)
			if (t.GetField(name, Fields) is FieldInfo f) return f;
		throw new ArgumentException(name);
	}

	public static void Set(object view, string field, object value) { Field(view, field).SetValue(view, value); }

	public static T Get<T>(object view, string field) { return (T)Field(view, field).GetValue(view); }

	// Runs a coroutine on a host object until it ends.
	public static bool Run(System.Collections.IEnumerator routine)
	{
		bool done = false;
		new GameObject("Host").AddComponent<Host>().StartCoroutine(Then(routine, () => done = true));
		return FrameStepper.RunUntil(() => done, 600);
	}

	static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action end)
	{
		yield return routine;
		end();
	}
}
