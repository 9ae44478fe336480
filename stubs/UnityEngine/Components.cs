// Stand-in for Unity's engine: built-in components (Camera, Canvas, CanvasGroup, Animator, renderers, 2D physics, particles), layout values and the Android Java bridge.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum VerticalWrapMode { Truncate, Overflow }

	[Serializable]
	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// A new camera here starts orthographic; a camera component added in Unity starts with a
		/// perspective projection.
		/// </summary>
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		// The first enabled camera tagged "MainCamera".
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }

		float HalfHeight(float distance) { return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = HalfHeight(p.z) / (Screen.height * 0.5f);
			var local = new Vector3((p.x - Screen.width * 0.5f) * unit, (p.y - Screen.height * 0.5f) * unit, p.z);
			return transform.TransformPoint(local);
		}
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}

	public sealed class CanvasGroup : Behaviour
	{
		float _alpha = 1f;
		public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public struct AnimatorStateInfo
	{
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get { return Animator.ClipLength; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == shortNameHash; }
	}

	// No clips: each state plays as a one-second clip, on the engine's time.
	public class Animator : Behaviour
	{
		internal const float ClipLength = 1f;
		readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
		int _state;
		float _stateTime;
		float _speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get { return _speed; } set { _stateTime = Elapsed; _speed = value; _since = Time.time; } }
		float _since;
		float Elapsed { get { return _stateTime + (Time.time - _since) * _speed; } }
		public static int StringToHash(string name) { unchecked { int h = (int)2166136261; foreach (var c in name ?? "") h = (h ^ c) * 16777619; return h; } }
		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime = 0f) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		/// <summary>
		/// The layer argument is ignored: one state is kept for the whole animator, while Unity
		/// tracks a state for each layer.
		/// </summary>
		public void Play(int stateNameHash, int layer, float normalizedTime = 0f)
		{
			if (stateNameHash != 0) _state = stateNameHash;
			_stateTime = normalizedTime * ClipLength;
			_since = Time.time;
		}
		public void Stop() { speed = 0f; }
		/// <summary>
		/// layerIndex is ignored, so every layer reports the same state.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { shortNameHash = _state, normalizedTime = Elapsed / ClipLength }; }
		public void SetBool(string name, bool value) { _parameters[StringToHash(name)] = value; }
		public bool GetBool(string name) { return _parameters.TryGetValue(StringToHash(name), out var v) && v is bool b && b; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public Font font { get; set; }
	}

	public sealed class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem _system;
			internal MainModule(ParticleSystem system) { _system = system; }
			public float duration { get { return _system._duration; } set { _system._duration = value; } }
		}
		float _duration = 5f;
		float _stopped = float.NegativeInfinity;
		public MainModule main { get { return new MainModule(this); } }
		public uint randomSeed { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { if (isPlaying) { isPlaying = false; _stopped = Time.time; } }
		// The emitted particles live out one duration after Stop.
		public bool IsAlive() { return isPlaying || Time.time - _stopped < _duration; }
	}

	public struct LayerMask
	{
		static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value { get; set; }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		// Built-in layers as Unity names them; any other name takes the next user layer (8-31), as the project's settings would hold it.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = _names.IndexOf(layerName);
			if (i >= 0) return i;
			if (_names.Count >= 32) return -1;
			_names.Add(layerName);
			return _names.Count - 1;
		}
	}

	public class Rigidbody2D : Component
	{
		public float mass { get; set; } = 1f;
		public float inertia { get; set; }
		public float angularVelocity { get; set; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	// Shapes are tested on their axis-aligned world bounds (rotation ignored).
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		internal abstract Rect LocalBounds { get; }
		internal Rect WorldBounds
		{
			get
			{
				var b = LocalBounds;
				var p1 = transform.TransformPoint(new Vector3(b.xMin + offset.x, b.yMin + offset.y));
				var p2 = transform.TransformPoint(new Vector3(b.xMax + offset.x, b.yMax + offset.y));
				return new Rect(Math.Min(p1.x, p2.x), Math.Min(p1.y, p2.y), Math.Abs(p2.x - p1.x), Math.Abs(p2.y - p1.y));
			}
		}
		internal virtual bool OverlapPoint(Vector2 point)
		{
			var r = WorldBounds;
			return point.x >= r.xMin && point.x <= r.xMax && point.y >= r.yMin && point.y <= r.yMax;
		}
		/// <summary>
		/// Answered from the bounds overlap at the moment of the call, with no physics step; Unity
		/// answers from the contacts found in the last physics update.
		/// </summary>
		public bool IsTouchingLayers(int layerMask = -1)
		{
			return isActiveAndEnabled && FindObjectsOfType<Collider2D>().Any(c => c != this && ((1 << c.gameObject.layer) & layerMask) != 0 && c.WorldBounds.Overlaps(WorldBounds));
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Rect LocalBounds { get { return new Rect(-size.x / 2f, -size.y / 2f, size.x, size.y); } }
	}

	/// <summary>
	/// Tested as its full box, so points in the corners outside the rounded ends count as inside,
	/// unlike Unity.
	/// </summary>
	public class CapsuleCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Rect LocalBounds { get { return new Rect(-size.x / 2f, -size.y / 2f, size.x, size.y); } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override Rect LocalBounds { get { return new Rect(-radius, -radius, radius * 2f, radius * 2f); } }
		internal override bool OverlapPoint(Vector2 point)
		{
			var r = WorldBounds;
			return (point - r.center).magnitude <= r.width / 2f;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		/// <summary>
		/// index is ignored and the one points array is returned; Unity returns the path at that
		/// index among several.
		/// </summary>
		public Vector2[] GetPath(int index) { return points; }
		internal override Rect LocalBounds
		{
			get
			{
				if (points.Length == 0) return new Rect();
				float x0 = points.Min(p => p.x), y0 = points.Min(p => p.y);
				return new Rect(x0, y0, points.Max(p => p.x) - x0, points.Max(p => p.y) - y0);
			}
		}
		// Even-odd rule in local space.
		internal override bool OverlapPoint(Vector2 point)
		{
			Vector2 p = transform.InverseTransformPoint(point);
			p -= offset;
			bool inside = false;
			var path = points;
			for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
				if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
					inside = !inside;
			return inside;
		}
	}

	public static class Physics2D
	{
		static IEnumerable<Collider2D> At(Vector2 point, int layerMask)
		{
			return Object.FindObjectsOfType<Collider2D>().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 && c.OverlapPoint(point));
		}
		public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, -5); }
		public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return At(point, layerMask).FirstOrDefault(); }
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -5) { return At(point, layerMask).ToArray(); }
		public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask = -5)
		{
			int n = 0;
			foreach (var c in At(point, layerMask)) { if (n >= results.Length) break; results[n++] = c; }
			return n;
		}
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			var world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
			localPoint = rect.InverseTransformPoint(world);
			// Always true here; Unity returns false when the screen point's ray misses the
			// rectangle's plane.
			return true;
		}
	}

	// A device without the game's Java plugins: every call is kept in calls (class, method, arguments) and answers the default value,
	// but the URL-scheme plugin amz1602Activity answers from launchURL, the URL the app was opened with (the player sets it from ALLAVO_URL_SCHEME).
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<(string className, string method, object[] args)> calls = new List<(string, string, object[])>();
		public static string launchURL;
		readonly string _className;
		internal AndroidJavaObject(string className, bool record) { _className = className; }
		public AndroidJavaObject(string className, params object[] args) : this(className, false) { calls.Add((className, "<init>", args)); }
		protected T Answer<T>(string method, object[] args)
		{
			calls.Add((_className, method, args));
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(_className + "." + method, false);
			if (_className != "jp.co.amazing.amz1602jar.amz1602Activity.GetInstance" || string.IsNullOrEmpty(launchURL)) return default;
			if (method == "deleteURLSchemeData") launchURL = null;
			if (method == "getURLSchemeParam") return (T)(object)System.Web.HttpUtility.ParseQueryString(new Uri(launchURL).Query)[(string)args[0]];
			return method == "existURLSchemeData" ? (T)(object)true : default;
		}
		public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Answer<object>(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		/// <summary>
		/// Does nothing; the Unity class releases its reference to the Java object.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, false) { }
	}
}
