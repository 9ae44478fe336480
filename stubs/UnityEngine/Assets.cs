// Stand-in for Unity's engine: assets (Texture2D, Sprite, Material, Font, TextAsset, ...), Resources and asset bundles.
// Assets are blank placeholders (missing art): a new object of the asked type named after the path's last part; a prefab
// (Resources/<path>.prefab, or an asset bundle's file) is built from its lines.
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}
		internal Texture2D() : this(0, 0) { }

		// Reads the size from a PNG or JPEG header; Unity leaves an 8x8 image when the data is not an image.
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w = 0, h = 0;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = BigEndian(data, 16, 4);
				h = BigEndian(data, 20, 4);
			}
			else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					int marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = BigEndian(data, i + 5, 2);
						w = BigEndian(data, i + 7, 2);
						break;
					}
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
					i += 2 + BigEndian(data, i + 2, 2);
				}
			}
			bool ok = w > 0 && h > 0;
			width = ok ? w : 8;
			height = ok ? h : 8;
			return ok;
		}
		static int BigEndian(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = (v << 8) | d[at + i]; return v; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			// Unity keeps the pivot in pixels; Create takes it normalised.
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
		}
		internal static Sprite Blank(string name)
		{
			var tex = new Texture2D(0, 0) { name = name };
			return new Sprite { texture = tex, name = name };
		}
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; name = source.name; }
		internal Material() { }
	}

	public struct CharacterInfo
	{
		public int index;
		public int size;
		public int advance { get; set; }
	}


	public class Font : Object
	{
		// No glyph tables: every character advances by half the font size (full width for wide characters).
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
		{
			int fontSize = size > 0 ? size : 14;
			info = new CharacterInfo { index = ch, size = size, advance = ch < 0x2E80 ? (fontSize + 1) / 2 : fontSize };
			return true;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { _bytes = bytes; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
		public byte[] bytes { get { return _bytes; } }
	}

	public class RuntimeAnimatorController : Object { }

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Type> Folders = new Dictionary<string, Type>
		{
			{ "Materials", typeof(Material) }, { "Fonts", typeof(Font) }, { "Textures", typeof(Texture2D) }, { "Sprites", typeof(Sprite) },
		};

		public static Object Load(string path)
		{
			var folder = path.Split('/')[0];
			return Load(path, Folders.TryGetValue(folder, out var t) ? t : typeof(GameObject));
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type) { return Placeholder(path, type); }
		public static T[] LoadAll<T>(string path) where T : Object { return new[] { Load<T>(path) }; }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest { asset = type == typeof(Object) ? Load(path) : Load(path, type) };
			Engine.Track(r);
			return r;
		}
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			Engine.Track(op);
			return op;
		}

		// A prefab is the text file Resources/<path>.prefab beside the game's assembly; without one it is a blank
		// placeholder (missing art).
		static GameObject Prefab(string path, string name)
		{
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", (path ?? "") + ".prefab");
			return Prefab(name, File.Exists(file) ? File.ReadAllLines(file) : new string[0]);
		}

		// The prefab's lines, one thing a line:
		//   Type.Name                      a component of the prefab's object
		//   Child: Type.Name Type.Name     a child of that name with these components ("A/Child": under child A)
		//   _field = Prefabs/Path          the serialized field of that name holds the prefab at this Resources path
		// A child named after a serialized field is what the field holds (one each, for an array or a list).
		internal static GameObject Prefab(string name, string[] lines)
		{
			var go = GameObject.Asset(name);
			var added = new List<Component>();
			var fields = new List<string[]>();
			foreach (var line in lines)
			{
				var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0) continue;
				if (parts.Length == 3 && parts[1] == "=") { fields.Add(parts); continue; }
				var holder = go;
				int first = parts[0].EndsWith(":") ? 1 : 0;
				if (first == 1)
				{
					var at = parts[0].TrimEnd(':');
					int slash = at.LastIndexOf('/');
					holder = GameObject.Asset(at.Substring(slash + 1));
					holder.transform.SetParent(slash > 0 ? go.transform.Find(at.Substring(0, slash)) : go.transform, false);
				}
				for (int i = first; i < parts.Length; i++) added.Add(holder.AddComponent(FindType(parts[i])));
			}
			foreach (var f in fields)
				foreach (var c in go.GetComponents<Component>())
					if (SerializedField(c.GetType(), f[0]) is FieldInfo field) field.SetValue(c, Placeholder(f[2], field.FieldType));
			foreach (var c in added) Fill(c, 0, true);
			return go;
		}

		static FieldInfo SerializedField(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
				if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
			return null;
		}

		internal static Type FindType(string name)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (var t in a.GetTypes())
					if (t.FullName == name) return t;
			throw new TypeLoadException(name);
		}

		// The serialized fields that hold an object or a component get a child object with it, as the prefab holds them.
		internal static void Fill(Component c, int depth, bool asset)
		{
			for (var t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
					bool list = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
					var ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : list ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
					// The prefab's children named after the field are what it holds (one each, for an array or a list).
					var named = c.transform._children.FindAll(x => x.name == f.Name);
					// A field of the component's own kind is a link to another one, not a part of it (empty until set).
					if (ft != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract && named.Count == 0 || ft == c.GetType()))
					{
						if (list) f.SetValue(c, Activator.CreateInstance(f.FieldType));	// a serialized list is never null
						continue;
					}
					if (f.FieldType.IsArray || list)
					{
						if (named.Count == 0 && !list) continue;
						var items = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(ft));
						foreach (var n in named) items.Add(ft == typeof(GameObject) ? (object)n.gameObject : n.GetComponent(ft));
						f.SetValue(c, list ? items : items.GetType().GetMethod("ToArray").Invoke(items, null));
						continue;
					}
					var child = named.Count > 0 ? named[0].gameObject : asset ? GameObject.Asset(f.Name) : new GameObject(f.Name);
					if (named.Count == 0) child.transform.SetParent(c.transform, false);
					if (ft == typeof(GameObject)) { f.SetValue(c, child); continue; }
					var added = child.GetComponent(ft) ?? child.AddComponent(ft);
					f.SetValue(c, added);
					if (depth < 2 && added is MonoBehaviour) Fill(added, depth + 1, asset);
				}
		}

		internal static Object Placeholder(string path, Type type)
		{
			var name = Path.GetFileName(path ?? "");
			if (type == typeof(Object)) type = typeof(GameObject);
			if (type == typeof(GameObject)) return Prefab(path, name);
			if (typeof(Component).IsAssignableFrom(type))
			{
				var go = Prefab(path, name);
				var c = go.GetComponent(type);
				if (c == null) Fill(c = go.AddComponent(type), 0, true);
				return c;
			}
			if (type == typeof(Sprite)) return Sprite.Blank(name);
			if (type == typeof(Texture)) type = typeof(Texture2D);
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}

	// A bundle file is the text of one prefab (the lines of a Resources prefab): an object asked of it is built from them;
	// a texture or sprite is a blank placeholder (missing art).
	public class AssetBundle : Object
	{
		string[] _lines = new string[0];
		public static AssetBundle LoadFromFile(string path) { return new AssetBundle { name = Path.GetFileName(path), _lines = File.ReadAllLines(path) }; }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
			Engine.Track(r);
			return r;
		}
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type)
		{
			if (type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Resources.Placeholder(name, type);
			var go = Resources.Prefab(name, _lines);
			return type == typeof(Object) || type == typeof(GameObject) ? go : go.GetComponent(type);
		}
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var r = new AssetBundleRequest { asset = LoadAsset(name, type) };
			Engine.Track(r);
			return r;
		}
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
		public void Unload(bool unloadAllLoadedObjects) { Engine.DestroyNow(this); }
	}

	public class AssetBundleRequest : ResourceRequest { }

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}
}
