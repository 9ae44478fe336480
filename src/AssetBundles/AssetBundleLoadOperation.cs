/*
 * Wraps a loading coroutine in an IEnumerator so callers can yield the operation itself. Start
 * must set the routine before anything iterates it. SetError records a failure, which IsError and
 * ShowErrorAlert then read. Subclasses supply the error code, and for assets also hold the loaded
 * object.
 */
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// アセットバンドルの読み込み処理。コルーチンとして回すと読み込みが進む
	/// </summary>
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		private IEnumerator _routine;
		private string _error;

		public object Current { get { return _routine.Current; } }

		public bool MoveNext()
		{
			return _routine.MoveNext();
		}

		/// <summary>
		/// Does nothing, so a finished operation cannot be run again.
		/// </summary>
		public void Reset()
		{
		}

		internal void Start(IEnumerator routine)
		{
			_routine = routine;
		}

		internal void SetError(string error)
		{
			_error = error;
		}

		public bool IsError()
		{
			return _error != null;
		}

		// エラーダイアログに出すコード
		protected abstract int ErrorCode { get; }

		/// <summary>
		/// リトライかタイトルへ戻るかを選ばせる
		/// </summary>
		public IEnumerator ShowErrorAlert(IEnumerator retryCoroutine)
		{
			Debug.LogWarning(_error);
			return ErrorAlertViewController.ShowCoroutine(retryCoroutine, ErrorCode);
		}
	}

	/// <summary>
	/// アセットバンドルからアセットを読み込む処理
	/// </summary>
	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		internal Object _asset;

		public T GetAsset<T>() where T : Object
		{
			return _asset as T;
		}
	}
}
