using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Allavo;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Practice;
using Allavo.Domain.Room;
using Allavo.Infrastructure.WebAPI.Practice;
using Allavo.Infrastructure.WebAPI.Room;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.View.Practice;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Ui;

// J16 practice (execute, little present, encounter) and J22 room, through the classes their screens call.
public class Screens3Tests : IDisposable
{
	private readonly StubServer _server = new StubServer();

	public Screens3Tests()
	{
		FrameStepper.Reset();
		PlayerPrefs.DeleteAll();
		ApplicationConfig.SetDomain(_server.Url + "app/", _server.Url + "html/", _server.Url + "res/", "1", "");
		Master("m_chara.tsv", "1\tA\ta\t1\t1\t0\t0\t0", "2\tB\tb\t1\t1\t0\t0\t0");
		Master("m_costume.tsv", "10101\t1\t1\t1\t1\tU1\td\t0\t0\t0\t0\t0\t0\t1\t0\t0\t0\t0", "20101\t1\t2\t1\t1\tU2\td\t0\t0\t0\t0\t0\t0\t1\t0\t0\t0\t0");
		Master("m_waza.tsv", "1\tW\td\t1\t10\t30\t1");
		Master("m_costume_allavo_rate.tsv", "0\t99999\t100");
		Master("m_skill.tsv");
		Master("m_soccer_game_enemy_team.tsv", "501\tRivals\t0\t1\t3" + string.Concat(Enumerable.Repeat("\t0", 20)));
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>("{\"user\":{\"userId\":7,\"cp\":3,\"maxCP\":10},"
			+ "\"costumes\":[\"10101,1,30,0,0,0,0,0,0,0\",\"20101,1,10,0,0,0,0,0,0,0\"],"
			+ "\"charas\":[" + Chara(1, 10101, 50, 1) + "," + Chara(2, 20101, 30, 1) + "],\"items\":[{\"itemId\":301,\"itemNum\":5}]}"));
	}

	public void Dispose() { _server.Dispose(); FrameStepper.Reset(); }

	static string Chara(int id, int costumeId, int shoot, int lv)
	{
		return "{\"charaId\":" + id + ",\"costumeId\":" + costumeId + ",\"lv\":" + lv + ",\"shoot\":" + shoot + "}";
	}


	static T Field<T>(object owner, string name) where T : Component
	{
		var component = new GameObject(name).AddComponent<T>();
		owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, component);
		return component;
	}

	private PracticeExecuteResponse Execute(string answer)
	{
		_server.SetAnswer("practice/execute", answer);
		PracticeExecuteResponse response = null;
		var api = new PracticeExecuteAPI();
		api.Request(new PracticeExecuteAPIRequest { charaId0 = 2, charaId1 = 1 }, r => response = r);
		Assert.True(FrameStepper.RunUntil(() => api.IsCompleted, 600));
		return response;
	}

	[Fact]
	public void PracticeExecuteWithTwoCharasAppliesExpKizunaAndCostumeLevels()
	{
		var practice = new PracticeExecute(Execute("{\"cp\":1,\"cpRecoveryTime\":" + Amazing.TimeUtil.GetNowUnixTime() + ",\"isSuccess\":0,\"addAllavo\":12,\"addCostumeExp\":60,"
			+ "\"updateCharas\":[" + Chara(2, 20101, 45, 2) + "," + Chara(1, 10101, 50, 1) + "],"
			+ "\"updateCharaKizunas\":[{\"charaId\":1,\"targetCharaId\":2,\"allavo\":112}],"
			+ "\"updateCostumes\":[\"20101,2,70,0,0,0,0,0,0,0\",\"10101,1,90,0,0,0,0,0,0,0\"]}"));

		Assert.Contains("\"charaId0\":2", _server.Received("practice/execute").Single().Json);
		Assert.Equal(new[] { 2, 1 }, practice.CharaIdList);
		practice.UpdateGlobal();
		practice.UpdateGlobal();

		var global = GlobalData.Instance;
		Assert.Equal(2, global.CharaList.GetChara(2).Lv);
		Assert.Equal(45, global.CharaList.GetChara(2).BaseShoot);
		Assert.Equal(112, global.CharaAllavoList.GetAllavo(1, 2));
		Assert.Equal(2, global.CharaList.GetChara(2).Costume.Lv);
		Assert.Equal(90, global.CostumeList.GetCostume(10101).Exp);
		Assert.Equal(1, global.User.GetCP());
	}

	[Fact]
	public void LittlePresentGivesTheItemAndCountsItDown()
	{
		_server.SetAnswer("practice/little_present", "{\"charaId\":1,\"isFavoriteFood\":1,\"addShoot\":3,\"addAllavo\":20,"
			+ "\"updateItem\":{\"itemId\":301,\"itemNum\":3},\"updateItemCharaStatus\":{\"charaId\":1,\"shoot\":3},"
			+ "\"updateCostume\":\"10101,1,30,20,0,0,0,0,0,0\"}");
		var present = Amazing.Singleton<GlobalPracticeLittlePresent>.CreateInstance();
		present.Init();
		present.RequestPracticeLittlePresentAPI(1, 301, 2);
		Assert.True(FrameStepper.RunUntil(() => present.IsEndAPI, 600));

		Assert.Contains("\"itemUseNum\":2", _server.Received("practice/little_present").Single().Json);
		Assert.Equal(20, present.PracticeResultData.AddAllavo);
		Assert.Equal(3, GlobalData.Instance.ItemList.GetNum(301));
		Assert.Equal(20, GlobalData.Instance.CharaList.GetChara(1).Costume.Allavo);
		Assert.Equal(53, GlobalData.Instance.CharaList.GetChara(1).Shoot);
	}

	[Fact]
	public void EncounterOutOfPracticeLeadsToTheMatchConfirm()
	{
		var practice = new PracticeExecute(Execute("{\"isSuccess\":0,\"updateCharas\":[" + Chara(2, 20101, 30, 1) + "],"
			+ "\"encounters\":[{\"manId\":44,\"encounterEnemyId\":501,\"encounterTime\":100,\"soccerGameLimitTime\":3600}]}"));
		Assert.True(practice.IsEncount);
		GlobalData.Instance.EncounterList.UpdateEncounters(practice.Encounters);
		Assert.Equal(44, GlobalData.Instance.EncounterList.GetEncounters().Single().ManId);

		// PracticeView shows the encountered team; taking the match goes to the confirm scene
		var popup = new GameObject("Encount").AddComponent<PracticeEncountPopupView>();
		var rank = Field<Text>(popup, "_enemyRankText");
		var name = Field<Text>(popup, "_enemyNameText");
		var decision = Field<Button>(popup, "_decisionButton");
		Field<Button>(popup, "_cancelButton");
		popup.Display(practice.Encounter.encounterEnemyId, () => SceneManager.LoadScene("SoccerGameConfirm"));
		Assert.Equal("Rivals", name.text);
		Assert.Equal("3", rank.text);
		decision.onClick.Invoke();
		Assert.False(popup.IsDisplay);
		Assert.Equal("SoccerGameConfirm", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void RoomUpdateSendsTheLayoutAndRoomLoadRestoresIt()
	{
		var update = new RoomUpdateAPI();
		update.Request(new RoomUpdateAPIRequest
		{
			room = new RoomRequest { userId = 7, roomId = 1, charaId = 2, floorRoomItemId = 30001, wallRoomItemId = 40001, windowRoomItemId = 40002, bgId = 3 },
			roomPlaces = new[] { new RoomPlaceRequest { userId = 7, roomId = 1, serialId = 1, x = 1.5f, y = -2f, dir = 1, roomItemId = 10001 } },
		}, r => { });
		Assert.True(FrameStepper.RunUntil(() => update.IsCompleted, 600));

		// The server keeps the layout it was sent and gives it back on room/load.
		var sent = JsonUtility.FromJson<RoomUpdateAPIRequest>(_server.Received("room/update").Single().Json);
		_server.SetAnswer("room/load", "{\"rooms\":[" + JsonUtility.ToJson(sent.room) + "],\"roomPlaces\":[" + JsonUtility.ToJson(sent.roomPlaces[0]) + "],"
			+ "\"roomItems\":[{\"roomItemId\":10001,\"roomItemNum\":2},{\"roomItemId\":30001,\"roomItemNum\":1}]}");
		RoomLoad roomLoad = null;
		var load = new RoomLoadAPI();
		load.Request(new RoomLoadAPIRequest(), r => roomLoad = new RoomLoad(r));
		Assert.True(FrameStepper.RunUntil(() => load.IsCompleted, 600));

		var room = roomLoad.RoomLoadDataArray.Single();
		Assert.Equal(30001, room.FloorRoomItemId);
		Assert.Equal(3, room.BgId);
		var place = room.RoomPlaceList.Single();
		Assert.Equal(new[] { 1.5f, -2f }, new[] { place.X, place.Y });
		Assert.Equal(1, place.Dir);
		Assert.Equal(10001, place.RoomItemId);
	}

	[Fact]
	public void SdCharaAiMovesBetweenItsStatesOverFrames()
	{
		Master("m_room_chara_serif.tsv", "1\t1\t0\t0\t1/1\t100\t0\t0\tおはよう");
		var prefab = new GameObject("SdChara").AddComponent<Script_SpriteStudio_Root>();
		var eye = new GameObject("EyeBack(-4)").transform;
		eye.SetParent(new GameObject("Head").transform);
		eye.parent.SetParent(new GameObject("UpperBody").transform);
		eye.parent.parent.SetParent(new GameObject("WholeBody").transform);
		eye.parent.parent.parent.SetParent(prefab.transform);
		var view = new GameObject("View").AddComponent<Allavo.View.SdCharaRoom.SdCharaView>();
		Field<CircleCollider2D>(view, "_circleColl");
		Field<CapsuleCollider2D>(view, "_capsuleColl");
		var controller = new Allavo.View.SdCharaRoom.SdCharaController(1);
		controller.Entry(view, prefab, new Texture2D(2, 2), null, 1, view);
		FrameStepper.Step(2);
		ThreadManager.AbortThreadAll();	// step the AI per frame, not on its thread
		controller.ActionUpdate();
		Assert.Equal(37, view.Root.AnimationNo);	// landing
		var seen = new System.Collections.Generic.HashSet<int>();
		var start = view.transform.localPosition;
		bool moved = false;
		for (int i = 0; i < 3000 && (seen.Count < 3 || !moved); i++)
		{
			view.AiUpdate();
			controller.ActionUpdate();
			FrameStepper.Step();
			seen.Add(view.Root.AnimationNo);
			moved |= view.transform.localPosition != start;
		}
		seen.Remove(37);
		Assert.True(seen.Count >= 2);
		Assert.Contains(76, seen);
		Assert.True(moved);
	}
}
