/*
 * Hosts each self-checking integration component on a fresh GameObject and steps frames until its
 * reports arrive. It then checks the shared IntegrationTest.Results list, which the constructor
 * clears. Thread and file runs also wait for ThreadManager to have no tasks left. Fixture files
 * are written before each run and deleted in finally blocks, and Dispose clears the freeze and
 * offset set by the time test. The last tests pin down coroutine frame timing and JsonUtility's
 * handling of null collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Amazing;
using UnityEngine;
using Xunit;

// The maker's framework (threads, local files, audio, time) and the engine's life cycle, driven by the frame stepper.
public class FrameworkTests : IDisposable
{
	public FrameworkTests()
	{
		FrameStepper.Reset();
		IntegrationTest.Results.Clear();
	}

	public void Dispose()
	{
		TimeUtil.SetTimeFreeze(0);
		TimeUtil.SetTimeOffset(0);
		FrameStepper.Reset();
	}

	// Worker threads run in real time: give each frame a moment.
	private static void RunUntil(Func<bool> done)
	{
		// Each frame sleeps at least a millisecond, so 5000 frames give worker threads several
		// real seconds to finish.
		Assert.True(FrameStepper.RunUntil(() => { Thread.Sleep(1); return done(); }, 5000));
	}

	private static void AssertPasses(int count)
	{
		// Every result must have passed and the count must match exactly, so an extra or missing
		// report fails too.
		Assert.DoesNotContain(IntegrationTest.Results, r => !r.passed);
		Assert.Equal(count, IntegrationTest.Results.Count);
	}

	[Fact]
	public void ThreadIntegrationTestEndsOnTheMainThreadWithTheWorkersCount()
	{
		var test = new GameObject("ThreadIntegrationTest").AddComponent<ThreadIntegrationTest>();
		RunUntil(() => IntegrationTest.Results.Count == 2);

		AssertPasses(2);
		// The first result has no test object and the second carries the component's own
		// GameObject. The worker thread's value 99 must reach the private field.
		Assert.Null(IntegrationTest.Results[0].testObject);
		Assert.Same(test.gameObject, IntegrationTest.Results[1].testObject);
		Assert.Equal(99, typeof(ThreadIntegrationTest).GetField("ThreadTestValue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(test));
		Assert.Equal(0, ThreadManager.TaskNum);
	}

	[Theory]
	[InlineData(LocalFileIntegrationTest.TestMode.READ, false, 4)]
	[InlineData(LocalFileIntegrationTest.TestMode.READ, true, 5)]
	[InlineData(LocalFileIntegrationTest.TestMode.WRITE, false, 2)]
	[InlineData(LocalFileIntegrationTest.TestMode.WRITE, true, 2)]
	public void LocalFileIntegrationTestReadsAndWritesTheFixtures(LocalFileIntegrationTest.TestMode mode, bool isAsync, int passes)
	{
		string root = Path.Combine(Application.persistentDataPath, "TestData");
		Directory.CreateDirectory(Path.Combine(root, "Image"));
		Directory.CreateDirectory(Path.Combine(root, "Data"));
		Directory.CreateDirectory(Path.Combine(root, "Text"));
		// 3x2 の PNG (ヘッダーまで)
		File.WriteAllBytes(Path.Combine(root, "Image/201.png"), new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 3, 0, 0, 0, 2, 8, 6, 0, 0, 0 });
		File.WriteAllBytes(Path.Combine(root, "Data/test_data"), Enumerable.Range(0, 10).Select(i => (byte)i).ToArray());
		File.WriteAllText(Path.Combine(root, "Text/text_data.txt"), "1.インテグレーションテスト,2.改行,3.終了");
		File.WriteAllText(Path.Combine(root, "Text/text_data.csv"), string.Join("\n",
			"int\tfloat\tstring\tdatetime\tcomma\tdouble_quotes",
			"1\t1.1\taaa\t2016/04/25 00:00:00\t1,2,3\t\"かにかに\"",
			"2\t1.2\tにほんご\t2016/04/26 00:00:00\t|1,2,3|\tひとつだけ\"があるパターン",
			"3\t1.3\t日本語\t2016/04/27 23:59:59\t|1,2,3||4,5,6|\t\"にほんご\"と\"英語\""));
		// 前回の書き込みテストが残したファイル (テストは消してから書く)
		foreach (var name in new[] { "write_test_data_from_", "write_async_test_data_from_" })
			foreach (var kind in new[] { "byte", "string" }) File.WriteAllText(Path.Combine(root, "Text", name + kind + ".txt"), "old");
		// One cube per mode; the loaded image becomes its material's texture, and isAsync picks
		// which cube is checked.
		var cubes = new[] { "Cube", "CubeAsync" }.Select(n => new GameObject(n).AddComponent<MeshRenderer>()).ToArray();
		foreach (var cube in cubes) cube.material = Resources.Load<Material>("Default-Material");
		try
		{
			var test = new GameObject("LocalFileIntegrationTest").AddComponent<LocalFileIntegrationTest>();
			test.mode = mode;
			test.isAsync = isAsync;
			// Waits for at least the expected number of results and for every worker task to end
			// before any file is read back.
			RunUntil(() => IntegrationTest.Results.Count >= passes && ThreadManager.TaskNum == 0);

			AssertPasses(passes);
			if (mode == LocalFileIntegrationTest.TestMode.READ)
			{
				var sprite = IntegrationTest.Results.First(r => r.testObject != null).testObject.GetComponent<SpriteRenderer>().sprite;
				Assert.Equal(new Rect(0, 0, 3, 2), sprite.rect);
				Assert.Equal("201.png", cubes[isAsync ? 1 : 0].material.mainTexture.name);
			}
			else
			{
				// Both the byte and string writers must replace the old content with the same
				// three-line text.
				string prefix = isAsync ? "write_async_test_data_from_" : "write_test_data_from_";
				foreach (var kind in new[] { "byte", "string" })
					Assert.Equal("あいうえお\n123かきくabc\nkdlvhna;lkh:", File.ReadAllText(Path.Combine(root, "Text", prefix + kind + ".txt")));
			}
		}
		finally
		{
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void CriAudioIntegrationTestRunsTheWholeSequence()
	{
		string dir = CriWare.streamingAssetsPath;
		Directory.CreateDirectory(dir);
		var files = new[] { "Allavo.acf", "bgm.acb", "se.acb", "voice.acb", "voice.awb" }.Select(f => Path.Combine(dir, f)).ToArray();
		foreach (var file in files) File.WriteAllBytes(file, new byte[0]);
		var errors = new List<string>();
		Application.logMessageReceived += (condition, stack, type) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(condition); };
		// Voice volume starts at 0.5, so reading 1 afterwards shows that the sequence changed it.
		CriAtomExCategory.SetVolume("VOICE", 0.5f);
		try
		{
			new GameObject("CriAudioIntegrationTest").AddComponent<CriAudioIntegrationTest>();
			FrameStepper.Step();

			Assert.Empty(errors);
			AssertPasses(1);
			Assert.Equal(1f, CriAtomExCategory.GetVolume("VOICE"));
		}
		finally
		{
			foreach (var file in files) File.Delete(file);
		}
	}

	[Fact]
	public void TimeUtilDailyAndWeeklyBoundariesFollowTheOffsetAndTheFreeze()
	{
		// 凍結: 月曜 4:00 の 1 秒前と、その時刻
		var monday = new DateTimeOffset(new DateTime(2016, 4, 25, 4, 0, 0, DateTimeKind.Local));
		// Because the frozen moment is returned as-is, the one-hour offset has no effect while the
		// clock is frozen. One second before 4:00 still belongs to the previous day.
		TimeUtil.SetTimeOffset(3600);
		TimeUtil.SetTimeFreeze(monday.ToUnixTimeSeconds() - 1);
		var now = TimeUtil.GetNowDateTime();
		Assert.Equal(monday.AddSeconds(-1), now);
		Assert.Equal("2016-04-24", TimeUtil.GetDaily(now));
		Assert.Equal(monday, TimeUtil.GetNextDailyDateTime(now));
		Assert.Equal(monday, TimeUtil.GetNextWeeklyDateTimeOffset(now, Allavo.Core.Define.DAILY_INTERVAL_TIME));
		Assert.False(TimeUtil.IsSameDaily(TimeUtil.GetNowUnixTime(), monday.ToUnixTimeSeconds()));

		// From exactly 4:00 a new day and week begin, so the next boundaries move on by one and
		// seven days, and 23:59:59 later is still the same day.
		TimeUtil.SetTimeFreeze(monday.ToUnixTimeSeconds());
		now = TimeUtil.GetNowDateTime();
		Assert.Equal("2016-04-25", TimeUtil.GetDaily(now));
		Assert.Equal(monday.AddDays(1), TimeUtil.GetNextDailyDateTime(now));
		Assert.Equal(monday.AddDays(7), TimeUtil.GetNextWeeklyDateTimeOffset(now, Allavo.Core.Define.DAILY_INTERVAL_TIME));
		Assert.True(TimeUtil.IsSameDaily(TimeUtil.GetNowUnixTime(), monday.AddHours(23).AddSeconds(59 * 60 + 59).ToUnixTimeSeconds()));

		// オフセット: 端末時刻を次の週替わりの 1 分後へ
		TimeUtil.SetTimeFreeze(0);
		var real = DateTimeOffset.Now;
		var nextWeekly = TimeUtil.GetNextWeeklyDateTimeOffset(real, Allavo.Core.Define.DAILY_INTERVAL_TIME);
		// The offset covers the seconds up to the next weekly boundary, rounded up, plus 60.
		// Rounding and clock ticks between reads explain the 60 to 62 range.
		TimeUtil.SetTimeOffset((float)Math.Ceiling((nextWeekly - real).TotalSeconds) + 60);
		now = TimeUtil.GetNowDateTime();
		Assert.InRange((now - nextWeekly).TotalSeconds, 60, 62);
		Assert.Equal(DayOfWeek.Monday, now.DayOfWeek);
		Assert.Equal(nextWeekly.ToString("yyyy-MM-dd"), TimeUtil.GetDaily(now));
		Assert.False(TimeUtil.IsSameDaily(real.ToUnixTimeSeconds(), TimeUtil.GetNowUnixTime()));
		Assert.Equal(nextWeekly.AddDays(1), TimeUtil.GetNextDailyDateTime(now));
		Assert.Equal(nextWeekly.AddDays(7), TimeUtil.GetNextWeeklyDateTimeOffset(now, Allavo.Core.Define.DAILY_INTERVAL_TIME));
	}

	/// <summary>
	/// Logs the frame number at each step across a timed wait, a directly yielded iterator and one
	/// started through StartCoroutine.
	/// </summary>
	private class Steps : MonoBehaviour
	{
		public readonly List<string> Log = new List<string>();

		IEnumerator Start()
		{
			Log.Add("start " + Time.frameCount);
			yield return new WaitForSeconds(0.5f);
			Log.Add("waited " + Time.frameCount);
			yield return Inner("nested");
			Log.Add("back " + Time.frameCount);
			yield return StartCoroutine(Inner("started"));
			Log.Add("end " + Time.frameCount);
		}

		IEnumerator Inner(string name)
		{
			yield return null;
			Log.Add(name + " " + Time.frameCount);
		}
	}

	[Fact]
	public void CoroutineWaitsForSecondsAndRunsNestedRoutines()
	{
		var steps = new GameObject("Steps").AddComponent<Steps>();
		// Fifteen frames stay inside the half-second wait, so only the start entry is logged.
		FrameStepper.Step(15);
		Assert.Equal(new[] { "start 1" }, steps.Log);

		FrameStepper.Step(5);
		// The wait ends on frame 16. Each inner yield null costs one frame, and the caller resumes
		// on the same frame the inner routine finishes, whether yielded directly or through
		// StartCoroutine.
		Assert.Equal(new[] { "start 1", "waited 16", "nested 17", "back 17", "started 18", "end 18" }, steps.Log);
	}

	[Serializable]
	public class Item
	{
		public int[] ids;
	}

	[Serializable]
	public class Holder
	{
		public int[] numbers;
		public List<string> names;
		public Item item;
		public Item[] items;
		[SerializeField] private string[] _tags = null;
		private string[] _notSerialized = null;
		public string[] Tags { get { return _tags; } }
		public string[] NotSerialized { get { return _notSerialized; } }
	}

	[Fact]
	public void JsonUtilityLeavesNoNullArraysListsOrClasses()
	{
		var holder = JsonUtility.FromJson<Holder>("{\"numbers\":null,\"items\":[{}]}");

		// Every serialized array, list and nested class comes back empty instead of null, even one
		// sent as JSON null, while the unserialized private field stays null.
		Assert.Empty(holder.numbers);
		Assert.Empty(holder.names);
		Assert.Empty(holder.item.ids);
		Assert.Empty(Assert.Single(holder.items).ids);
		Assert.Empty(holder.Tags);
		Assert.Null(holder.NotSerialized);
		// ToJson writes the empty defaults back, lists _tags under its field name and leaves out
		// the unserialized field.
		Assert.Equal("{\"numbers\":[],\"names\":[],\"item\":{\"ids\":[]},\"items\":[{\"ids\":[]}],\"_tags\":[]}", JsonUtility.ToJson(holder));
	}
}
