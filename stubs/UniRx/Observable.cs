// Stand-in for UniRx: Unit, Observable.Interval, First, Subscribe, AddTo and Button.OnClickAsObservable, run on the engine's frames.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default = new Unit();
	}

	internal sealed class AnonymousObservable<T> : IObservable<T>
	{
		private readonly Func<IObserver<T>, IDisposable> _subscribe;
		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { _subscribe = subscribe; }
		public IDisposable Subscribe(IObserver<T> observer) { return _subscribe(observer); }
	}

	internal sealed class AnonymousObserver<T> : IObserver<T>
	{
		private readonly Action<T> _onNext;
		private readonly Action<Exception> _onError;
		private readonly Action _onCompleted;
		public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted) { _onNext = onNext; _onError = onError; _onCompleted = onCompleted; }
		public void OnNext(T value) { _onNext(value); }
		public void OnError(Exception error) { _onError(error); }
		public void OnCompleted() { _onCompleted(); }
	}

	// Runs its action once, on the first Dispose.
	internal sealed class AnonymousDisposable : IDisposable
	{
		private Action _dispose;
		public AnonymousDisposable(Action dispose) { _dispose = dispose; }
		public void Dispose() { var d = _dispose; _dispose = null; d?.Invoke(); }
	}

	// The object whose coroutines drive the time-based operators.
	public class MainThreadDispatcher : MonoBehaviour
	{
		private static MainThreadDispatcher _instance;

		internal static MainThreadDispatcher Instance
		{
			get
			{
				if (_instance == null)
				{
					var go = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<MainThreadDispatcher>();
				}
				return _instance;
			}
		}
	}

	public static class Observable
	{
		// Emits 0, 1, 2, ... each time the engine's time has moved on by period.
		public static IObservable<long> Interval(TimeSpan period)
		{
			return new AnonymousObservable<long>(observer =>
			{
				var dispatcher = MainThreadDispatcher.Instance;
				var coroutine = dispatcher.StartCoroutine(IntervalLoop((float)period.TotalSeconds, observer));
				return new AnonymousDisposable(() => { if (dispatcher != null) dispatcher.StopCoroutine(coroutine); });
			});
		}

		private static IEnumerator IntervalLoop(float period, IObserver<long> observer)
		{
			float elapsed = 0f;
			for (long count = 0; ; )
			{
				yield return null;
				elapsed += Time.deltaTime;
				while (elapsed >= period)
				{
					elapsed -= period;
					observer.OnNext(count++);
				}
			}
		}

		public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return new AnonymousObservable<T>(observer =>
			{
				bool done = false;
				IDisposable upstream = null;
				upstream = source.Subscribe(new AnonymousObserver<T>(x =>
				{
					if (done || !predicate(x)) return;
					done = true;
					upstream?.Dispose();
					observer.OnNext(x);
					observer.OnCompleted();
				}, observer.OnError, () => { if (!done) observer.OnError(new InvalidOperationException("sequence is empty")); }));
				if (done) upstream.Dispose();
				return upstream;
			});
		}
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, e => throw e, () => { }));
		}
	}

	public static class DisposableExtensions
	{
		// Disposes the subscription when the component's GameObject is destroyed.
		public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
		{
			// A null component is not checked here, unlike UniRx, whose AddTo disposes the
			// subscription at once when given null and returns it.
			var trigger = gameObjectComponent.GetComponent<Triggers.ObservableDestroyTrigger>();
			if (trigger == null) trigger = gameObjectComponent.gameObject.AddComponent<Triggers.ObservableDestroyTrigger>();
			trigger.AddDisposableOnDestroy(disposable);
			return disposable;
		}
	}

	public static class UnityUIComponentExtensions
	{
		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return new AnonymousObservable<Unit>(observer =>
			{
				UnityAction onClick = () => observer.OnNext(Unit.Default);
				button.onClick.AddListener(onClick);
				return new AnonymousDisposable(() => button.onClick.RemoveListener(onClick));
			});
		}
	}
}
