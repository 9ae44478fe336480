/*
 * Exercises platform hooks against a stub server and a recording AndroidJavaObject. The hooks are
 * crash reports sent on the first logged exception, reading a launch URL's scheme data, sending
 * its code with the club room load, and push notification setup following the user's setting. Each
 * test starts from a reset frame stepper, an empty Java call log and application domains pointing
 * at the stub server. Dispose unfreezes time, stops the server and resets the stepper again.
 */
using System;
using System.Linq;
using System.Reflection;
using Allavo;
using Allavo.Core;
using Allavo.Domain.Core;
using Amazing;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlatformTests : IDisposable
{
	/// <summary>
	/// Each test gets its own stub server, and its URL is the base of the domains set in the
	/// constructor.
	/// </summary>
	private readonly StubServer _server = new StubServer();

	public PlatformTests()
	{
		FrameStepper.Reset();
		AndroidJavaObject.calls.Clear();
		// The app, html and resource domains all point at the stub server, so requests such as
		// crash_report/regist land there.
		ApplicationConfig.SetDomain(_server.Url + "app/", _server.Url + "html/", _server.Url + "res/", "1", "");
	}

	public void Dispose() { TimeUtil.SetTimeFreeze(0); _server.Dispose(); FrameStepper.Reset(); }

	[Fact]
	public void CrashReportSendsTheFirstLoggedExceptionOnce()
	{
		// 送信済みの印は実行中ずっと残る: このテストの前の送信を消す
		typeof(CrashReport).GetField("_isSend", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// The loaded scene's name is what the report must carry as scene_name.
		SceneManager.LoadScene("Clubroom");
		CrashReport.Init();

		// A plain error log is not an exception, so it must not trigger a report; only one report
		// arrives in all.
		Debug.LogError("not an exception");
		// The message holds a backslash and CR LF, so the sent exception string shows the
		// escaping: the backslash is doubled and the line break becomes ##.
		Action fail = () => throw new InvalidOperationException("C:\\data\r\nnext");
		try { fail(); } catch (Exception e) { Debug.LogException(e); }
		// Up to 600 frames are stepped until exactly one report has arrived.
		Assert.True(FrameStepper.RunUntil(() => _server.Received("crash_report/regist").Length == 1, 600));
		// A second exception after the first send must not be sent; the Single below checks this
		// after 30 more frames.
		Debug.LogException(new InvalidOperationException("second"));
		FrameStepper.Step(30);

		var sent = JObject.Parse(_server.Received("crash_report/regist").Single().Json);
		Assert.Equal("InvalidOperationException: C:\\\\data##next", (string)sent["exception"]);
		Assert.Contains("#   at ", (string)sent["stackTrace"]);
		// The stack trace's lines are joined with # instead of newlines.
		Assert.DoesNotContain("\n", (string)sent["stackTrace"]);
		Assert.Equal("android", (string)sent["platform"]);
		Assert.Equal("Clubroom", (string)sent["scene_name"]);
		Assert.Equal(ApplicationConfig.GetApplicationVersion(), (string)sent["application_ver"]);
		// happened_at is in Unix seconds and is accepted within a minute either side of now.
		Assert.InRange((long)sent["happened_at"], DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);
	}

	[Fact]
	public void URLSchemeReaderWithoutSchemeDataGivesNothing()
	{
		URLSchemeReader.Init();

		Assert.False(URLSchemeReader.ExistURLSchemeData());
		Assert.Null(URLSchemeReader.GetURLSchemeParam("id"));
		// Calls on the recorded Java object come in this order: fetch the instance, check for
		// data, then look up the parameter.
		Assert.Equal(new[] { "GetInstance", "existURLSchemeData", "getURLSchemeParam" }, AndroidJavaObject.calls.Select(c => c.method));
		Assert.Equal("jp.co.amazing.amz1602jar.amz1602Activity", AndroidJavaObject.calls[0].className);
	}

	[Fact]
	public void ClubroomSkipsTheURLSchemeWithoutSchemeData()
	{
		// The domain URL reaches the club room through an environment variable only while it is
		// built, and is cleared afterwards.
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		var room = TitleAndClubroomTests.Clubroom(_server);
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		Assert.True(FrameStepper.RunUntil(room.IsReady, TitleAndClubroomTests.Frames));

		// Among the URL scheme calls, only the existence check is made, so no parameter is read.
		Assert.Equal(new[] { "existURLSchemeData" }, AndroidJavaObject.calls.Select(c => c.method).Where(m => m.Contains("URLScheme")));
		var sent = JObject.Parse(_server.Received("clubroom/load").Single().Json);
		// Without scheme data, the load carries codeId 0 and an empty code.
		Assert.Equal(0, (int)sent["codeId"]);
		Assert.Equal("", (string)sent["code"]);
		Assert.Null(GlobalData.Instance.CheckedSchemeId);
		Assert.False(room.GetComponentInChildren<Allavo.View.Common.ResultGetObjectPopUpWindowView>(true).gameObject.activeSelf);
	}

	[Fact]
	public void TheOpeningURLsCodeIsSentWithTheClubroomLoadThenDeletedAndSkippedNextTime()
	{
		// The launch URL's id 3 and param SPRING become codeId and code in the club room load.
		AndroidJavaObject.launchURL = "allavo://serial?id=3&param=SPRING";
		// The answer's codeMessage holds a literal backslash-n, which the popup is expected to
		// drop when it shows "used already".
		_server.SetAnswer("clubroom/load", "{\"codeResult\":1,\"codeMessage\":\"used\\\\n already\"}");
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		var room = TitleAndClubroomTests.Clubroom(_server);
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);

		// 使えないコードはその旨を出し、閉じると準備完了
		Func<Allavo.View.Gadget.PopUpWindow> popup = () => Ui.Get<Allavo.View.Gadget.PopUpWindow>(room, "_codeResultPopupWindow");
		Assert.True(FrameStepper.RunUntil(() => popup()?.gameObject.activeSelf == true, TitleAndClubroomTests.Frames));
		Assert.Equal("used already", Ui.Get<UnityEngine.UI.Text>(popup(), "_windowText").text);
		Ui.Get<UnityEngine.UI.Button>(popup(), "_closeButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(room.IsReady, 600));
		var sent = JObject.Parse(_server.Received("clubroom/load").Single().Json);
		Assert.Equal(3, (int)sent["codeId"]);
		Assert.Equal("SPRING", (string)sent["code"]);
		// Once the load has been sent, the scheme data is deleted.
		Assert.False(URLSchemeReader.ExistURLSchemeData());

		// 同じURLで開き直しても、確かめ済みのIDはクラブルームの読み込みを起こさない
		AndroidJavaObject.launchURL = "allavo://serial?id=3&param=SPRING";
		UnityEngine.Object.Destroy(room.gameObject);
		room = FrameStepper.Create<Allavo.Scene.ClubroomScene>();
		Assert.True(FrameStepper.RunUntil(room.IsReady, TitleAndClubroomTests.Frames));
		// There is still a single load request, because the checked id 3 is skipped.
		Assert.Single(_server.Received("clubroom/load"));
	}

	[Fact]
	public void PushNotificationFollowsTheUsersSetting()
	{
		var push = Singleton<PushNotificationManager>.Instance;
		// With notifications turned off by the user, StartPushNotification makes no Java call at
		// all.
		push.UserNotificationSetting = false;
		push.StartPushNotification();
		Assert.Empty(AndroidJavaObject.calls);

		push.UserNotificationSetting = true;
		push.StartPushNotification();
		var call = AndroidJavaObject.calls.Single(c => c.method == "SetTapjoyNotificationEnable");
		// With notifications turned on, the enable method is called once, with the single argument
		// 0.
		Assert.Equal(new object[] { 0 }, call.args);
		Assert.Equal("jp.co.amazing.zalrinixjar.zalrinixActivity", AndroidJavaObject.calls[0].className);
	}
}
