/*
 * Reads and writes files under a root directory given to setup, returning raw bytes, UTF-8 text,
 * decoded Texture2D objects or Sprites. Each path argument is appended to that root after a "/",
 * so setup must run before any read or write. The async methods wrap the same file work in a
 * delegate handed to ThreadManager.EntryThread together with a private end handler. The delegate
 * stores its result, and for reads the caller's end callback, on the ThreadTask; the end handler
 * reads them back and calls the caller. Texture and sprite requests carry their settings in
 * ReadTextureData and ReadSpriteData, and decoding happens only in the end handler.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using ThreadEndDelegate = ThreadTask.ThreadEndDelegate;
using ThreadCancelDelegate = ThreadTask.ThreadCancelDelegate;
using threadFunctionDelegate = ThreadTask.threadFunctionDelegate;

namespace Amazing.LocalIO {
/// <summary>
/// The root starts as an empty string, so before setup a path resolves to "/" plus the path.
/// </summary>
public class LocalFileIO : Singleton<LocalFileIO> {
	private string _path = string.Empty;
	/// <summary>
	/// Centre pivot used when a sprite is built over the whole texture.
	/// </summary>
	private Vector2 DEFAULT_PIVOT = new Vector2(0.5f, 0.5f);
	/// <summary>
	/// Called once per line, in file order, by readAsyncFileStringLine.
	/// </summary>
	public delegate void ReadAsyncStringLine(string lineString);

	public LocalFileIO() {}

	public void setup(string path) {
		this._path = path;
	}

	/// <summary>
	/// Returns the text after the last "/", or the whole string when there is none, because
	/// LastIndexOf gives -1 and pos becomes 0; for "ui/icons/a.png" pos is 9 and the result is
	/// "a.png". Only "/" counts as a separator.
	/// </summary>
	private string subFileName(string path)
	{
		int pos = (path.LastIndexOf("/") + 1);
		return path.Substring(pos, path.Length - pos);
	}

	/// <summary>
	/// Reads the whole file in one call; FileMode.Open throws if the file is missing, and the
	/// length is cast to int, so the file must fit in an int-sized array.
	/// </summary>
	public byte[] readFileByteArray(string path) {
		byte[] buf = null;
		using (FileStream fs = new FileStream(_path + "/" + path,System.IO.FileMode.Open)) { 
			BinaryReader br = new BinaryReader(fs);
			buf = br.ReadBytes((int)br.BaseStream.Length);
			br.Close();
		}
		return buf;
	}

	public string readFileString(string path) {
		string str = string.Empty;
		FileInfo file = new FileInfo(_path + "/" + path);
		// StreamReader decodes as UTF-8 but still honours a byte order mark if the file has one.
		using (StreamReader sr = new StreamReader(file.OpenRead(), Encoding.UTF8)) {
			str = sr.ReadToEnd();
		}
		return str;
	}

	public Texture2D readFileTexture2D(string path, TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		byte[] buf = this.readFileByteArray(path);
		string name = subFileName (path);
		// The 1x1 size is a placeholder that LoadImage replaces with the decoded image size; the
		// texture is named with the bare file name, e.g. "a.png".
		Texture2D tex = new Texture2D(1, 1, format, mipmap, linear);
		tex.LoadImage(buf);
		tex.name = name;
		return tex;
	}

	/// <summary>
	/// The rect is in texture pixels and must lie inside the decoded image.
	/// </summary>
	public Sprite readFileSprite(string path, Rect rect, Vector2 pivot, TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		Texture2D tex = this.readFileTexture2D (path, format, mipmap, linear);
		Sprite sprite = Sprite.Create (tex, rect, pivot);
		return sprite;
	}

	public Sprite readFileSprite(string path, TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		Texture2D tex = readFileTexture2D (path, format, mipmap, linear);
		// The rect covers the whole decoded texture, e.g. 0,0,256,128 for a 256x128 image.
		Rect fullRect = new Rect (new Vector2(0, 0), new Vector2(tex.width, tex.height));
		Sprite sprite = Sprite.Create (tex, fullRect, DEFAULT_PIVOT);
		return sprite;
	}

	/// <summary>
	/// name is appended to path with no separator, so a non-empty path must end in "/": path
	/// "save/" and name "a.dat" write root/save/a.dat. The check creates root/path and any missing
	/// parents; with isDirectoryCheck false the folder must already exist. WriteAllBytes overwrites
	/// an existing file.
	/// </summary>
	public void writeFileData(string path, string name, byte[] data, bool isDirectoryCheck = true) {
		if (isDirectoryCheck && !System.IO.Directory.Exists(_path + "/" + path)) {
			System.IO.Directory.CreateDirectory(_path + "/" + path);
		}
		System.IO.File.WriteAllBytes(_path + "/" + path + name, data);
	}

	public void writeFileData(string path, string name, string strData, bool isDirectoryCheck = true) {
		// Encoding.UTF8.GetBytes adds no byte order mark, so the file holds only the text bytes.
		Encoding encoding = Encoding.UTF8;
		byte[] data = encoding.GetBytes(strData);
		this.writeFileData(path, name, data, isDirectoryCheck);
	}

	//=============================================================
	public void readAsyncFileByteArray(string path, MonoBehaviour belong, ThreadEndDelegate endCallBack, ThreadCancelDelegate cancelCallBack) {
		// fun reads the bytes and puts them and the caller's end callback on the task; the end
		// handler below fetches that callback, so the caller finds the bytes in task.commonParam.
		threadFunctionDelegate fun = delegate(ThreadTask task) {
			byte[] buf = this.readFileByteArray(path);
			task.endFunction = endCallBack;
			task.commonParam = buf;
		};

		string name = subFileName (path);
		ThreadManager.EntryThread(belong, fun, onEndReadAsyncFileByteArray, cancelCallBack, _path, path, name, null);
	}
	
	/// <summary>
	/// Depends on fun having set endFunction; any other value casts to null and the call throws.
	/// </summary>
	private void onEndReadAsyncFileByteArray(ThreadTask task) {
		ThreadEndDelegate endCallBack = task.endFunction as ThreadEndDelegate;
		endCallBack(task);
	}

	public void readAsyncFileString(string path, MonoBehaviour belong, ThreadEndDelegate endCallBack, ThreadCancelDelegate cancelCallBack) {
		// Same read as readFileString, done inside fun; the text reaches the caller in
		// task.commonParam.
		threadFunctionDelegate fun = delegate(ThreadTask task) {
			string str = string.Empty;
			FileInfo file = new FileInfo(_path + "/" + path);
			using (StreamReader sr = new StreamReader(file.OpenRead(), Encoding.UTF8)) {
				str = sr.ReadToEnd();
			}
			task.endFunction = endCallBack;
			task.commonParam = str;
		};
		string name = subFileName (path);
		ThreadManager.EntryThread(belong, fun, onEndReadAsyncFileString, cancelCallBack, _path, path, name, null);
	}
	
	private void onEndReadAsyncFileString(ThreadTask task) {
		ThreadEndDelegate endCallBack = task.endFunction as ThreadEndDelegate;
		endCallBack(task);
	}


	public void readAsyncFileStringLine(string path, MonoBehaviour belong, ReadAsyncStringLine lineCallBack, ThreadEndDelegate endCallBack, ThreadCancelDelegate cancelCallBack) {
		// Each line goes to lineCallBack from inside fun as it is read, before the end callback
		// runs; ReadLine strips line endings. commonParam is never set, so the end callback
		// receives no text.
		threadFunctionDelegate fun = delegate(ThreadTask task) {
			FileInfo file = new FileInfo(_path + "/" + path);
			using (StreamReader sr = new StreamReader(file.OpenRead(), Encoding.UTF8)) {
				while (!sr.EndOfStream) {
					string lineStr = sr.ReadLine();
					lineCallBack(lineStr);
				}
			}
			task.endFunction = endCallBack;
		};
		string name = subFileName (path);
		ThreadManager.EntryThread(belong, fun, onEndReadAsyncFileStringLine, cancelCallBack, _path, path, name, null);
	}
	
	private void onEndReadAsyncFileStringLine(ThreadTask task) {
		ThreadEndDelegate endCallBack = task.endFunction as ThreadEndDelegate;
		endCallBack(task);
	}

	public void readAsyncFileTexture2D(string path, MonoBehaviour belong, ThreadEndDelegate endCallBack, ThreadCancelDelegate cancelCallBack
	                                   , TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		// fun only reads bytes and packs them with the texture settings and the caller's callback;
		// decoding into a Texture2D is left to onEndReadAsyncFileTexture2D.
		threadFunctionDelegate fun = delegate(ThreadTask task) {
			byte[] buf = this.readFileByteArray(path);
			int pos = (path.LastIndexOf("/") + 1);
			string fileName = path.Substring(pos, path.Length - pos);

			ReadTextureData textureData = new ReadTextureData(fileName, buf, endCallBack, format, mipmap, linear);
			task.commonParam = textureData;
		};
		string name = subFileName (path);
		ThreadManager.EntryThread(belong, fun, onEndReadAsyncFileTexture2D, cancelCallBack, _path, path, name, null);
	}
	
	/// <summary>
	/// Replaces commonParam with the finished texture, so the caller's callback receives a
	/// Texture2D rather than the ReadTextureData.
	/// </summary>
	private void onEndReadAsyncFileTexture2D(ThreadTask task) {
		ReadTextureData textureData = task.commonParam as ReadTextureData;
		Texture2D tex = new Texture2D (1, 1, textureData.format, textureData.mipmap, textureData.linear);
		tex.LoadImage(textureData.buf);
		tex.name = textureData.name;
		task.commonParam = tex;
		textureData.endCallBack(task);
		textureData = null;
	}

	public void readAsyncFileSprite(string path, Rect rect, Vector2 pivot, MonoBehaviour belong, ThreadEndDelegate endCallBack, ThreadCancelDelegate cancelCallBack
	                                   , TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		threadFunctionDelegate fun = delegate(ThreadTask task) {
			byte[] buf = this.readFileByteArray(path);
			int pos = (path.LastIndexOf("/") + 1);
			string fileName = path.Substring(pos, path.Length - pos);

			ReadSpriteData spriteData = new ReadSpriteData(fileName, buf, rect, pivot, endCallBack, format, mipmap, linear);
			task.commonParam = spriteData;
		};
		string name = subFileName (path);
		ThreadManager.EntryThread(belong, fun, onEndReadAsyncFileSprite, cancelCallBack, _path, path, name, null);
	}

	/// <summary>
	/// The zero rect tells onEndReadAsyncFileSprite to use the full decoded size.
	/// </summary>
	public void readAsyncFileSprite(string path, MonoBehaviour belong, ThreadEndDelegate endCallBack, ThreadCancelDelegate cancelCallBack,
	                                TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		readAsyncFileSprite (path, new Rect (0, 0, 0, 0), DEFAULT_PIVOT, belong, endCallBack, cancelCallBack, format, mipmap, linear);
	}
	
	/// <summary>
	/// The sprite is built only after decoding, because a zero rect needs the real texture size.
	/// </summary>
	private void onEndReadAsyncFileSprite(ThreadTask task) {
		ReadSpriteData spriteData = task.commonParam as ReadSpriteData;
		ReadTextureData textureData = spriteData.textureData;
		Texture2D tex = new Texture2D (1, 1, textureData.format, textureData.mipmap, textureData.linear);
		tex.LoadImage(textureData.buf);
		tex.name = textureData.name;

		// Only a rect with both width and height 0 means full size, e.g. a 64x32 image then gets
		// 0,0,64,32; any other rect is used as given.
		if(spriteData.rect.width == 0 && spriteData.rect.height == 0) {
			spriteData.rect = new Rect (new Vector2(0, 0), new Vector2(tex.width, tex.height));
		}
		Sprite sprite = Sprite.Create (tex, spriteData.rect, spriteData.pivot);
		task.commonParam = sprite;
		textureData.endCallBack(task);
		textureData = null;
	}

	//=============================================================
	public void writeAsyncFileData(string path, string name, byte[] data, MonoBehaviour belong, ThreadEndDelegate endCallBack, ThreadCancelDelegate cancelCallBack, bool isDirectoryCheck = true) {
		// No private end handler here: the caller's endCallBack goes straight to EntryThread and
		// the task carries no result. Path rules match writeFileData.
		threadFunctionDelegate fun = delegate(ThreadTask task) {
			if (isDirectoryCheck && !System.IO.Directory.Exists(_path + "/" + path)) {
				System.IO.Directory.CreateDirectory(_path + "/" + path);
			}
			System.IO.File.WriteAllBytes(_path + "/" + path + name, data);

		};
		ThreadManager.EntryThread(belong, fun, endCallBack, cancelCallBack, _path, path, name, null);
	}

	public void writeAsyncFileData(string path, string name, string strData, MonoBehaviour belong, ThreadEndDelegate endCallBack, ThreadCancelDelegate cancelCallBack, bool isDirectoryCheck = true) {
		Encoding encoding = Encoding.UTF8;
		byte[] data = encoding.GetBytes(strData);
		this.writeAsyncFileData(path, name, data, belong, endCallBack, cancelCallBack, isDirectoryCheck);
	}

	/// <summary>
	/// Carries the bytes, the decode settings and the caller's end callback from fun to the texture
	/// or sprite end handler.
	/// </summary>
	private class ReadTextureData {
		public byte[] buf;
		public ThreadEndDelegate endCallBack;
		public TextureFormat format = TextureFormat.ARGB4444;
		public bool mipmap = false;
		public bool linear = false;
		public string name = string.Empty;

		public ReadTextureData(string nameData, byte[] bufData, ThreadEndDelegate endCallBackData, TextureFormat formatData = TextureFormat.ARGB4444, bool mipmapData = false, bool linearData = false) {
			this.name = nameData;
			this.buf = bufData;
			this.endCallBack = endCallBackData;
			this.format = formatData;
			this.mipmap = mipmapData;
			this.linear = linearData;
		}
	}
	
	/// <summary>
	/// Adds rect and pivot to a ReadTextureData; the end callback stays on the inner object.
	/// </summary>
	private class ReadSpriteData {
		public ReadTextureData textureData;
		public Rect rect;
		public Vector2 pivot;

		public ReadSpriteData(string nameData, byte[] bufData, Rect rectData, Vector2 pivotData, ThreadEndDelegate endCallBackData, TextureFormat formatData = TextureFormat.ARGB4444, bool mipmapData = false, bool linearData = false) {
			this.rect = rectData;
			this.pivot = pivotData;
			this.textureData = new ReadTextureData(nameData, bufData, endCallBackData, formatData, mipmapData, linearData);
		}
	}
}
}
