using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Allavo;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Scene;
using Allavo.View.Adv;
using Allavo.View.Common;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Issue 10: ADV scenarios, the story, matches and the mini-game (jobs J23-J28).
public class Screens4Tests : IDisposable
{
	private readonly StubServer _server = new StubServer();

	public Screens4Tests()
	{
		FrameStepper.Reset();
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		ApplicationConfig.SetDomain(_server.Url + "app/", _server.Url + "html/", _server.Url + "res/", "1", "");
	}

	public void Dispose() { _server.Dispose(); FrameStepper.Reset(); }

	private static void Signin(string json)
	{
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>(json));
	}

	private static void Download(string path, string text)
	{
		path = Path.Combine(Application.persistentDataPath, ApplicationConfig.DownloadFilePath + path);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
	}

	// A scene's object as the editor builds it: every serialized view field of the project's classes gets a child holding that component.
	private static T Build<T>(Action<T> prepare = null) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		var c = go.AddComponent<T>();
		Wire(c);
		prepare?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	private static void Wire(Component target)
	{
		for (var t = target.GetType(); t.Assembly == typeof(AdvScene).Assembly; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(target) != null) continue;
				var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) continue;
				var items = Array.CreateInstance(type, f.FieldType.IsArray ? 3 : 1);
				for (int i = 0; i < items.Length; i++)
				{
					var child = new GameObject(f.Name);
					child.transform.SetParent(target.transform);
					if (type == typeof(GameObject)) { items.SetValue(child, i); continue; }
					var c = type == typeof(Transform) ? child.transform : child.AddComponent(type);
					Wire(c);
					items.SetValue(c, i);
				}
				f.SetValue(target, f.FieldType.IsArray ? items : items.GetValue(0));
			}
	}

	// Boots against the game server's stand-in; the loading view's prefab (art, not in the build) is built as the editor would.
	private static void Boot()
	{
		var boot = new GameObject("BootLoader", typeof(BootLoader)).GetComponent<BootLoader>();
		Assert.True(FrameStepper.RunUntil(boot.IsReady, 3000));
		typeof(Loading).GetField("_originalLoadingObject", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(Loading.Instance, Build<LoadingViewCamera>().gameObject);
	}

	private static T Child<T>(Component root, string name) where T : Component
	{
		return root.GetComponentsInChildren<T>(true).First(c => c.name == name);
	}

	[Fact]
	public void AdvRunsItsScriptThroughAChoiceAndMarksTheScenarioRead()
	{
		const int advId = 100010101;
		Boot();
		Signin("{\"user\":{\"userId\":7,\"name\":\"Kei\"},\"tutorial\":{\"progress\":99},\"scenarios\":[\"" + advId + ",0\"]}");
		GlobalData.Instance.Adv.Reset();
		GlobalData.Instance.Adv.SetAdvId(advId);
		GlobalData.Instance.Adv.SetNextSceneName("SoccerConfirm");
		Download("adv/script/" + advId + ".txt", "1 -1,Mio,Hi$NAME$,1,1,0,1\n30 2,Yes,No\n31 2\n1 -1,Mio,Nothen,1,1,0,1\n32\n2 3\n1 -1,Mio,Bye,1,1,0,1");
		foreach (var bundle in new[] { "ui", "emotion", "effect" }) Download("assetbundle/" + bundle + ".unity3d", "");
		_server.SetAnswer("scenario/read", "{\"scenarios\":[\"" + advId + ",1\"],\"releaseCGIds\":[]}");

		var scene = Build<AdvScene>();
		scene.windowGroupController.charaGroupController = scene.charaGroupController;
		var charaView = Build<AdvCharaView>(view => Child<Image>(view, "_charaImage").material = Resources.Load<Material>("Materials/Chara"));
		typeof(AdvCharaGroupController).GetField("_charaViewArrayPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scene.charaGroupController, charaView.gameObject);
		var message = Child<Text>(scene.windowGroupController, "_windowMessageText");
		Func<string, bool> shown = text => message.text == text && !AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.TextPut);

		Assert.True(FrameStepper.RunUntil(() => shown("HiKei"), 2000));
		Assert.Equal(advId, PlayerPrefs.GetInt("READING_SCENARIO_ID"));
		scene.ExeAdvScript();
		var choices = scene.selectGroupController.GetComponentsInChildren<Button>(true);
		Assert.True(FrameStepper.RunUntil(() => choices[1].gameObject.activeSelf, 100));
		Assert.Equal("No", scene.selectGroupController.GetComponentsInChildren<Text>(true)[1].text);
		choices[1].onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => shown("Nothen"), 2000));
		scene.ExeAdvScript();
		Assert.True(FrameStepper.RunUntil(() => shown("Bye"), 2000));
		Assert.True(scene.EndAdvScript());

		Assert.True(FrameStepper.RunUntil(() => SceneManager.GetActiveScene().name == "SoccerConfirm", 600));
		Assert.Contains("\"scenarioId\":" + advId, _server.Received("scenario/read").Single().Json);
		Assert.True(GlobalData.Instance.ScenarioList.IsRead(advId));
		Assert.False(PlayerPrefs.HasKey("READING_SCENARIO_ID"));
	}
}
