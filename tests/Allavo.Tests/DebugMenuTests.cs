/*
 * Drives the debug menu scene and its chara page against a stub server, stepping frames until the
 * expected state appears. The constructor resets frame and preference state, points every server
 * URL at the stub, builds the object path the scene expects, and fills the scene's serialized
 * fields before the first frame. Each test sets a stub answer and calls a button handler. It then
 * checks the request the stub received and the updated data and info text.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Allavo;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Scene;
using Allavo.View.DebugMenu;
using Amazing;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Ui;

public class DebugMenuTests : IDisposable
{
	private readonly StubServer _server = new StubServer();
	private readonly DebugMenuScene _menu;

	public DebugMenuTests()
	{
		FrameStepper.Reset();
		PlayerPrefs.DeleteAll();
		ApplicationConfig.SetDomain(_server.Url + "app/", _server.Url + "html/", _server.Url + "res/", "1", "");
		// the scene holds its pages under Canvas/PanelDebugMenu/Page
		var root = new GameObject("DebugMenu");
		Transform parent = root.transform;
		// Each name becomes a child of the one before it, giving Canvas/PanelDebugMenu/Page/Common
		// under the root; Common is the single page the page dropdown lists.
		foreach (var name in new[] { "Canvas", "PanelDebugMenu", "Page", "Common" })
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent);
			parent = child.transform;
		}
		_menu = Fill(root.AddComponent<DebugMenuScene>());
		FrameStepper.Step();
	}

	public void Dispose()
	{
		TimeUtil.SetTimeOffset(0);
		_server.Dispose();
		FrameStepper.Reset();
	}

	// gives every serialized UI field of the view its own object, as the scene does
	private static T Fill<T>(T view) where T : Component
	{
		foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField))))
		{
			var obj = new GameObject(field.Name);
			obj.transform.SetParent(view.transform);
			// A GameObject field gets the new object itself; any other field type gets a component
			// of that type added to the new object.
			field.SetValue(view, field.FieldType == typeof(GameObject) ? obj : obj.AddComponent(field.FieldType));
		}
		return view;
	}

	private static T Field<T>(object view, string name)
	{
		// A wrong name makes GetField return null, so the call throws and the test fails instead
		// of reading nothing.
		return (T)view.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
	}

	[Fact]
	public void SceneListIsSceneNamesConstants()
	{
		var names = typeof(SceneName).GetFields().Select(f => (string)f.GetValue(null));
		Assert.Equal(names, Field<Dropdown>(_menu, "_dropdownSceneList").options.Select(o => o.text));
		Assert.Contains("DebugChara", names);
		Assert.Equal("Common", Assert.Single(Field<Dropdown>(_menu, "_dropdownDebugPageList").options).text);
	}

	[Fact]
	public void TimeOffsetMovesTheGameClock()
	{
		// The input is written as hours:minutes:seconds, so 1:00:00 must go out as 3600 seconds,
		// and the stub answers with that same offset.
		_server.SetAnswer("debug/set_timeoffset", "{\"setOffset\":3600}");
		var input = Field<InputField>(_menu, "_setTimeSecInputField");
		input.text = "1:00:00";
		_menu.OnClickSetTimeSecButton();
		Assert.True(FrameStepper.RunUntil(() => TimeUtil.GetTimeOffset() != 0, 600));

		Assert.Contains("\"setOffset\":3600", _server.Received("debug/set_timeoffset").Single().Json);
		// Game time must run 3600 seconds ahead of real time, with one second of slack in case the
		// clock ticks between the two reads.
		Assert.InRange(TimeUtil.GetNowUnixTime() - DateTimeOffset.Now.ToUnixTimeSeconds(), 3599, 3601);
		Assert.Equal("3600", input.text);
		Assert.Equal(Color.blue, Field<Text>(_menu, "_debugInfoText").color);
	}

	[Fact]
	public void AddCharaSendsTheIdAndAppliesTheAnswer()
	{
		Master("m_chara.tsv", "1\tA\ta\t1\t1\t0\t0\t0", "3\tC\tc\t1\t1\t0\t0\t0");
		Master("m_costume.tsv", "10101\t1\t1\t1\t1\tU1\td\t0\t0\t0\t0\t0\t0\t1\t0\t0\t0\t0", "30101\t1\t3\t1\t1\tU3\td\t0\t0\t0\t0\t0\t0\t1\t0\t0\t0\t0");
		Master("m_waza.tsv", "1\tW\td\t1\t10\t30\t1");
		Master("m_costume_allavo_rate.tsv", "0\t99999\t100");
		// User 7 owns only chara 1, so chara 3 exists in the masters but is missing from the
		// user's list until the add answer is applied.
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>(
			"{\"user\":{\"userId\":7},\"costumes\":[\"10101,1,0,0,0,0,0,0,0,0\"],\"charas\":[{\"charaId\":1,\"costumeId\":10101}]}"));
		var view = Fill(new GameObject("Chara").AddComponent<DebugMenuCharaView>());
		view.InitView(_menu);
		var dropdown = Field<Dropdown>(view, "_addCharaIdDropdown");
		Assert.Equal(new[] { "1:A", "3:C" }, dropdown.options.Select(o => o.text));

		_server.SetAnswer("debug/add_chara", "{\"charaResponses\":[{\"charaId\":3,\"costumeId\":30101}],\"costumeResponses\":[\"30101,1,0,0,0,0,0,0,0,0\"],"
			+ "\"charaAllavoResponses\":[{\"charaId\":1,\"targetCharaId\":3,\"allavo\":5}]}");
		// Index 1 picks 3:C from the two options.
		dropdown.value = 1;
		view.OnClickAddCharaButton();
		Assert.True(FrameStepper.RunUntil(() => GlobalData.Instance.CharaList.IsChara(3), 600));

		Assert.Contains("\"charaId\":3", _server.Received("debug/add_chara").Single().Json);
		Assert.NotNull(GlobalData.Instance.CostumeList.GetCostume(30101));
		Assert.Equal(5, GlobalData.Instance.CharaAllavoList.GetAllavo(3, 1));
		Assert.Equal("キャラクタを追加しました(C)", Field<Text>(_menu, "_debugInfoText").text);
	}

}
