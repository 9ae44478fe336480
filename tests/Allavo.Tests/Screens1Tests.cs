using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Allavo;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.LoginBonus;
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

	private bool Requested(string path) { return FrameStepper.RunUntil(() => _server.Received(path).Length > 0, 600); }

	[Fact]
	public void J02_NewUserAgreesToThePolicyThenRegisters()
	{
		var policy = Ui.Build<TitleUserPolicyView>();
		Ui.Set(policy, "_webViewPrefab", Ui.Prefab<WebView>());
		policy.Initialize();
		policy.OpenWebViewWindow();
		Assert.True(Requested("html/info/userpolicy"));
		Assert.False(policy.IsClickUserPolicyButton());
		policy.OnClickUserPolicyAgreeButton();
		Assert.True(policy.IsClickUserPolicyButton() && policy.IsAgreeUserPolicy());
		Assert.False(policy.GetComponentInChildren<WebView>(true).gameObject.activeSelf);

		_server.SetAnswer("user/register", "{\"user\":{\"userId\":1001,\"viewId\":100001001},\"userAuth\":{\"key\":\"k\",\"iv\":\"i\"},\"tutorial\":{\"progress\":0}}");
		var boot = new GameObject("BootLoader").AddComponent<BootLoader>();
		boot.enabled = false;	// no start-up: only the title's register step
		Assert.True(Ui.Run(boot.UserRegister()));
		Assert.Single(_server.Received("user/register"));
		Assert.Equal(1001, PlayerPrefs.GetInt("UserId"));
		Assert.Equal(0, GlobalData.Instance.UserTutorial.Progress);
	}

	[Fact]
	public void J03_TitleMenuNewsPageAndSupportMail()
	{
		var webView = Ui.Build<WebView>();
		webView.Initialize();
		bool closed = false;
		webView.SetCloseButtonCallback(() => closed = true);
		webView.SetJumpUrl("news/news_top");
		webView.OpenWebView();
		Assert.True(webView.gameObject.activeSelf && Requested("html/news/news_top"));
		Ui.Get<Button>(webView, "_closeButton").onClick.Invoke();
		Assert.True(closed && !webView.gameObject.activeSelf);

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
		var view = Ui.Build<MigrationCreateView>();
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
		var nameView = Ui.Build<UserNameChangeView>();
		nameView.Show(false);
		Assert.False(Ui.Get<Button>(nameView, "_closeButton").gameObject.activeSelf);
		Ui.Get<InputField>(nameView, "_nameInputField").text = " Kaito ";
		nameView.OnClickDecideButton();
		Assert.True(FrameStepper.RunUntil(() => !nameView.IsShow, 600));
		Assert.Equal("Kaito", GlobalData.Instance.User.Name);
		Assert.True(GlobalData.Instance.UserSaveList.isSave((int)SaveId.FIRST_CLUBROOM));

		_server.SetAnswer("user/config", "{\"bgmVolume\":0.5,\"seVolume\":1.0,\"voiceVolume\":1.0,\"isNotification\":0,\"textSpeed\":2,\"isAdvSkip\":1,\"isAdvAuto\":0}");
		// 起動時と同じくサウンドを用意する (キューの表はサーバーの見本)
		foreach (string cue in new[] { "bgm", "se", "voice" })
		{
			string file = Path.Combine(Path.GetDirectoryName(typeof(StubServer).Assembly.Location), "GameServer/res/master/m_cuedata_" + cue + ".tsv");
			Master(Path.GetFileName(file), File.ReadAllLines(file).Skip(1).ToArray());
		}
		SingletonMonoBehaviour<CriAudioAssetManager>.CreateInstance().CreateAudioManager(Application.persistentDataPath + "/" + ApplicationConfig.DownloadFilePath);
		var setting = Ui.Build<SettingView>();
		var speeds = new[] { Ui.Build<Toggle>(setting.transform), Ui.Build<Toggle>(setting.transform), Ui.Build<Toggle>(setting.transform) };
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
	public void J07_SerialCodeRewardsGoToThePostPopup()
	{
		var popup = Ui.Build<ResultGetObjectPopUpWindowView>();
		Ui.Set(popup, "_prefab", Ui.Prefab<ResultGetObjectView>().GetComponent<ResultGetObjectView>());
		popup.Init();
		popup.ClearnUp();
		popup.Adds(new[] { new Allavo.Infrastructure.WebAPI.Core.RewardObjectResponse { objectType = 1, objectNum = 50 },
			new Allavo.Infrastructure.WebAPI.Core.RewardObjectResponse { objectType = 5, objectNum = 300 } });
		popup.SetPostData(popup, "シリアルコードの報酬を受け取りました");
		popup.UpdatePopUp(true);
		FrameStepper.Step(10);

		Assert.True(popup.IsAddedObject);
		Assert.Equal(50, popup.GetNum(1));
		Assert.Equal("シリアルコードの報酬を受け取りました", Ui.Get<Text>(popup, "_windowText").text);
		var rows = Ui.Get<GameObject>(popup, "_contents").GetComponentsInChildren<ResultGetObjectView>();
		Assert.Equal(2, rows.Length);
		Assert.False(Ui.Get<GameObject>(rows[1], "_changeObject").activeSelf);
		Ui.Get<Button>(popup, "_closeButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => !popup.gameObject.activeSelf, 60));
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

// A view as its prefab holds it: each empty [SerializeField] part becomes a child object with that component (game views' parts too).
static class Ui
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	class Host : MonoBehaviour { }

	public static T Build<T>(Transform parent = null, bool active = true) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.SetParent(parent, false);
		var view = go.AddComponent<T>();
		Fill(view, 0);
		go.SetActive(active);
		return view;
	}

	// A prefab: active itself, kept under an inactive holder so that it never wakes
	public static GameObject Prefab<T>() where T : Component
	{
		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		return Build<T>(holder.transform).gameObject;
	}

	static void Fill(Component view, int depth)
	{
		for (var t = view.GetType(); t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
			foreach (var f in t.GetFields(Fields))
			{
				var type = f.FieldType;
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.Name.EndsWith("Prefab") || (f.GetValue(view) as UnityEngine.Object)
					|| type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)) continue;
				var part = new GameObject(f.Name);
				part.transform.SetParent(view.transform, false);
				if (type == typeof(GameObject)) f.SetValue(view, part);
				else if (typeof(Transform).IsAssignableFrom(type)) f.SetValue(view, part.transform);
				else
				{
					var c = part.AddComponent(type);
					if (depth < 2 && type.Assembly != typeof(GameObject).Assembly) Fill(c, depth + 1);
					f.SetValue(view, c);
				}
			}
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
