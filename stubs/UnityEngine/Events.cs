// Stand-in for Unity's engine: UnityEvent and UnityAction (listeners called by Invoke).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase CopyPersistent();
	}

	[Serializable]
	public abstract class UnityEventBase<TAction> : UnityEventBase where TAction : Delegate
	{
		readonly List<TAction> _listeners = new List<TAction>();
		public void AddListener(TAction call) { _listeners.Add(call); }
		public void RemoveListener(TAction call) { _listeners.Remove(call); }
		public void RemoveAllListeners() { _listeners.Clear(); }
		/// <summary>
		/// The copy starts with no listeners. Unity also drops runtime listeners here but keeps
		/// persistent ones, which this stub does not have.
		/// </summary>
		internal override UnityEventBase CopyPersistent() { return (UnityEventBase)Activator.CreateInstance(GetType()); }
		protected void Each(Action<TAction> call)
		{
			foreach (var l in _listeners.ToArray()) call(l);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke() { Each(l => l()); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0) { Each(l => l(arg0)); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
	{
		public void Invoke(T0 arg0, T1 arg1) { Each(l => l(arg0, arg1)); }
	}
}
