/*
 * Gives the app one entry point for file access under Application.persistentDataPath, forwarding
 * reads and writes to a lazily created LocalFileIO rooted at the same place. Around each async
 * call it keeps counts of pending reads and writes. A count is raised before the request starts,
 * and it drops through a decrement appended to the caller's end callback or through the cancel
 * callback. The isBackground flag at request time decides whether a read counts as foreground or
 * background. It also checks, deletes and recursively removes files and folders under that root.
 */
using System;
using System.IO;
using UnityEngine;
using Amazing.LocalIO;
using ThreadEndDelegate = ThreadTask.ThreadEndDelegate;

namespace Amazing {
public class LocalFileManager : Singleton<LocalFileManager> {
	private LocalFileIO _localFileIO;
	/// <summary>
	/// Read once when the instance is built; every path below is relative to it.
	/// </summary>
	private string _path = Application.persistentDataPath;
	/// <summary>
	/// Read when a request starts, to pick which read counter that request uses.
	/// </summary>
	public bool isBackground = false;
	private int _loadingCnt = 0;
	private int _backgroundLoadingCnt = 0;
	private int _writingCnt = 0;
	private Vector2 DEFAULT_PIVOT = new Vector2(0.5f, 0.5f);

	public LocalFileManager() {}

	//=============================================================
	public string Path {
		get {return _path;}
	}

	public LocalFileIO localFileIO {
		// Created on first use and set up with this root, so both classes resolve paths alike.
		get {
			if (_localFileIO == null) {
				_localFileIO = LocalFileIO.CreateInstance ();
				_localFileIO.setup(this._path);
			}
			return _localFileIO;
		}
	}

	//读文件数量
	public int LoadingNum {
		get {return _loadingCnt;}
	}

	//后台线程读文件数量
	public int BackGroundLoadingNum {
		get {return _backgroundLoadingCnt;}
	}

	//读文件总数量
	public int TotalLoadingNum {
		get {return _loadingCnt + _backgroundLoadingCnt;}
	}

	//写文件数量
	public int WritingNum {
		get {return _writingCnt;}
	}

	public bool isFile(string name) {
		return System.IO.File.Exists(_path + "/" + name);
	}

	/// <summary>
	/// path and name are joined directly, so a non-empty path needs a trailing "/".
	/// </summary>
	public bool isFile(string path, string name) {
		return System.IO.File.Exists(_path + "/" + path + name);
	}

	public bool isDirectory(string path) {
		return System.IO.Directory.Exists(_path + "/" + path);
	}

	public void deleteFile(string path) {
		string file = _path + "/" + path;
		// Clearing attributes lets File.Delete remove read-only files, which it otherwise refuses;
		// a missing file makes SetAttributes throw.
		System.IO.File.SetAttributes(file, FileAttributes.Normal);
		System.IO.File.Delete (file);
	}

	public void deleteFile(string path, string name) {
		string file = path + name;
		this.deleteFile (file);
	}

	//=============================================================
	private void addLoadingCnt() {
		if (isBackground) {
			_backgroundLoadingCnt++;
		} else {
			_loadingCnt++;
		}
	}
	
	/// <summary>
	/// Raises the matching counter and appends a decrement to the caller's callback through ref, so
	/// the caller's handler runs first and the count drops afterwards; with a null callback the
	/// decrement is the only handler. The branch is fixed now, so a later change of isBackground
	/// still lowers the counter that was raised.
	/// </summary>
	private void entryLoadingEnd(ref ThreadEndDelegate endCallBack) {
		addLoadingCnt();
		if (isBackground) {
			endCallBack += delegate(ThreadTask task) {
				_backgroundLoadingCnt--;
			};
		} else {
			endCallBack += delegate(ThreadTask task) {
				_loadingCnt--;
			};
		}
	}
	
	/// <summary>
	/// Cancel path for reads: it lowers only the foreground count, never below 0.
	/// </summary>
	private void cancelLoad() {
		_loadingCnt--;
		if (_loadingCnt < 0) {
			_loadingCnt = 0;
		}
	}

	//=============================================================
	private void addWritingCnt() {
		_writingCnt++;
	}

	/// <summary>
	/// Same scheme as entryLoadingEnd, for the single write counter.
	/// </summary>
	private void entryWritingEnd(ref ThreadEndDelegate endCallBack) {
		addWritingCnt();
		endCallBack += delegate(ThreadTask task) {
			_writingCnt--;
		};
	}
	
	private void cancelWrite() {
		_writingCnt--;
		if (_writingCnt < 0) {
			_writingCnt = 0;
		}
	}

	/// <summary>
	/// Deletes files first, then subfolders recursively, then the folder itself with a
	/// non-recursive Delete, which works only once it is empty; a missing folder is ignored.
	/// </summary>
	public void deleteDirectory(string path) {
		string curPath = _path + "/" + path;
		if (!System.IO.Directory.Exists(curPath)) { 
			return; 
		} 

		string[] files = System.IO.Directory.GetFiles(curPath);
		for (int i = 0, ilen = files.Length; i < ilen; i++) {
			string file = files[i];
			// Strips the root to get a relative path, e.g. root/logs/a.txt becomes /logs/a.txt,
			// which deleteFile joins back onto the root.
			string subPath = file.Replace(_path, string.Empty);
			deleteFile (subPath);
		}
		
		string[] dirs = System.IO.Directory.GetDirectories(curPath);
		for (int i = 0, ilen = dirs.Length; i < ilen; i++) {
			string dir = dirs[i];
			string subPath = dir.Replace(_path, string.Empty);
			deleteDirectory (subPath);
		}
		
		System.IO.Directory.Delete(curPath, false); 
	}

	//=============================================================
	public byte[] readFileByteArray(string path) {
		return localFileIO.readFileByteArray(path);
	}

	public string readFileString(string path) {
		return localFileIO.readFileString(path);
	}

	public Texture2D readFileTexture2D(string path, TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		return localFileIO.readFileTexture2D (path, format, mipmap, linear);
	}

	public Sprite readFileSprite(string path, Rect rect, Vector2 pivot, TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		return localFileIO.readFileSprite (path, rect, pivot, format, mipmap, linear);
	}

	public Sprite readFileSprite(string path, Rect rect, TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		return readFileSprite (path, rect, DEFAULT_PIVOT , format, mipmap, linear);
	}

	/// <summary>
	/// Builds a whole-image sprite with a centre pivot from the texture read here.
	/// </summary>
	public Sprite readFileSprite(string path, TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		Texture2D tex = readFileTexture2D (path, format, mipmap, linear);
		Rect fullRect = new Rect (new Vector2(0, 0), new Vector2(tex.width, tex.height));
		Sprite sprite = Sprite.Create (tex, fullRect, DEFAULT_PIVOT);
		return sprite;
	}

	//=============================================================
	public void writeFileData(string path, string name, byte[] data, bool isDirectoryCheck = true) {
		localFileIO.writeFileData(path, name, data, isDirectoryCheck);
	}
	
	public void writeFileData(string path, string name, string strData, bool isDirectoryCheck = true) {
		localFileIO.writeFileData(path, name, strData, isDirectoryCheck);
	}

	//=============================================================
	public void readAsyncFileByteArray(string path, MonoBehaviour belong, ThreadEndDelegate endCallBack) {
		// Each async read registers with the counters before it starts and passes cancelLoad as
		// its cancel callback.
		entryLoadingEnd(ref endCallBack);
		localFileIO.readAsyncFileByteArray(path, belong, endCallBack, cancelLoad);
	}

	public void readAsyncFileString(string path, MonoBehaviour belong, ThreadEndDelegate endCallBack) {
		entryLoadingEnd(ref endCallBack);
		localFileIO.readAsyncFileString(path, belong, endCallBack, cancelLoad);
	}

	public void readAsyncFileStringLine(string path, MonoBehaviour belong, LocalFileIO.ReadAsyncStringLine lineCallBack, ThreadEndDelegate endCallBack) {
		entryLoadingEnd(ref endCallBack);
		localFileIO.readAsyncFileStringLine(path, belong, lineCallBack, endCallBack, cancelLoad);
	}

	public void readAsyncFileTexture2D(string path, MonoBehaviour belong, ThreadEndDelegate endCallBack
	                                   , TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		entryLoadingEnd(ref endCallBack);
		localFileIO.readAsyncFileTexture2D(path, belong, endCallBack, cancelLoad, format, mipmap, linear);
	}

	public void readAsyncFileSprite(string path, Rect rect, Vector2 pivot, MonoBehaviour belong, ThreadEndDelegate endCallBack
	                                , TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		entryLoadingEnd(ref endCallBack);
		localFileIO.readAsyncFileSprite(path, rect, pivot, belong, endCallBack, cancelLoad, format, mipmap, linear);
	}

	public void readAsyncFileSprite(string path, Rect rect, MonoBehaviour belong, ThreadEndDelegate endCallBack
	                                , TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		entryLoadingEnd(ref endCallBack);
		localFileIO.readAsyncFileSprite(path, rect, DEFAULT_PIVOT, belong, endCallBack, cancelLoad, format, mipmap, linear);
	}

	public void readAsyncFileSprite(string path, MonoBehaviour belong, ThreadEndDelegate endCallBack,
	                                TextureFormat format = TextureFormat.ARGB4444, bool mipmap = false, bool linear = false) {
		entryLoadingEnd(ref endCallBack);
		// The zero rect makes LocalFileIO size the sprite to the whole decoded image.
		localFileIO.readAsyncFileSprite(path, new Rect (0, 0, 0, 0), DEFAULT_PIVOT, belong, endCallBack, cancelLoad, format, mipmap, linear);
	}

	//=============================================================
	public void writeAsyncFileData(string path, string name, byte[] data, MonoBehaviour belong, ThreadEndDelegate endCallBack, bool isDirectoryCheck = true) {
		// Writes use the same counting, with cancelWrite on cancel; a non-empty path needs a
		// trailing "/" as in writeFileData.
		entryWritingEnd(ref endCallBack);
		localFileIO.writeAsyncFileData(path, name, data, belong, endCallBack, cancelWrite, isDirectoryCheck);
	}

	public void writeAsyncFileData(string path, string name, string strData, MonoBehaviour belong, ThreadEndDelegate endCallBack, bool isDirectoryCheck = true) {
		entryWritingEnd(ref endCallBack);
		localFileIO.writeAsyncFileData(path, name, strData, belong, endCallBack, cancelWrite, isDirectoryCheck);
	}
}
}
