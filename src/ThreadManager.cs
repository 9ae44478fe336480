/*
 * Runs delegates on background threads, at most MAX_THREAD_NUM at once, moving queued tasks from a
 * wait list to an active list in entry order. A hidden updater object, created on first entry,
 * calls update each frame on the main thread. update takes finished tasks off the active list,
 * starts waiting ones, and runs their end or cancel callbacks there. All list access goes through
 * one lock, and callbacks are invoked outside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ワーカースレッドの管理。終了コールバックはメインスレッド(Update)で呼ぶ
public static class ThreadManager {
	/// <summary>
	/// At least 2 even on a single core; for example, 8 cores allow 8 tasks at once.
	/// </summary>
	private static readonly int MAX_THREAD_NUM = Math.Max(2, Environment.ProcessorCount);
	private static readonly object _lock = new object();
	private static List<ThreadTask> _waitList = new List<ThreadTask>();
	private static List<ThreadTask> _activeList = new List<ThreadTask>();
	/// <summary>
	/// Only increases, so each task gets a unique index from 0 upward.
	/// </summary>
	private static int _indexCounter = 0;
	private static ThreadManagerUpdater _updater;

	// 実行中(終了通知待ちを含む)のタスク数
	public static int TaskNum {
		// Finished tasks stay counted until the next update takes them off.
		get { lock (_lock) { return _activeList.Count; } }
	}

	// 実行待ちのタスク数
	public static int TaskWaitNum {
		get { lock (_lock) { return _waitList.Count; } }
	}

	public static ThreadTask EntryThread(MonoBehaviour belong, ThreadTask.threadFunctionDelegate function, ThreadTask.ThreadEndDelegate endCallBack = null,
	                                     ThreadTask.ThreadCancelDelegate cancelCallBack = null, object threadData1 = null, object threadData2 = null, object threadData3 = null, object commonParam = null) {
		// May create a GameObject, so this has to be called on the main thread.
		checkUpdater();
		ThreadTask task;
		lock (_lock) {
			task = new ThreadTask(_indexCounter++, belong, function, endCallBack, cancelCallBack);
			task.threadData1 = threadData1;
			task.threadData2 = threadData2;
			task.threadData3 = threadData3;
			task.commonParam = commonParam;
			_waitList.Add(task);
		}
		// Starts at once if a slot is free; otherwise the task waits until update or an abort
		// frees one.
		startWaitThread();
		return task;
	}

	public static void AbortThread(int threadIndex) {
		// A negative index is ignored, including the -1 an aborted task reports.
		if (threadIndex < 0) {
			return;
		}
		ThreadTask task = null;
		lock (_lock) {
			task = _activeList.Find(t => t.ThreadIndex == threadIndex) ?? _waitList.Find(t => t.ThreadIndex == threadIndex);
			if (task != null) {
				_activeList.Remove(task);
				_waitList.Remove(task);
			}
		}
		if (task != null) {
			// Abort only marks the task and calls its cancel callback on this thread. A started
			// worker keeps running, and because the task has left the active list, its end
			// callback is never called.
			task.Abort();
		}
		// Aborting an active task frees a slot, so the next waiting task starts here.
		startWaitThread();
	}

	// アプリケーション終了時などに全スレッドを中断する
	public static void AbortThreadAll() {
		List<ThreadTask> tasks;
		lock (_lock) {
			// Copied and cleared under the lock, then aborted outside it, so cancel callbacks may
			// call back into this class.
			tasks = new List<ThreadTask>(_activeList);
			tasks.AddRange(_waitList);
			_activeList.Clear();
			_waitList.Clear();
		}
		foreach (ThreadTask task in tasks) {
			task.Abort();
		}
	}

	// 所属先が破棄されたタスクを中断する
	public static void CleanThread() {
		List<ThreadTask> tasks;
		lock (_lock) {
			// IsBelongDestroyed is false for tasks with no owner, so those are never cleaned here.
			tasks = _activeList.FindAll(t => t.IsBelongDestroyed);
			tasks.AddRange(_waitList.FindAll(t => t.IsBelongDestroyed));
			_activeList.RemoveAll(t => t.IsBelongDestroyed);
			_waitList.RemoveAll(t => t.IsBelongDestroyed);
		}
		foreach (ThreadTask task in tasks) {
			task.Abort();
		}
		startWaitThread();
	}

	public static void ShowActiveThreadDebugLog() {
		lock (_lock) {
			Debug.Log(string.Format("ThreadManager active:{0} wait:{1}", _activeList.Count, _waitList.Count));
			foreach (ThreadTask task in _activeList) {
				Debug.Log(string.Format("[active] index:{0} end:{1} data:{2} {3} {4}", task.ThreadIndex, task.IsThreadEnd(), task.threadData1, task.threadData2, task.threadData3));
			}
			foreach (ThreadTask task in _waitList) {
				Debug.Log(string.Format("[wait] index:{0} data:{1} {2} {3}", task.ThreadIndex, task.threadData1, task.threadData2, task.threadData3));
			}
		}
	}

	//=============================================================
	private static void checkUpdater() {
		// Unity's == makes a destroyed updater read as null, so a new one is made.
		if (_updater == null) {
			GameObject obj = new GameObject("ThreadManager");
			UnityEngine.Object.DontDestroyOnLoad(obj);
			_updater = obj.AddComponent<ThreadManagerUpdater>();
		}
	}

	private static void startWaitThread() {
		lock (_lock) {
			// Example: with a limit of 2, two active tasks and three waiting, nothing starts until
			// a slot frees; then the oldest waiting task goes first.
			while (_waitList.Count > 0 && _activeList.Count < MAX_THREAD_NUM) {
				ThreadTask task = _waitList[0];
				_waitList.RemoveAt(0);
				_activeList.Add(task);
				task.Start();
			}
		}
	}

	// メインスレッドから毎フレーム呼ばれる
	private static void update() {
		List<ThreadTask> endTasks;
		lock (_lock) {
			// Snapshot taken once; a task that finishes after this line waits for the next frame.
			endTasks = _activeList.FindAll(t => t.IsThreadEnd());
			_activeList.RemoveAll(t => endTasks.Contains(t));
		}
		// Freed slots are refilled before the callbacks run.
		startWaitThread();
		foreach (ThreadTask task in endTasks) {
			// An exception is logged and leads to the cancel callback instead of the end callback;
			// a destroyed owner also gets cancel.
			if (task.ThreadException != null) {
				Debug.LogException(task.ThreadException);
				task.Cancel();
			} else if (task.IsBelongDestroyed) {
				task.Cancel();
			} else {
				task.End();
			}
		}
	}

	private class ThreadManagerUpdater : MonoBehaviour {
		void Update() {
			ThreadManager.update();
		}
	}
}
