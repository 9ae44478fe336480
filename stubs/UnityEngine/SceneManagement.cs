// Stand-in for Unity's engine: SceneManager and Scene. Loads record the active scene's name; no content is built.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal Scene(string name, int handle) { this.name = name; this.handle = handle; }
		public string name { get; }
		public int handle { get; }
		public bool isLoaded { get { return name != null; } }
		public bool IsValid() { return name != null; }
		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		static Scene _active = new Scene("", 0);
		static int _handles;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		public static Scene GetActiveScene() { return _active; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new SceneLoad(sceneName, mode);
			Engine.Track(op);
			return op;
		}

		// Unity swaps scenes at the end of the frame: a single load destroys the objects not kept by DontDestroyOnLoad.
		static void Load(string sceneName, LoadSceneMode mode)
		{
			var scene = new Scene(sceneName, ++_handles);
			if (mode == LoadSceneMode.Single)
			{
				var old = _active;
				_active = scene;
				Engine.UnloadScene = true;
				activeSceneChanged?.Invoke(old, scene);
			}
			sceneLoaded?.Invoke(scene, mode);
		}

		sealed class SceneLoad : AsyncOperation
		{
			readonly string _name;
			readonly LoadSceneMode _mode;
			public SceneLoad(string name, LoadSceneMode mode) { _name = name; _mode = mode; }
			internal override bool Tick()
			{
				if (progress < 0.9f) { progress = 0.9f; return false; }
				if (!allowSceneActivation) return false;
				Load(_name, _mode);
				Finish();
				return true;
			}
		}

		internal static void ResetState()
		{
			_active = new Scene("", 0);
			sceneLoaded = null;
			activeSceneChanged = null;
		}
	}
}
