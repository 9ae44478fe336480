// Stand-in for Unity's engine: SceneManager and Scene. Loads record the active scene's name; no content is built.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal Scene(string name) { this.name = name; }
		public string name { get; }
	}

	public static class SceneManager
	{
		static Scene _active = new Scene("");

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
			if (mode != LoadSceneMode.Single) return;
			_active = new Scene(sceneName);
			Engine.UnloadScene = true;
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
			_active = new Scene("");
		}
	}
}
