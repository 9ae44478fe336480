// Stand-in for Unity's engine: WWW, real HTTP through HttpClient, polled by coroutines (isDone).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		static int _inFlight;
		static readonly AutoResetEvent Finished = new AutoResetEvent(false);
		// A frame takes real time on a device (1/30 s): while a call is pending, wait for one to end, at most that long.
		internal static void WaitFrame() { if (Volatile.Read(ref _inFlight) > 0) Finished.WaitOne(33); }
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		volatile bool _done;
		byte[] _bytes = new byte[0];
		string _error;

		public string url { get; }
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (postData != null && (headers == null || !headers.Keys.Any(k => k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))))
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			if (headers != null)
				foreach (var h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
			Interlocked.Increment(ref _inFlight);
			Task.Run(() => Send(request));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (var response = await Client.SendAsync(request, _cancel.Token))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e is OperationCanceledException ? "Request aborted" : e.InnerException?.Message ?? e.Message;
			}
			_done = true;
			Interlocked.Decrement(ref _inFlight);
			Finished.Set();
		}

		public bool isDone { get { return _done; } }
		public override bool keepWaiting { get { return !_done; } }
		/// <summary>
		/// Progress is 0 until the request finishes and then jumps to 1, whereas Unity's WWW
		/// reports fractions while the download runs.
		/// </summary>
		public float progress { get { return _done ? 1f : 0f; } }
		public string error { get { return _done ? _error : null; } }
		public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }
		public string text { get { return _done ? Encoding.UTF8.GetString(_bytes) : ""; } }

		public void Dispose()
		{
			if (!_done) _cancel.Cancel();
		}
	}
}
