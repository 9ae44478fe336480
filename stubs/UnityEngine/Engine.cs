// Stand-in for Unity's engine: the player loop (messages, coroutines, destroy queue), Time and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// Not part of Unity's API: steps the player loop on the calling thread (Unity's main thread).
	public static class FrameStepper
	{
		public static void Step() { Engine.Frame(); }
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Engine.Frame(); }
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Engine.Frame();
			}
			return done();
		}
		public static void Reset() { Engine.Reset(); }
		// Work on other threads that the caller knows of (the game's worker threads): while it is pending, a frame waits for it,
		// at most a device's frame (1/30 s), as it waits for HTTP.
		public static Func<bool> Working = () => false;
		// An object as a scene holds it: the component, its serialized object and component fields filled with children.
		public static T Create<T>() where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			var c = go.AddComponent<T>();
			Resources.Fill(c, 0, false);
			go.SetActive(true);
			return c;
		}
	}

	public static class Time
	{
		internal const float Step = 1f / 30f;
		internal static readonly Stopwatch Clock = Stopwatch.StartNew();
		public static float timeScale { get; set; } = 1f;
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		/// <summary>
		/// deltaTime and unscaledDeltaTime are fixed at 1/30 s each frame, while Unity measures the
		/// real time between frames. So time, and with it every WaitForSeconds, follows the count
		/// of frames and not the wall clock: WaitForSeconds(1f) at timeScale 1 resumes after about
		/// 30 Frame calls, however fast they run.
		/// </summary>
		public static float deltaTime { get; internal set; } = Step;
		public static float unscaledDeltaTime { get; internal set; } = Step;
		public static float realtimeSinceStartup { get { return (float)Clock.Elapsed.TotalSeconds; } }
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal float _until;
		internal int _frame;
		internal bool _done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> _predicate;
		public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting { get { return !_predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> _predicate;
		public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting { get { return _predicate(); } }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		/// <summary>
		/// This flag is stored, but the base Tick ignores it and completes the operation on the
		/// first frame it is ticked. In Unity, a scene load with allowSceneActivation false holds
		/// at progress 0.9 and isDone stays false.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
		internal void Finish()
		{
			progress = 1f;
			isDone = true;
		}
		// Called once a frame until it returns true.
		internal virtual bool Tick() { Finish(); return true; }
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<Coroutine> Routines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> Doomed = new List<(Object, float)>();
		static readonly List<AsyncOperation> Operations = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static bool UnloadScene;

		internal static void Reset()
		{
			foreach (var go in Objects.ToArray()) if (!go._destroyed) DestroyNow(go);
			Objects.Clear();
			Routines.Clear();
			Doomed.Clear();
			Operations.Clear();
			UnloadScene = false;
			Time.time = Time.unscaledTime = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.deltaTime = Time.unscaledDeltaTime = Time.Step;
			PlayerPrefs.DeleteAll();
			Application.ResetState();
			SceneManagement.SceneManager.ResetState();
			Input.ResetState();
			AndroidJavaObject.calls.Clear();
			AndroidJavaObject.launchURL = null;
		}

		internal static void Track(AsyncOperation op) { Operations.Add(op); }

		internal static void Frame()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = Time.Step;
			Time.deltaTime = Time.Step * Time.timeScale;
			Time.unscaledTime += Time.unscaledDeltaTime;
			Time.time += Time.deltaTime;

			foreach (var op in Operations.ToArray())
				if (op.Tick()) Operations.Remove(op);

			// An object destroyed before its Start (as a copy that Awake lets go) never starts.
			foreach (var mb in Behaviours())
				if (!mb._started && mb.isActiveAndEnabled && !Doomed.Exists(d => d.at <= Time.time && (d.obj == mb || d.obj == mb.gameObject)))
				{
					mb._started = true;
					var result = Call(mb, "Start");
					if (result is IEnumerator e && mb.isActiveAndEnabled) Start(mb, e);
				}
			foreach (var mb in Behaviours())
				if (mb._started && mb.isActiveAndEnabled) Call(mb, "Update");
			foreach (var c in Routines.ToArray())
				if (!c._done && c._frame != Time.frameCount && !(c._wait is WaitForEndOfFrame) && Ready(c)) Advance(c);
			foreach (var mb in Behaviours())
				if (mb._started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
			foreach (var c in Routines.ToArray())
				if (!c._done && c._wait is WaitForEndOfFrame) Advance(c);

			if (UnloadScene)
			{
				UnloadScene = false;
				foreach (var go in Objects.ToArray())
					if (!go._destroyed && go.transform.parent == null && !go._dontDestroy) Doomed.Add((go, 0f));
			}
			foreach (var d in Doomed.ToArray())
				if (d.at <= Time.time)
				{
					Doomed.Remove(d);
					if (!d.obj._destroyed) DestroyNow(d.obj);
				}
			WWW.WaitFrame();
			for (var until = Time.Clock.Elapsed.TotalSeconds + Time.Step; FrameStepper.Working() && Time.Clock.Elapsed.TotalSeconds < until; ) System.Threading.Thread.Sleep(1);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in Objects.ToArray())
				if (!go._destroyed && go.activeInHierarchy)
					foreach (var c in go._components) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (Methods.TryGetValue(key, out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
			return Methods[key] = m;
		}

		internal static object Call(MonoBehaviour mb, string message)
		{
			var m = FindMethod(mb.GetType(), message, 0);
			return m == null ? null : Invoke(mb, m, null);
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
			return null;
		}

		internal static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb._destroyed) return;
			if (!mb._awoken)
			{
				mb._awoken = true;
				Call(mb, "Awake");
			}
			if (mb.isActiveAndEnabled) Call(mb, "OnEnable");
		}

		internal static List<MonoBehaviour> ActiveBehaviours(GameObject go)
		{
			return go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b._awoken && b.isActiveAndEnabled).ToList();
		}

		internal static void Activate(GameObject go, List<MonoBehaviour> before)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go._components.ToArray())
				if (c.gameObject == go && go.activeInHierarchy && !(before?.Contains(c as MonoBehaviour) ?? false)) Wake(c);
			foreach (var child in go.transform._children.ToArray())
				if (child.gameObject._active) Activate(child.gameObject, before);
		}

		internal static void Deactivate(List<MonoBehaviour> before)
		{
			foreach (var mb in before)
				if (!mb.isActiveAndEnabled)
				{
					Stop(mb, c => true);
					Call(mb, "OnDisable");
				}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { _owner = owner, _routine = routine };
			c._stack.Push(routine);
			Routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in Routines.Where(c => c._owner == (object)owner && !c._done).ToArray())
				if (which(c)) End(c);
		}

		static void End(Coroutine c)
		{
			c._done = true;
			Routines.Remove(c);
		}

		static bool Ready(Coroutine c)
		{
			switch (c._wait)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= c._until;
				case Coroutine other: return other._done;
				case AsyncOperation op: return op.isDone;
				case IEnumerator e: return !e.MoveNext();
				default: return true;
			}
		}

		static void Advance(Coroutine c)
		{
			c._frame = Time.frameCount;
			c._wait = null;
			while (!c._done)
			{
				var owner = c._owner;
				if ((object)owner == null || owner._destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy) { End(c); return; }
				var top = c._stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e, owner);
					End(c);
					return;
				}
				if (c._done) return;
				if (!moved)
				{
					c._stack.Pop();
					if (c._stack.Count == 0)
					{
						End(c);
						// as in Unity, a routine waiting on this one goes on in the same frame
						foreach (var parent in Routines.Where(r => r._wait == c).ToArray()) Advance(parent);
					}
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					c._stack.Push(nested);
					continue;
				}
				c._wait = current;
				if (current is WaitForSeconds w) c._until = Time.time + w._seconds;
				return;
			}
		}

		internal static void DestroyLater(Object o, float at) { Doomed.Add((o, at)); }

		internal static void DestroyNow(Object o)
		{
			if (o is GameObject go)
			{
				foreach (var child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (var c in go._components.ToArray()) Release(c, active);
				go._destroyed = true;
				go.transform.SetParent(null);
				go.transform._destroyed = true;
				Objects.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				Release(c, c.gameObject != null && c.gameObject.activeInHierarchy);
				c.gameObject?._components.Remove(c);
			}
			else o._destroyed = true;
		}

		static void Release(Component c, bool active)
		{
			if (c is Transform) return;
			if (c is MonoBehaviour mb)
			{
				Stop(mb, x => true);
				if (active && mb._awoken && mb.enabled) Call(mb, "OnDisable");
				if (mb._awoken) Call(mb, "OnDestroy");
			}
			c._destroyed = true;
		}

		internal static Object Clone(Object original, Transform parent, bool? worldPositionStays, (Vector3 position, Quaternion rotation)? at)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			var root = Shell(source, map);
			bool active = root._active;
			root._active = false;
			root.name = source.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Transform tf) ((Transform)pair.Value).CopyPose(tf);
				else if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			var t = root.transform;
			if (at.HasValue)
			{
				t.SetParent(parent, false);
				t.position = at.Value.position;
				t.rotation = at.Value.rotation;
			}
			else if (parent != null) t.SetParent(parent, worldPositionStays ?? false);
			root._active = active;
			Activate(root, null);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject Shell(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go._active = false;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (var c in source._components)
			{
				if (c is Transform || c._destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._gameObject = go;
				go._components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in source.transform._children)
				Shell(child.gameObject, map).transform.SetParent(go.transform, false);
			go._active = source._active;
			return go;
		}

		static readonly Assembly Own = typeof(Engine).Assembly;

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Component)) continue;
					if (t.Assembly != Own && !JsonUtility.Serialized(f)) continue;
					if (f.IsInitOnly && t.Assembly != Own) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
			if (from is Behaviour b) ((Behaviour)to).EnabledRaw = b.enabled;
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (map.TryGetValue(v, out var seen)) return seen;
			// From the ninth nested level on, a serializable object is handed back as the same
			// reference, so the original and the clone share it. Unity's Instantiate never shares
			// plain serializable field values between the two.
			if (depth > 7) return v;
			if (v is Events.UnityEventBase ev) return ev.CopyPersistent();
			if (v is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)v) list.Add(CopyValue(x, map, depth + 1));
				return list;
			}
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && type.GetConstructor(Type.EmptyTypes) != null)
			{
				var copy = Activator.CreateInstance(type);
				map[v] = copy;
				foreach (var f in JsonUtility.Fields(type)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}
	}
}
