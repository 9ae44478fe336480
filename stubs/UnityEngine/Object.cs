// Stand-in for Unity's engine: Object, GameObject, Component, Behaviour, MonoBehaviour and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model by handing most work to Engine: Object gives identity,
	/// equality that treats destroyed objects as null, and the static Destroy, Instantiate and find
	/// calls; GameObject owns a component list and its active flag; Component forwards its lookups
	/// to its GameObject; Behaviour and MonoBehaviour add the enabled flag, the OnEnable and
	/// OnDisable calls and coroutines.
	/// </summary>
	public class Object
	{
		static int _nextId;
		internal bool _destroyed;
		internal bool _dontDestroy;
		readonly int _id = ++_nextId;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value ?? ""; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object x ? this == x : o == null && !this; }
		public override int GetHashCode() { return _id; }

		static bool Dead(Object o) { return o is null || o._destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t)
		{
			if (Dead(o)) return;
			Engine.DestroyLater(o, Time.time + t);
		}
		public static void DontDestroyOnLoad(Object o)
		{
			var go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject._dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, parent, worldPositionStays, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, true, (position, rotation)); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, true, (position, rotation)); }
		public static Object Instantiate(Object original) { return Instantiate<Object>(original); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate<Object>(original, parent); }
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Instantiate<Object>(original, parent, worldPositionStays); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Instantiate<Object>(original, position, rotation, parent); }

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Engine.Objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go._components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _active = true;
		internal bool _asset;
		Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// Every new object in this stub gets a RectTransform as its transform, whereas Unity
			// gives a plain Transform unless a RectTransform is requested, so an as-cast of
			// transform to RectTransform succeeds here where in Unity it would give null.
			_transform = new RectTransform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Engine.Objects.Add(this);
			foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		// A prefab or bundle asset: outside the scene, never woken.
		internal static GameObject Asset(string name)
		{
			var go = new GameObject(name) { _asset = true };
			Engine.Objects.Remove(go);
			return go;
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return _active && !_destroyed && !_asset && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			var before = Engine.ActiveBehaviours(this);
			_active = value;
			if (value) Engine.Activate(this, before);
			else Engine.Deactivate(before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return GetComponent(type);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			if (activeInHierarchy) Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return _components.Where(c => !c._destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren<Component>(false).FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		// Below the object asked, a child counts when it and its parents up to that object are active themselves
		// (the game reads a label this way from a tab it has just copied from an inactive template).
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list, bool asked = true)
		{
			if (includeInactive || (asked ? go.activeInHierarchy : go._active)) list.AddRange(go.GetComponents<T>());
			else if (!asked) return;
			foreach (var child in go.transform._children.ToArray()) Collect(child.gameObject, includeInactive, list, false);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default;
				if (c != null) return c;
			}
			return default;
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			var path = name.TrimStart('/');
			foreach (var go in Engine.Objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (!path.Contains('/')) { if (go.name == path) return go; continue; }
				if (go.transform.parent != null && name.StartsWith("/")) continue;
				var t = go.transform.Find(path);
				if (go.transform.parent == null && t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject?.transform; } }
		public override string name { get { return _gameObject != null ? _gameObject.name : base.name; } set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public bool CompareTag(string t) { return _gameObject.CompareTag(t); }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				bool was = isActiveAndEnabled;
				_enabled = value;
				if (this is MonoBehaviour mb && mb._awoken && _gameObject.activeInHierarchy && was != isActiveAndEnabled)
					Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		internal bool EnabledRaw { set { _enabled = value; } }
		public bool isActiveAndEnabled { get { return _enabled && !_destroyed && _gameObject != null && _gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (_destroyed || _gameObject == null || !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.Start(this, routine);
		}
		public void StopCoroutine(Coroutine routine) { Engine.Stop(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.Stop(this, c => c._routine == routine); }
		public void StopAllCoroutines() { Engine.Stop(this, c => true); }
	}
}
