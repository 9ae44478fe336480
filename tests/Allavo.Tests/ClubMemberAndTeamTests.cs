/*
 * Exercises the club member, costume, skill, item list, book, album, emblem, team edit and
 * strategy screens against _server. The constructor boots a BootLoader, writes its own rows into
 * the master tables the tests read, and loads the server's signin answer into GlobalData after
 * editing it with items, skills, an extra costume and leader skills. Screens are built with
 * FrameStepper.Create, and the fields the editor would set are filled by Ui.Set and by the helpers
 * Rows, Arrays, Tappable and Held. The tests then tap buttons by invoking onClick. They assert
 * both on the JSON _server received and on what GlobalData holds afterwards. The state GlobalData
 * holds is static and carries across steps within a test.
 */
using System;
using System.IO;
using System.Linq;
using Allavo;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Album;
using Allavo.Domain.Core;
using Allavo.Domain.Emblem;
using Allavo.Domain.Gadget;
using Allavo.Domain.TeamEdit;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Strategy;
using Allavo.Infrastructure.WebAPI.TeamEdit;
using Allavo.Infrastructure.WebAPI.Emblem;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Scene;
using Allavo.View.Album;
using Allavo.View.Book;
using Allavo.View.ClubMember;
using Allavo.View.ClubMemberList;
using Allavo.View.Common;
using Allavo.View.Costume;
using Allavo.View.Emblem;
using Allavo.View.Gadget;
using Allavo.View.Item;
using Allavo.View.Skill;
using Allavo.View.TeamEdit;
using Amazing.Unity;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Ui;

// The club members, costume, skill, item list, book, album, emblems, team edit and strategy: each through the classes its screen calls.
public class ClubMemberAndTeamTests : IDisposable
{
	private readonly StubServer _server = new StubServer();

	public ClubMemberAndTeamTests()
	{
		FrameStepper.Reset();
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", _server.DomainUrl);
		// Unlike BootTests nothing is downloaded; the Master calls below write every table the
		// tests need.
		var boot = new GameObject("BootLoader", typeof(BootLoader)).GetComponent<BootLoader>();
		Assert.True(FrameStepper.RunUntil(boot.IsReady, 3000));
		// Costume 10402 is owned through the signin edit below, while 40701 stays unowned; the
		// book test counts 4 of 5 and shows 40701 as unknown.
		Master("m_costume", ServerRows("m_costume").Append("10402\t2\t1\t4\t2\tUniform2\tSecond uniform\t12\t12\t12\t12\t0\t0\t1\t0\t0\t0\t0")
			.Append("40701\t2\t4\t7\t1\tSummer\tSummer wear\t12\t12\t12\t12\t0\t0\t1\t0\t0\t0\t0").ToArray());
		// Only item 2 is given in the signin edit (three of it), so the book shows 1 of 2 items
		// and the item list shows only 2.
		Master("m_item", "1\t1\tBall\tA ball\t0\t1\t1\t1\t1\t0\t0", "2\t1\tShoes\tRunning shoes\t0\t1\t1\t1\t1\t0\t0");
		Master("m_room_item", "1\t1\tDesk\tA desk\t1\t0\t0\t0\t0\t0\t0");
		// Chara 10001 is the mob that auto edit puts into the 8 free team slots.
		Master("m_chara", ServerRows("m_chara").Append("10001\tMob\tもぶ\t0\t0\t0\t0\t0\t#999999").ToArray());
		foreach (var file in new[] { "m_costume_allavo_rate", "m_waza", "m_formation", "m_formation_param", "m_formation_position", "m_user_rank", "m_cuedata_bgm", "m_cuedata_se", "m_cuedata_voice" })
			Master(file, ServerRows(file));
		// In the item list, skills 11, 12 and 13 appear under Aoi's header and 41 under Hina's.
		Master("m_skill", "0\t0\t0\t0\t未設定\t\t0\t0\t0\t0\t0\t0\t0\t0\t0", "11\t1\t1\t1\tDash\tShoot +#VALUE#\t1\t1\t5\t10\t0\t1\t0\t0\t0", "12\t1\t1\t1\tFocus\tPass +#VALUE#\t1\t3\t5\t10\t0\t1\t0\t0\t0",
			"13\t1\t2\t1\tCheer\tAll +#VALUE#\t6\t1\t3\t6\t0\t1\t0\t0\t0", "41\t1\t1\t4\tGuard\tDefense +#VALUE#\t1\t4\t5\t10\t0\t1\t0\t0\t0");
		// Rin has every profile entry (her club member page shows them)
		Master("m_chara_profile", new[] { "1\t1\tAoi\t0\t0\t", "1\t6\t1\t0\t0\t", "4\t1\tHina\t0\t0\t", "4\t6\t2\t0\t0\t", "18\t1\tRin\t0\t0\t" }
			.Concat(Enumerable.Range(2, 24).Select(kind => "18\t" + kind + "\t1\t0\t0\t")).ToArray());
		// Gives Loading the prefab it instantiates when a screen shows the loading view.
		Ui.Set(Loading.Instance, "_originalLoadingObject", Ui.Prefab<LoadingViewCamera>());
		// Each Replace needs the exact text of signin.json, including its line breaks and
		// indentation; if the text differs, the answer is loaded unchanged.
		GlobalData.Instance.UpdateUserSignin(JsonUtility.FromJson<UserSigninAPIResponse>(File.ReadAllText(
			Path.Combine(Path.GetDirectoryName(typeof(StubServer).Assembly.Location), "GameServer/data/user/signin.json"))
			.Replace("\"costumes\": [", "\"items\":[{\"itemId\":2,\"itemNum\":3}],\"skills\":[\"11,0\",\"12,0\",\"13,1\",\"41,0\"],\"costumes\": [\"10402,1,0,0,12,12,12,12,0,0\",")
			.Replace("\"fieldSkillId1\": 0,\n      \"fieldSkillId2\": 0,\n      \"benchSkillId\": 0\n    },\n    {\n      \"charaId\": 4", "\"fieldSkillId1\": 11,\n      \"fieldSkillId2\": 0,\n      \"benchSkillId\": 13\n    },\n    {\n      \"charaId\": 4")));
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", null);
		_server.Dispose();
		// Reset again so the objects made by this test do not keep running into the next class.
		FrameStepper.Reset();
	}

	private static string[] ServerRows(string file)
	{
		// Skip(1) drops the header row of the server's TSV file.
		return File.ReadAllLines(Path.Combine(Path.GetDirectoryName(typeof(StubServer).Assembly.Location), "GameServer/res/master/" + file + ".tsv")).Skip(1).ToArray();
	}

	// A list's scroll manager as the editor sets it: each row a copy of the prefab T, a button.
	private static void Rows<T>(ScrollManager list) where T : Component
	{
		// The row prefab gets three-element arrays and a Button, and the scroll manager takes its
		// transform as the object each row is copied from.
		Ui.Set(list, "_baseObject", Arrays(Tappable(Ui.Prefab<T>())).transform);
		Ui.Get<RectTransform>(list, "_scrollRect").gameObject.AddComponent<ScrollRect>();
	}


	// A scene's object as its scene holds it; its Start (the whole screen's start-up) is not run.
	private static T Scene<T>() where T : SceneBase
	{
		var scene = FrameStepper.Create<T>();
		// Unity calls Start only on an enabled behaviour, so disabling it before the first frame
		// keeps the screen's start-up from running.
		scene.enabled = false;
		return scene;
	}

	// The serialized arrays of the views in root (stars and the like): three elements each.
	private static GameObject Arrays(GameObject root)
	{
		foreach (var view in root.GetComponentsInChildren<MonoBehaviour>(true))
			for (var type = view.GetType(); type.Assembly == typeof(SceneBase).Assembly; type = type.BaseType)
				foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					if (field.FieldType == typeof(GameObject[]) && field.GetValue(view) == null)
						field.SetValue(view, Enumerable.Range(0, 3).Select(i => { var go = new GameObject(field.Name); go.transform.SetParent(view.transform, false); return go; }).ToArray());
		return root;
	}

	private static GameObject Tappable(GameObject view)
	{
		view.AddComponent<Button>();
		return view;
	}

	private static bool EndScene(SceneBase scene)
	{
		// OnSceneEnd starts the leaving steps, such as the requests to the server; the caller
		// asserts the result of waiting up to 600 steps for IsEndSceneOK.
		scene.OnSceneEnd();
		return FrameStepper.RunUntil(scene.IsEndSceneOK, 600);
	}

	// A scene's Start run from its scene argument, until the loading screen goes.
	private static T Start<T>(string arg, int charaId, Action<T> editor) where T : SceneBase
	{
		// The scene's Start reads this argument to choose its chara.
		AllavoSceneManager.Instance.AddSceneArg(arg, charaId);
		// Writes an empty file at the classroom background's bundle path, so that file exists when
		// the screen looks for it.
		Background(BgBaseId.Classroom);
		var scene = FrameStepper.Create<T>();
		AllavoSceneManager.Instance.SetActiveScene(scene);
		// The editor runs before the first Step, so Start already sees the fields it sets.
		editor(scene);
		// Buttons are added after the editor so that ObjectDetail rows the editor created are
		// tappable too.
		scene.GetComponentsInChildren<ObjectDetail>(true).ToList().ForEach(d => Tappable(d.gameObject));
		// The first Step runs Start; the wait then lets its loading finish.
		FrameStepper.Step();
		Assert.True(FrameStepper.RunUntil(() => !Loading.Instance.IsLoading, 3000));
		return scene;
	}

	// A view deeper than the scene's object fills: made on its own, as the scene holds it.
	private static void Held<T>(Component scene, string field) where T : Component
	{
		var view = FrameStepper.Create<T>();
		view.transform.SetParent(scene.transform, false);
		Ui.Set(scene, field, view);
	}

	private static void Tap(Component list, Func<ObjectDetail, bool> row)
	{
		// Single throws unless exactly one row matches, so each selector must pick a unique row.
		list.GetComponentsInChildren<ObjectDetail>().Single(row).GetComponent<Button>().onClick.Invoke();
	}

	[Fact]
	public void ClubroomCharaAndPartnerAreSet()
	{
		_server.SetAnswer("user/set_clubroom_chara_id", "{\"charaId\":18,\"partnerCharaId\":4}");
		// Gives Hina (4) an allavo value of 10 toward Rin (18) before the page opens.
		GlobalData.Instance.CharaAllavoList.UpdateCharaAllavo(new Allavo.Infrastructure.WebAPI.Chara.CharaAllavoResponse { charaId = 4, targetCharaId = 18, allavo = 10 });
		Background(BgAssetManager.Instance.GetBgId(BgBaseId.AllavoMap, BgTimeZoneId.Noon));
		Download("assetbundle/chara_album_00018_04_01.unity3d");
		PartnerSelectWindow window = null;
		Action<ClubMemberScene> editor = s =>
		{
			// エディタで置かれたお相手の行の元
			window = Ui.Get<PartnerSelectWindow>(s, "_partnerSelectWindow");
			var item = FrameStepper.Create<PartnerSelectItem>();
			item.transform.SetParent(window.transform, false);
			// The item points back to the window, and the window lists it as its only row.
			Ui.Set(item, "_charaListView", window);
			Ui.Set(window, "_layoutViewList", new System.Collections.Generic.List<PartnerSelectItem> { item });
		};
		var scene = Start(SceneArg.ClubMember_CharaId, 18, editor);
		// The clubroom settings are hidden until the button below is pressed.
		Assert.False(Ui.Get<GameObject>(scene, "_settingBushituObj").activeSelf);

		scene.OnClickBushituButton();
		Assert.True(Ui.Get<GameObject>(scene, "_settingBushituObj").activeSelf);
		scene.OnClickPartnerSelectButton();
		window.GetComponentsInChildren<PartnerSelectItem>().Single(i => i.CharaId == 4).OnCharaSelect();
		// Choosing a partner closes the window and writes her name wrapped in a color tag.
		Assert.False(window.gameObject.activeSelf);
		Assert.Equal("<color=#37271E>Hina</color>", Ui.Get<Text>(scene, "_partnerCharaNameText").text);

		Assert.True(EndScene(scene));
		Assert.Contains("\"charaId\":18", _server.Received("user/set_clubroom_chara_id").Single().Json);
		// Both values come from the answer set for user/set_clubroom_chara_id.
		Assert.Equal(18, GlobalData.Instance.User.ClubroomCharaId);
		Assert.Equal(4, GlobalData.Instance.User.PartnerCharaId);

		// 部室キャラのページはお相手を表示し、部室設定を送り直してもお相手は残る
		scene = Start(SceneArg.ClubMember_CharaId, 18, editor);
		Assert.Equal("<color=#37271E>Hina</color>", Ui.Get<Text>(scene, "_partnerCharaNameText").text);
		scene.OnClickBushituButton();
		Assert.True(EndScene(scene));
		Assert.Contains("\"partnerCharaId\":4", _server.Received("user/set_clubroom_chara_id").Last().Json);
	}

	[Fact]
	public void CostumeChangeIsSentAndApplied()
	{
		_server.SetAnswer("chara/change_costume", "{\"costumeId\":10402}");
		var scene = Start<CostumeScene>(SceneArg.Costume_CharaId, 1, s =>
		{
			Held<CostumePopUpWindowView>(s, "_popUpWindow");
			Rows<ObjectDetail>(Ui.Get<CostumeListView>(s, "_costumeListView").CostumeScrollManager);
		});
		var popup = Ui.Get<CostumePopUpWindowView>(scene, "_popUpWindow");

		// The ?. skips rows without a costume record, such as the chara headers.
		Tap(Ui.Get<CostumeListView>(scene, "_costumeListView"), d => d.GetParamObject<MasterCostumeRecord>()?.costumeId == 10402);
		Assert.Equal("[Uniform2]に変更します", Ui.Get<Text>(popup, "_windowText").text);
		// Confirming only changes the choice; the request is sent when the scene ends.
		Ui.Get<Button>(popup, "_trueButton").onClick.Invoke();

		Assert.True(EndScene(scene));
		Assert.Contains("\"costumeId\":10402", _server.Received("chara/change_costume").Single().Json);
		Assert.Equal(10402, GlobalData.Instance.CharaList.GetChara(1).CostumeId);
	}

	[Fact]
	public void LeaderSkillAnswerSplitsFieldAndBenchSkills()
	{
		_server.SetAnswer("chara/change_leader_skill", "{\"charaId\":1,\"skillIds\":[12,11,13]}");
		// With 2 field skills, the answer's skillIds [12,11,13] become field skill 1 = 12, field
		// skill 2 = 11 and bench = 13, as the last assertion checks.
		AllavoSceneManager.Instance.AddSceneArg(SceneArg.Skill_FieldSkillNum, 2);
		SkillEquipView[] equips = null;
		var scene = Start<SkillScene>(SceneArg.Skill_CharaId, 1, s =>
		{
			// エディタで置かれた装着枠3つ
			equips = Enumerable.Range(0, 3).Select(i => { var e = FrameStepper.Create<SkillEquipView>(); e.gameObject.AddComponent<Button>(); return e; }).ToArray();
			Ui.Set(s, "_equipSkill", equips);
			Held<SkillPopUpWindowView>(s, "_popUpWindow");
			foreach (var list in new[] { "_fieldSkillListView", "_benchSkillListView" })
				Rows<ObjectDetail>(Ui.Get<SkillListView>(s, list).ContentsScrollManager);
		});
		var popup = Ui.Get<SkillPopUpWindowView>(scene, "_popUpWindow");
		// Slot 2 starts selected because the edited signin left field skill 2 empty.
		Assert.True(Ui.Get<GameObject>(equips[1], "_selectedObject").activeSelf);

		// 空いている2枠目に装着: 確認は1つだけの表示
		Tap(Ui.Get<SkillListView>(scene, "_fieldSkillListView"), d => d.GetParamObject<MasterSkillRecord>()?.SkillId == 12);
		// Equipping into an empty slot shows the single-skill view of the confirm popup.
		Assert.True(Ui.Get<ObjectDetail>(popup, "_skillOneView").gameObject.activeSelf);
		Ui.Get<Button>(popup, "_trueButton").onClick.Invoke();
		Assert.Equal("Focus", Ui.Get<Text>(equips[1], "_nameText").text);
		// Tapping slot 3 moves the selection there.
		equips[2].GetComponent<Button>().onClick.Invoke();
		Assert.True(Ui.Get<GameObject>(equips[2], "_selectedObject").activeSelf);

		Assert.True(EndScene(scene));
		// The request carries the skill ids as one comma-joined string, 11,12,13, not as a JSON
		// array.
		Assert.Contains("\"skillIds\":\"11,12,13\"", _server.Received("chara/change_leader_skill").Single().Json);
		var chara = GlobalData.Instance.CharaList.GetChara(1);
		// The chara takes the answer's order, not the request's.
		Assert.Equal(new[] { 12, 11, 13 }, new[] { chara.FieldSkill_1.SkillId, chara.FieldSkill_2.SkillId, chara.BenchSkill.SkillId });
	}

	[Fact]
	public void AutoEditIsSentWithAllTeamsAndSetsTheTotalStatus()
	{
		var scene = Scene<TeamEditScene>();
		// LocalTeamEdit must exist before the scene's team is set, since the change flag lives
		// there.
		LocalTeamEdit.CreateInstance();
		var team = GlobalData.Instance.TeamList.GetTeamByTeamId(1);
		scene.SetNowTeam(team.Response);
		var autoEdit = new AutoEdit(team.Response);
		autoEdit.SetAutoTeam(EditType.Shoot);
		scene.SetNowTeam(autoEdit.GetEditTeam());
		Assert.True(LocalTeamEdit.Instance.ChangeFlag);

		// The team in GlobalData already shows the edit: the three named members, and 8 mob slots
		// for chara 10001.
		var edited = GlobalData.Instance.TeamList.GetTeamByTeamId(1);
		Assert.Equal(new[] { 1, 4, 18 }, edited.MemberCharaIdList.Where(id => id < Define.MOB_CHARACTER_START_ID).OrderBy(id => id));
		Assert.Equal(8, edited.MemberCharaIdList.Count(id => id == 10001));
		// The answer echoes the edited team, so the team stored after saving matches it.
		_server.SetAnswer("team/team_edit", "{\"teamResponses\":[" + JsonUtility.ToJson(edited.Response) + "]}");
		scene.EndTeamEdit();
		// The edit has ended once LocalTeamEdit's instance is gone.
		Assert.True(FrameStepper.RunUntil(() => LocalTeamEdit.IsInstanceNull(), 600));
		// The request's teams field is a JSON string whose first team is team 1.
		Assert.StartsWith("[{\"teamId\":1,", JsonUtility.FromJson<TeamEditAPIRequest>(_server.Received("team/team_edit").Single().Json).teams);

		// 自分に効くシュート+5のスキル持ちはスキル枠に入る
		var total = GlobalData.Instance.TeamList.GetTeamByTeamId(1).GetTeamTotalStatusData();
		Assert.Equal(5, total.TotalShoot - total.TotalDribble);
		// The overall total is the sum of the four totals.
		Assert.Equal(total.TotalShoot + total.TotalDribble + total.TotalPass + total.TotalDefense, total.TotalStatus);
	}

	[Fact]
	public void AfterASortOnlyPlacedMembersAreLocked()
	{
		foreach (var id in new[] { 1, 4, 18 }) Download("assetbundle/chara_icon_" + id.ToString("D5") + ".unity3d");
		var team = GlobalData.Instance.TeamList.GetTeamByTeamId(1).Response;
		// Emptying the third member slot leaves Rin unplaced, so only Aoi and Hina should be
		// locked.
		team.memberCharaId3 = 0;
		var scene = Scene<TeamEditScene>();
		LocalTeamEdit.CreateInstance();
		Ui.Get<FooterInfoBar>(scene, "_footerInfoBar").Initialize("TeamEdit");
		// ポジションページのフィールド11枠とベンチ3枠 (枠が持つページの写しのシーンは動かさない)
		var view = Ui.Get<PositionEditView>(scene, "_positionEditView");
		// Eleven field slots and three bench slots, as on the position page.
		Ui.Set(view, "_dropMainFieldArray", Enumerable.Range(0, 11).Select(i => FrameStepper.Create<DropFieldPosition>()).ToArray());
		Ui.Set(view, "_dropBenchFieldArray", Enumerable.Range(0, 3).Select(i => FrameStepper.Create<DropFieldPosition>()).ToArray());
		foreach (var copy in UnityEngine.Object.FindObjectsOfType<TeamEditScene>()) copy.enabled = false;
		scene.SetNowTeam(team);
		scene.TransitionTeamEditType(TeamEditStateType.PositionEdit);
		var rows = Ui.Get<GameObject>(view, "_charaListContents");
		// The list is ready once it holds one row for each of the three charas.
		Assert.True(FrameStepper.RunUntil(() => rows.transform.childCount == 3, 600));

		// 並び替えで行が別のキャラになっても、ロックは配置済みのAoiとHinaだけ
		Func<int[]> locked = () => rows.GetComponentsInChildren<CharaStatusView>().Where(r => Ui.Get<GameObject>(r, "_lockObject").activeSelf).Select(r => r.GetCharaId()).OrderBy(id => id).ToArray();
		Assert.Equal(new[] { 1, 4 }, locked());
		view.OnSortOrder();
		Assert.Equal(new[] { 1, 4 }, locked());
	}

	[Fact]
	public void StrategyPointsUpToTheSlidersMaximumAreSent()
	{
		// Three unused points, with shoot at 5.
		GlobalData.Instance.UpdateStrategy(new StrategyResponse { strategyPoint = 3, strategyShoot = 5, strategyDribble = 2, strategyPass = 1, strategyDefense = 1 });
		var popup = FrameStepper.Create<StrategyParamPopUpView>();
		var views = new[] { "_strategyParamShoot", "_strategyParamDribble", "_strategyParamPass", "_strategyParamDefense" }.Select(f => Ui.Get<StrategyParamView>(popup, f)).ToArray();
		foreach (var view in views)
		{
			// Each param view gets an AreaNumSelect child holding down and up buttons named as on
			// the real view.
			var area = new GameObject("AreaNumSelect");
			area.transform.SetParent(view.transform, false);
			new GameObject("ButtonValueDown", typeof(Button)).transform.SetParent(area.transform, false);
			new GameObject("ButtonValueUp", typeof(Button)).transform.SetParent(area.transform, false);
		}
		popup.Init();
		popup.Open(false);

		// スライダーの最大は現在の最大値 + 未使用ポイント、上げられるのは未使用ポイントまで
		var shoot = Ui.Get<Slider>(views[0], "_valueSlider");
		// The maximum is 5 + 3 = 8, and the window shows the 3 unused points.
		Assert.Equal(8, shoot.maxValue);
		Assert.Equal("3", Ui.Get<Text>(popup, "_windowText").text);
		// Moving shoot to 8 uses all three points: 0 remain, +3 is shown and the up button is
		// hidden.
		shoot.value = 8;
		views[0].OnValueChanged();
		Assert.Equal("0", Ui.Get<Text>(popup, "_windowText").text);
		Assert.Equal("+3", Ui.Get<Text>(views[0], "_plusValueText").text);
		Assert.False(views[0].UpBotton.gameObject.activeSelf);

		_server.SetAnswer("strategy/update", "{\"strategy\":{\"strategyPoint\":0,\"strategyShoot\":8,\"strategyDribble\":2,\"strategyPass\":1,\"strategyDefense\":1,\"strategyShootRate\":1.1}}");
		Ui.Get<Button>(popup, "_trueButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => !popup.gameObject.activeSelf, 600));
		var request = JsonUtility.FromJson<StrategyUpdateAPIRequest>(_server.Received("strategy/update").Single().Json);
		// The request carries the increments (3, 0, 0, 0), not the new totals.
		Assert.Equal(new[] { 3, 0, 0, 0 }, new[] { request.strategyShoot, request.strategyDribble, request.strategyPass, request.strategyDefense });
		// The stored strategy comes from the answer: shoot 8, no points left.
		Assert.Equal(8, GlobalData.Instance.Strategy.StrategyShoot);
		Assert.Equal(0, GlobalData.Instance.Strategy.StrategyPoint);
	}

	private static int[] Shown(ItemListView list)
	{
		// The shown object ids in index order; 0 entries are dropped, and chara headers appear as
		// negative chara ids.
		return Ui.Get<System.Collections.Generic.Dictionary<int, RewardObject>>(list, "_objectIndex").OrderBy(p => p.Key).Select(p => p.Value.objectId).Where(id => id != 0).ToArray();
	}

	[Fact]
	public void ItemListByCategoryWithCharaHeadersAndFilter()
	{
		var list = FrameStepper.Create<ItemListView>();
		Rows<ItemView>(Ui.Get<ScrollManager>(list, "_scrollManager"));
		Rows<ItemCharaFilterView>(Ui.Get<ScrollManager>(Ui.Get<ItemCharaFilterListView>(list, "_itemCharaFilterListView"), "_scrollManager"));
		list.Initialize(RewardObjectResponse.OBJECT_TYPE_COSTUME);

		// 衣装はキャラごとに見出し (負のキャラID) を挟む
		Assert.Equal(new[] { -1, 10401, 10402, -4, 40401, -18, 180401 }, Shown(list));
		Assert.Contains(list.GetComponentsInChildren<ItemView>(true), v => Ui.Get<Text>(v, "_backText").text == "Hina");
		// Filtering by chara 4 leaves Hina's costume without a header.
		list.SetFilter(RewardObjectResponse.OBJECT_TYPE_COSTUME, 4);
		Assert.Equal(new[] { 40401 }, Shown(list));

		// スキルはキャラ、レアリティ、種類、IDの順
		list.SetCategory(RewardObjectResponse.OBJECT_TYPE_SKILL);
		Assert.Equal(new[] { -1, 11, 12, 13, -4, 41 }, Shown(list));
		list.SetCategory(RewardObjectResponse.OBJECT_TYPE_ITEM);
		// Only item 2 is owned, so item 1 is not listed.
		Assert.Equal(new[] { 2 }, Shown(list));
		Assert.False(Ui.Get<GameObject>(list, "_noneObject").activeSelf);
		// No recovery items are owned, so the list is empty and the none object is shown.
		list.SetCategory(RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM);
		Assert.Empty(Shown(list));
		Assert.True(Ui.Get<GameObject>(list, "_noneObject").activeSelf);
	}

	[Fact]
	public void BookListsOwnedAndUnownedEntries()
	{
		var list = FrameStepper.Create<BookListView>();
		Rows<BookView>(Ui.Get<ScrollManager>(list, "_scrollManager"));
		Rows<BookCharaFilterView>(Ui.Get<ScrollManager>(Ui.Get<BookCharaFilterListView>(list, "_itemCharaFilterListView"), "_scrollManager"));
		list.Initialize(RewardObjectResponse.OBJECT_TYPE_COSTUME);

		// 衣装: 持っている4着と持っていない夏服
		Assert.Equal("4", Ui.Get<Text>(list, "_nowNumText").text);
		Assert.Equal("/5", Ui.Get<Text>(list, "_maxNumText").text);
		// Picks the only active entry with the given object id; headers use the negative chara id,
		// as for Hina below.
		Func<int, BookView> entry = id => list.GetComponentsInChildren<BookView>(true).Single(v => v.gameObject.activeSelf && Ui.Get<int>(v, "_objectId") == id);
		Assert.True(Ui.Get<GameObject>(entry(40401), "_onObject").activeSelf);
		Assert.True(Ui.Get<GameObject>(entry(40701), "_hatenaObject").activeSelf);
		Assert.Equal("Hina", Ui.Get<Text>(entry(-4), "_backText").text);

		list.SetCategory(RewardObjectResponse.OBJECT_TYPE_ITEM);
		Assert.Equal("1", Ui.Get<Text>(list, "_nowNumText").text);
		Assert.Equal("/2", Ui.Get<Text>(list, "_maxNumText").text);
		// Item 1 is not owned and shows as unknown; item 2 is owned.
		Assert.True(Ui.Get<GameObject>(entry(1), "_hatenaObject").activeSelf);
		Assert.False(Ui.Get<GameObject>(entry(2), "_hatenaObject").activeSelf);

		// 5つ目のタブはキーアイテム (種別10)
		list.SetCategory(RewardObjectResponse.OBJECT_TYPE_KEY_ITEM);
		// No key items exist, so the maximum is 0.
		Assert.Equal("/0", Ui.Get<Text>(list, "_maxNumText").text);
	}

	[Fact]
	public void AlbumLoadEventUnlocksReadEventsForTheirCharas()
	{
		// イベント12はAoiの話、イベント13はHinaの話 (イベント自体のシナリオ、既読)
		GlobalData.Instance.ScenarioList.UpdateScenarios(new[] { "400120101,1", "400130401,1" });
		// The second column gives each scenario's chara: 1 for event 12's scenario, 4 for event
		// 13's.
		Master("m_scenario", "400120101\t1\tCup day\t", "400130401\t4\tCamp night\t");
		Master("m_scenario_cg", "400130401\t1301,1302");
		// Event 12 is mapped to Aoi and Hina, event 13 to Aoi and Rin; only event 13 names a
		// scenario.
		_server.SetAnswer("album/load_event", "{\"events\":[{\"eventId\":12,\"eventName\":\"Spring Cup\"},{\"eventId\":13,\"eventName\":\"Summer Camp\",\"scenarioId\":400130401}],"
			+ "\"eventMapInfos\":[{\"eventId\":12,\"charaId1\":1,\"charaId2\":4},{\"eventId\":13,\"charaId1\":1,\"charaId2\":18}]}");
		// These tables are written empty.
		foreach (var file in new[] { "m_story", "m_story_part", "m_story_chapter", "m_story_episode", "m_voice" }) Master(file);
		Background(BgBaseId.Corridor);
		var scene = FrameStepper.Create<AlbumScene>();
		Rows<AlbumCategoryDetailIcon>(Ui.Get<ScrollManager>(Ui.Get<AlbumCategoryListView>(scene, "_categoryListView"), "_scrollManager"));
		Rows<AlbumContentsView>(Ui.Get<ScrollManager>(Ui.Get<AlbumContentsListView>(scene, "_contentsListView"), "_contentsScrollManager"));
		Ui.Get<Image>(scene, "_cgImage").gameObject.AddComponent<Button>();
		FrameStepper.Step();
		Assert.True(FrameStepper.RunUntil(() => !Loading.Instance.IsLoading, 3000));
		// The request lists the event ids as one string, 12,13.
		Assert.Contains("\"eventIds\":\"12,13\"", _server.Received("album/load_event").Single().Json);

		// 参加していない部員にも、既読のイベントシナリオならそのイベントが開く
		var contents = Ui.Get<System.Collections.Generic.Dictionary<int, AlbumContent>>(scene, "_contentDictionary");
		// The event names under the chara's child named イベント.
		Func<int, string[]> events = charaId => contents[charaId].Children.Single(c => c.Name == "イベント").Children.Select(c => c.Name).ToArray();
		Assert.Equal(new[] { "Spring Cup", "Summer Camp" }, events(1));
		// Hina is given only Summer Camp, not Spring Cup, though the map pairs her with event 12.
		Assert.Equal(new[] { "Summer Camp" }, events(4));
		Assert.Equal(new[] { "Summer Camp" }, events(18));
		// Rin's first category and its first entry; Summer Camp is her only event.
		var camp = contents[18].Children[0].Children[0];
		Assert.Equal(400130401, camp.ScenarioList.Single().ScenarioId);
		// The CG ids come from the m_scenario_cg row for 400130401.
		Assert.Equal(new[] { 1301, 1302 }, camp.CGList);
	}

	[Fact]
	public void EmblemIsSetForTheUserAndNewFlagsAreClearedOnLeaving()
	{
		Master("m_emblem", "1\tRookie\tFirst match\t1\t1\t1\t\t", "2\tCaptain\tTen wins\t2\t1\t10\t\t");
		GlobalData.Instance.EmblemList.UpdateEmblems(new[] { new EmblemResponse { emblemId = 1 }, new EmblemResponse { emblemId = 2, newFlag = 1 } });
		// Emblem 1 is in use and emblem 2 is still flagged new.
		GlobalData.Instance.UpdateUserEmblem(new UserEmblemResponse { emblemId = 1 });
		var detail = FrameStepper.Create<EmblemDetailView>();
		var sprites = new EmblemSpriteStorage();
		sprites.LoadSprites();
		detail.Init(sprites);

		_server.SetAnswer("emblem/set_user", "{\"userEmblem\":{\"emblemId\":2}}");
		detail.SetEmblem(2, GlobalData.Instance.EmblemList.GetEmblem(2));
		detail.UpdatePopUp(true);
		Assert.Equal("Ten wins", Ui.Get<Text>(detail, "_windowText").text);
		// For an emblem not in use, the confirm button reads 変更 and sends emblem/set_user.
		Assert.Equal("変更", Ui.Get<Text>(detail, "_trueText").text);
		Ui.Get<Button>(detail, "_trueButton").onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => GlobalData.Instance.UserEmblem.EmblemId == 2, 600));
		// The request names the emblem as setEmblemId.
		Assert.Contains("\"setEmblemId\":2", _server.Received("emblem/set_user").Single().Json);
		Assert.True(Ui.Get<PopUpWindow>(detail, "_confirmWindow").gameObject.activeSelf);
		detail.SetEmblem(2, GlobalData.Instance.EmblemList.GetEmblem(2));
		// Showing the emblem now in use turns the button into 設定中 and disables it.
		Assert.Equal("設定中", Ui.Get<Text>(detail, "_trueText").text);
		Assert.False(Ui.Get<Button>(detail, "_trueButton").interactable);

		// 画面を出る時に見た印を付ける
		_server.SetAnswer("emblem/new_look", "{\"emblems\":[{\"emblemId\":1},{\"emblemId\":2}]}");
		// The scene is not started; OnSceneEnd alone sends emblem/new_look.
		Scene<EmblemScene>().OnSceneEnd();
		// Emblem 2's new flag is cleared once the answer is applied.
		Assert.True(FrameStepper.RunUntil(() => GlobalData.Instance.EmblemList.GetEmblem(2).NewFlag == 0, 600));
		Assert.Single(_server.Received("emblem/new_look"));
	}

	private static void Download(string path)
	{
		// Files go under persistentDataPath in the download folder; the directory is created
		// first, since File.WriteAllText does not create it.
		path = Path.Combine(Application.persistentDataPath, ApplicationConfig.DownloadFilePath + path);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, "");
	}

	private static void Background(BgBaseId bg) { Background(BgAssetManager.Instance.GetBgId(bg)); }

	/// <summary>
	/// The id is padded to five digits, so 3 becomes background_00003.
	/// </summary>
	private static void Background(int bgId) { Download("assetbundle/background_" + bgId.ToString("D5") + ".unity3d"); }

	[Fact]
	public void MembersAreListedByYearAndOpenTheirPage()
	{
		foreach (var id in new[] { 1, 4, 18 }) Download("assetbundle/chara_bustup_" + id.ToString("D5") + ".unity3d");
		Background(BgBaseId.Classroom);
		var scene = FrameStepper.Create<ClubMemberListScene>();
		AllavoSceneManager.Instance.SetActiveScene(scene);
		// エディタで置かれたタブ (Background/Checkmark とラベル) とページの元
		var tab = Ui.Get<GameObject>(scene, "_tabObject");
		tab.AddComponent<Toggle>().isOn = true;
		var back = new GameObject("Background", typeof(Image));
		back.transform.SetParent(tab.transform, false);
		new GameObject("Checkmark", typeof(Image)).transform.SetParent(back.transform, false);
		new GameObject("Label", typeof(Text)).transform.SetParent(tab.transform, false);
		var template = FrameStepper.Create<ClubMemberListPage>();
		template.gameObject.AddComponent<ScrollRect>();
		Ui.Set(template, "_charaCellObject", Tappable(Ui.Prefab<ClubMemberListItemChara>()));
		// The page template is a started ClubMemberListPage whose chara cell is a tappable item
		// prefab.
		Ui.Set(scene, "_scrollAreaObject", template.gameObject);
		FrameStepper.Step();
		Assert.True(FrameStepper.RunUntil(() => !Loading.Instance.IsLoading, 3000));

		// 学年ごとのページに所持順で並ぶ (一年生: Aoi, Rin / 二年生: Hina)、初めは一年生のタブ
		var pages = Ui.Get<System.Collections.Generic.Dictionary<int, ClubMemberListPage>>(scene, "_pages");
		Func<int, string[]> names = year => pages[year].GetComponentsInChildren<ClubMemberListItemChara>().Select(c => Ui.Get<Text>(c, "_charaNameText").text).ToArray();
		// Pages are keyed by school year; Aoi and Rin are in year 1 and Hina in year 2.
		Assert.Equal(new[] { "Aoi", "Rin" }, names(1));
		Assert.Equal(new[] { "Hina" }, names(2));
		var tabs = Ui.Get<GameObject>(scene, "_tabBar").GetComponentsInChildren<Toggle>();
		Assert.Equal(new[] { "一\n年\n生", "二\n年\n生" }, tabs.Select(t => t.GetComponentInChildren<Text>().text));
		// The year 1 page is shown first.
		Assert.True(pages[1].gameObject.activeSelf && !pages[2].gameObject.activeSelf);

		// タブの切り替え (トグルグループが片方を切る)
		tabs[1].isOn = true;
		tabs[0].isOn = false;
		Assert.True(pages[2].gameObject.activeSelf && !pages[1].gameObject.activeSelf);
		// The footer text changes with the tab.
		Assert.Equal("ゲーム内で出会った二年生部員の一覧です。", Ui.Get<Text>(Ui.Get<FooterInfoBar>(scene, "_footerInfoBar"), "_infoText").text);

		var hina = pages[2].GetComponentInChildren<ClubMemberListItemChara>();
		// Tapping waits until the chara image has loaded.
		Assert.True(FrameStepper.RunUntil(() => Ui.Get<bool>(hina, "_loadedCharaImage"), 600));
		hina.GetComponent<Button>().onClick.Invoke();
		Assert.True(FrameStepper.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Clubmember", 600));
		// The tapped chara's id is passed to the Clubmember scene as its argument.
		Assert.Equal(4, AllavoSceneManager.Instance.GetSceneArg(SceneArg.ClubMember_CharaId, 0));
	}
}
