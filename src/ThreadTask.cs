/*
 * One unit of work for ThreadManager. Start runs the function on a new background thread, which
 * stores any exception and then marks the task finished. The end and cancel delegates are never
 * run by that thread; they run only when End, Cancel or Abort is called.
 */
using System;
using System.Threading;
using UnityEngine;

// ThreadManager に登録された1つのスレッド処理
public class ThreadTask {
	public delegate void threadFunctionDelegate(ThreadTask task);
	public delegate void ThreadEndDelegate(ThreadTask task);
	public delegate void ThreadCancelDelegate();

	public object commonParam;
	public object endFunction;
	public object threadData1;
	public object threadData2;
	public object threadData3;

	private volatile int _threadIndex;
	/// <summary>
	/// Written by the worker and read from the main thread. It becomes 2 only after _function
	/// returns or throws, so a finished task's exception is already stored.
	/// </summary>
	private volatile int _state;	// 0:待機 1:実行中 2:終了
	private MonoBehaviour _belong;
	private threadFunctionDelegate _function;
	private ThreadEndDelegate _endCallBack;
	private ThreadCancelDelegate _cancelCallBack;
	private Exception _exception;

	public ThreadTask(int index, MonoBehaviour belong, threadFunctionDelegate function, ThreadEndDelegate endCallBack, ThreadCancelDelegate cancelCallBack) {
		_threadIndex = index;
		_belong = belong;
		_function = function;
		_endCallBack = endCallBack;
		_cancelCallBack = cancelCallBack;
	}

	// 中断されたタスクは -1
	public int ThreadIndex {
		get { return _threadIndex; }
	}

	public bool IsThreadStart() {
		return _state >= 1;
	}

	public bool IsThreadEnd() {
		return _state == 2;
	}

	public Exception ThreadException {
		get { return _exception; }
	}

	// 所属する MonoBehaviour が破棄されたか
	public bool IsBelongDestroyed {
		// ReferenceEquals tells a null owner, which never counts as destroyed, from a destroyed
		// one that Unity's == reports as null.
		get { return !ReferenceEquals(_belong, null) && _belong == null; }
	}

	public void Start() {
		_state = 1;
		Thread thread = new Thread(Run);
		// A background thread does not keep the process alive when the app quits.
		thread.IsBackground = true;
		thread.Start();
	}

	private void Run() {
		try {
			_function(this);
		} catch (Exception e) {
			_exception = e;
		}
		_state = 2;
	}

	public void Abort() {
		_threadIndex = -1;
		Cancel();
	}

	public void Cancel() {
		if (_cancelCallBack != null) {
			_cancelCallBack();
		}
	}

	public void End() {
		if (_endCallBack != null) {
			_endCallBack(this);
		}
	}
}
