// Stand-in for UniRx.Triggers: UpdateAsObservable on a Component (fires on every Update) and the destroy trigger behind AddTo.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
	public class ObservableUpdateTrigger : MonoBehaviour
	{
		private event Action _update;

		private void Update() { _update?.Invoke(); }

		public IObservable<Unit> UpdateAsObservable()
		{
			return new AnonymousObservable<Unit>(observer =>
			{
				Action onUpdate = () => observer.OnNext(Unit.Default);
				_update += onUpdate;
				return new AnonymousDisposable(() => _update -= onUpdate);
			});
		}
	}

	public class ObservableDestroyTrigger : MonoBehaviour
	{
		private readonly List<IDisposable> _disposables = new List<IDisposable>();

		/// <summary>
		/// A disposable added after OnDestroy is kept here and never disposed, unlike UniRx, which
		/// disposes it at once.
		/// </summary>
		public void AddDisposableOnDestroy(IDisposable disposable) { _disposables.Add(disposable); }

		private void OnDestroy()
		{
			foreach (var d in _disposables) d.Dispose();
			_disposables.Clear();
		}
	}

	public static class ObservableTriggerExtensions
	{
		public static IObservable<Unit> UpdateAsObservable(this Component component)
		{
			var trigger = component.GetComponent<ObservableUpdateTrigger>();
			if (trigger == null) trigger = component.gameObject.AddComponent<ObservableUpdateTrigger>();
			return trigger.UpdateAsObservable();
		}
	}
}
