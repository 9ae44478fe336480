// Stand-in for the game's server: HTTP on 127.0.0.1 at a free port, answering from the sample data in data/ and res/.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	// Url/domain/get answers data/domain/get.json, where "{host}" becomes Url: the app server is Url/app/, the resource server Url/res/.
	// An app path answers a test's own answer for it, else data/<path>.json, else {}. res/<file> answers a test's own answer, else the file under res/.
	// user/register and user/signin hand out a key and iv per user; a body that is not plain JSON is decrypted with them.
	public class StubServer : IDisposable
	{
		public class Request
		{
			public string Path;
			public Dictionary<string, string> Headers;
			public string Body;		// as sent
			public string Json;		// decrypted
		}

		private const string HEADER_USER_ID = "user_id";

		private readonly HttpListener _listener = new HttpListener();
		private readonly string _root = Path.Combine(Path.GetDirectoryName(typeof(StubServer).Assembly.Location), "GameServer");
		private readonly ConcurrentDictionary<string, (int status, string json)> _answers = new ConcurrentDictionary<string, (int, string)>();
		private readonly ConcurrentDictionary<int, (string key, string iv)> _crypts = new ConcurrentDictionary<int, (string, string)>();
		private readonly List<Request> _requests = new List<Request>();
		private int _lastUserId = 1000;

		public string Url { get; }
		public string DomainUrl { get { return Url + "domain/get"; } }

		public StubServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			_listener.Prefixes.Add(Url);
			_listener.Start();
			new Thread(Listen) { IsBackground = true }.Start();
		}

		// A test's own answer (or status code) for an app path such as "friend/accept"; json null answers {}.
		public void SetAnswer(string path, string json, int status = 200) { _answers[path] = (status, json); }
		public void ClearAnswer(string path) { _answers.TryRemove(path, out _); }

		// The requests received on a path, oldest first, with their bodies decrypted.
		public Request[] Received(string path)
		{
			lock (_requests) return _requests.Where(r => r.Path == path).ToArray();
		}

		public void Dispose() { _listener.Close(); }

		private void Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = _listener.GetContext(); }
				catch (Exception) { return; }	// closed
				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		private void Handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.TrimStart('/');
			int status = 200;
			byte[] body;
			if (path.StartsWith("res/") && !_answers.ContainsKey(path))
			{
				string file = Path.Combine(_root, path);
				body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
				status = File.Exists(file) ? 200 : 404;
			}
			else
			{
				if (path.StartsWith("app/")) path = path.Substring(4);
				string json = Answer(path, context.Request, out status);
				body = Encoding.UTF8.GetBytes(json.Replace("{host}", Url));
				context.Response.ContentType = "application/json";
			}
			context.Response.StatusCode = status;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		private string Answer(string path, HttpListenerRequest httpRequest, out int status)
		{
			var request = new Request { Path = path, Headers = httpRequest.Headers.AllKeys.ToDictionary(k => k, k => httpRequest.Headers[k]) };
			int.TryParse(httpRequest.Headers[HEADER_USER_ID], out int userId);
			using (var reader = new StreamReader(httpRequest.InputStream)) request.Body = reader.ReadToEnd();
			request.Json = Decrypt(request.Body, userId);
			lock (_requests) _requests.Add(request);

			status = 200;
			if (_answers.TryGetValue(path, out var own))
			{
				status = own.status;
				return own.json ?? "{}";
			}
			string file = Path.Combine(_root, "data", path + ".json");
			string json = File.Exists(file) ? File.ReadAllText(file) : "{}";
			if (path == "user/register" || path == "user/signin")
			{
				json = Authorize(JObject.Parse(json), path == "user/register" ? Interlocked.Increment(ref _lastUserId) : userId);
			}
			return json;
		}

		// Gives the user its ids and a new key and iv, and keeps them for the user's next requests.
		private string Authorize(JObject answer, int userId)
		{
			var crypt = (key: RandomText(32), iv: RandomText(16));
			_crypts[userId] = crypt;
			answer["user"]["userId"] = userId;
			answer["user"]["viewId"] = 100000000 + userId;
			answer["userAuth"] = new JObject { ["key"] = crypt.key, ["iv"] = crypt.iv };
			return answer.ToString();
		}

		private string Decrypt(string body, int userId)
		{
			if (body.TrimStart().StartsWith("{") || !_crypts.TryGetValue(userId, out var crypt)) return body;
			using (Aes aes = Aes.Create())
			{
				aes.Key = Encoding.UTF8.GetBytes(crypt.key);
				return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(body), Encoding.UTF8.GetBytes(crypt.iv)));
			}
		}

		private static string RandomText(int length)
		{
			const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			return new string(Enumerable.Range(0, length).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]).ToArray());
		}
	}
}
