// Stand-in for Unity's engine: JsonUtility, handing on to Newtonsoft.Json with Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
		};

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
		}
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		/// <summary>
		/// A JSON array read into an array or list type fills it here. Unity's FromJson throws
		/// ArgumentException instead, because it accepts only a JSON object.
		/// </summary>
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			var token = JsonConvert.DeserializeObject<JToken>(json, Settings);
			Exact(token, type);
			var obj = token.ToObject(type, JsonSerializer.Create(Settings));
			Fill(obj, 0);
			return obj;
		}

		// Unity matches keys case-sensitively: a key that names no field exactly fills nothing.
		static void Exact(JToken json, Type type)
		{
			if (json is JArray items && (type.IsArray || type.IsGenericType))
				foreach (var item in items) Exact(item, type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0]);
			else if (json is JObject obj)
				foreach (var key in obj.Properties().ToList())
				{
					var f = Fields(type).Find(x => x.Name == key.Name);
					if (f == null) key.Remove();
					else Exact(key.Value, f.FieldType);
				}
		}

		// Unity serializes public fields and [SerializeField] private ones (not static, const, readonly or [NonSerialized]) of serializable types.
		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		static bool Composite(Type t)
		{
			return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && SerializableType(t) && !t.IsArray && !t.IsGenericType;
		}

		static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, List<FieldInfo>> Cache = new System.Collections.Concurrent.ConcurrentDictionary<Type, List<FieldInfo>>();
		internal static List<FieldInfo> Fields(Type type) { return Cache.GetOrAdd(type, Collect); }
		static List<FieldInfo> Collect(Type type)
		{
			var list = new List<FieldInfo>();
			var stack = new Stack<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) stack.Push(t);
			foreach (var t in stack)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f))
					{
						list.RemoveAll(x => x.Name == f.Name);
						list.Add(f);
					}
			return list;
		}

		// After FromJson a serialized array, list or class field is never null.
		static void Fill(object obj, int depth)
		{
			if (obj == null || depth > 7) return;
			foreach (var f in Fields(obj.GetType()))
			{
				var t = f.FieldType;
				var v = f.GetValue(obj);
				if (t.IsArray)
				{
					if (v == null) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
					else FillItems((IList)v, t.GetElementType(), depth);
				}
				else if (t.IsGenericType)
				{
					if (v == null) f.SetValue(obj, Activator.CreateInstance(t));
					else FillItems((IList)v, t.GetGenericArguments()[0], depth);
				}
				else if (Composite(t))
				{
					if (v == null && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(obj, v = Activator.CreateInstance(t));
					if (t.IsClass) Fill(v, depth + 1);
					else if (v != null) { Fill(v, depth + 1); f.SetValue(obj, v); }
				}
			}
		}

		static void FillItems(IList items, Type element, int depth)
		{
			if (!Composite(element)) return;
			for (int i = 0; i < items.Count; i++)
			{
				var v = items[i];
				if (v == null && element.GetConstructor(Type.EmptyTypes) != null) items[i] = v = Activator.CreateInstance(element);
				Fill(v, depth + 1);
				if (element.IsValueType) items[i] = v;
			}
		}

		// ToJson writes an unset string, array, list or serializable class as Unity does: "", [] or the class with its defaults.
		sealed class Unset : IValueProvider
		{
			readonly IValueProvider _field;
			readonly Type _type;
			public Unset(IValueProvider field, Type type) { _field = field; _type = type; }
			public void SetValue(object target, object value) { _field.SetValue(target, value); }
			public object GetValue(object target)
			{
				var v = _field.GetValue(target);
				if (v != null || typeof(Object).IsAssignableFrom(_type)) return v;
				if (_type == typeof(string)) return "";
				return _type.IsArray ? Array.CreateInstance(_type.GetElementType(), 0) : Activator.CreateInstance(_type, true);
			}
		}

		sealed class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				return Fields(type).Cast<MemberInfo>().ToList();
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				// A UnityEngine.Object field passes through Unset as it is, so Newtonsoft writes
				// null or the referenced object's own serialized fields. Unity's ToJson writes
				// such a reference as an object holding only its instanceID.
				p.ValueProvider = new Unset(p.ValueProvider, ((FieldInfo)member).FieldType);
				return p;
			}
			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				var c = base.CreateObjectContract(objectType);
				if (c.DefaultCreator == null && !objectType.IsAbstract)
					c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
				return c;
			}
		}
	}
}
