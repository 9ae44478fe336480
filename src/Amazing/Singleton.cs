/*
 * Lazily created, lock-guarded shared instance for any reference type, built through Activator so
 * a private constructor works.
 */
using System;

namespace Amazing {
public class Singleton<T> where T : class {
	private static T _instance;
	private static readonly object _lock = new object();

	public static T Instance {
		get { return CreateInstance(); }
	}

	// インスタンスが無ければ生成して返す
	public static T CreateInstance() {
		lock (_lock) {
			if (_instance == null) {
				// The true argument lets Activator use a non-public parameterless constructor.
				_instance = (T)Activator.CreateInstance(typeof(T), true);
			}
			return _instance;
		}
	}

	// インスタンスを破棄する（次の Instance で作り直す）
	public void DestroyInstance() {
		lock (_lock) {
			_instance = null;
		}
	}

	public static bool IsInstanceNull() {
		return _instance == null;
	}
}
}
