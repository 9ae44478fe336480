// Stand-in for Unity's engine: Application, Debug, PlayerPrefs, Screen, Input and the device types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		static string _dataPath, _streamingPath;
		static readonly List<string> _openedUrls = new List<string>();

		public static string persistentDataPath
		{
			get
			{
				if (_dataPath == null)
				{
					var env = Environment.GetEnvironmentVariable("ALLAVO_DATA_PATH");
					// Unless ALLAVO_DATA_PATH is set, each process gets a fresh temporary folder,
					// so saved files do not carry over between runs, unlike Unity's fixed per-app
					// folder.
					_dataPath = !string.IsNullOrEmpty(env) ? env : Path.Combine(Path.GetTempPath(), "allavo-" + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(_dataPath);
				}
				return _dataPath;
			}
		}
		/// <summary>
		/// Always Android here; Unity reports the platform the game actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		// A folder without dots, as the editor's Assets/StreamingAssets: the game cuts file names at the first dot.
		public static string streamingAssetsPath { get { return _streamingPath ?? (_streamingPath = Path.Combine(Path.GetTempPath(), "allavo-" + Guid.NewGuid().ToString("N"), "StreamingAssets")); } }
		// URLs given to OpenURL, oldest first (the device would open them in a browser).
		public static IReadOnlyList<string> openedURLs { get { return _openedUrls; } }
		public static void OpenURL(string url) { _openedUrls.Add(url); }

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			Console.WriteLine(type == LogType.Log || type == LogType.Exception ? condition : type + ": " + condition);
			if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) Console.WriteLine(stackTrace);
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		internal static void ResetState()
		{
			logMessageReceived = null;
			_openedUrls.Clear();
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always true here; Unity gives true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		static string Trace() { return new System.Diagnostics.StackTrace(2, true).ToString(); }
		public static void Log(object message) { Application.Log(Text(message), Trace(), LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Application.Log(Text(message), Trace(), LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Application.Log(Text(message), Trace(), LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static void DeleteKey(string key) { _values.Remove(key); }
		public static void DeleteAll() { _values.Clear(); }
		/// <summary>
		/// Does nothing: values live only in memory for this process, while Unity writes them to
		/// disk, so nothing persists between runs.
		/// </summary>
		public static void Save() { }
		public static void SetInt(string key, int value) { _values[key] = value; }
		public static void SetFloat(string key, float value) { _values[key] = value; }
		public static void SetString(string key, string value) { _values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return _values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}


	public static class Screen
	{
		/// <summary>
		/// These sizes can be set here, while Unity's Screen.width and Screen.height are read-only
		/// and give the real display size.
		/// </summary>
		public static int width { get; set; } = 750;
		public static int height { get; set; } = 1334;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Input holds the state a test sets: touches and the mouse.
	public static class Input
	{
		public static readonly List<Touch> touches = new List<Touch>();
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get; set; }
		public static readonly HashSet<int> mouseButtons = new HashSet<int>();
		public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
		public static readonly HashSet<int> mouseButtonsUp = new HashSet<int>();
		public static bool GetMouseButton(int button) { return mouseButtons.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseButtonsUp.Contains(button); }

		internal static void ResetState()
		{
			touches.Clear();
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
	}

}
