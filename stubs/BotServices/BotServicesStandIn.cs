// STAND-IN: a small working replacement for the two cloud services the messenger-bot module
// (001_SmartAssistantHandlers) links the server to. It is not the real service. On 127.0.0.1 at a free
// port (BaseUrl) it serves:
//  - classic SignalR 2 hubs (protocol 2.1: negotiate, serverSentEvents connect, start, send, abort) under
//    /signalr: "VideoSurveillanceServerCommunicationHub" (the bot; Basic authorisation against its accounts)
//    and "SmartAssistantCommunicationHub" (the assistant). It keeps every call a server makes, answers
//    UpdateConfig / UpdateConfigsAsync / UpdateServerCapabilities with true, and pushes requests to the
//    connected servers ("ProcessRequest") when told to;
//  - the bot service's REST API (api/v1|v2: accounts, systems, users, licence, e-mail, confirmation codes,
//    invites) over in-memory accounts, systems and users, Basic authorisation as user:password hash.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BotServices
{
	public class BotServicesStandIn : IDisposable
	{
		public const string BotHub = "VideoSurveillanceServerCommunicationHub";
		public const string AssistantHub = "SmartAssistantCommunicationHub";

		private readonly TcpListener _listener;
		private readonly ConcurrentDictionary<string, string> _accounts = new ConcurrentDictionary<string, string>();
		private readonly ConcurrentDictionary<string, Session> _sessions = new ConcurrentDictionary<string, Session>();
		private readonly List<HubCall> _calls = new List<HubCall>();
		private readonly ConcurrentDictionary<Guid, string> _systems = new ConcurrentDictionary<Guid, string>();
		private readonly ConcurrentDictionary<Guid, ConcurrentDictionary<Guid, JObject>> _users = new ConcurrentDictionary<Guid, ConcurrentDictionary<Guid, JObject>>();
		private readonly ConcurrentDictionary<string, JObject> _licences = new ConcurrentDictionary<string, JObject>();
		private readonly ConcurrentDictionary<string, int> _codes = new ConcurrentDictionary<string, int>();
		private readonly Random _random = new Random();
		private volatile bool _stopped;

		public BotServicesStandIn()
		{
			_listener = new TcpListener(IPAddress.Loopback, 0);
			_listener.Start();
			BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/";
			Task.Run(AcceptLoop);
		}

		/// <summary>The services' address (REST API and the hubs under /signalr).</summary>
		public string BaseUrl { get; }

		/// <summary>The e-mails the bot service was asked to send.</summary>
		public ConcurrentQueue<JObject> SentEmails { get; } = new ConcurrentQueue<JObject>();

		/// <summary>The invites sent: system id and user token.</summary>
		public ConcurrentQueue<Tuple<Guid, Guid>> SentInvites { get; } = new ConcurrentQueue<Tuple<Guid, Guid>>();

		/// <summary>An account of the bot service: login and password hash.</summary>
		public void AddAccount(string userName, string passwordHash) => _accounts[userName] = passwordHash;

		/// <summary>The confirmation code made for a resource (0 if none).</summary>
		public int GetConfirmationCode(string resourceName) => _codes.TryGetValue(resourceName, out var code) ? code : 0;

		/// <summary>The headers and query of the open connections to a hub.</summary>
		public IList<HubClient> GetClients(string hub) => _sessions.Values.Where(s => s.Open && s.Hubs.Contains(hub, StringComparer.OrdinalIgnoreCase)).Select(s => s.Client).ToList();

		/// <summary>Waits until a client is connected to the hub.</summary>
		public HubClient WaitForClient(string hub, TimeSpan timeout)
		{
			var end = DateTime.UtcNow + timeout;
			while (DateTime.UtcNow < end)
			{
				var client = _sessions.Values.FirstOrDefault(s => s.Open && s.Started && s.Hubs.Contains(hub, StringComparer.OrdinalIgnoreCase));
				if (client != null)
					return client.Client;
				Thread.Sleep(50);
			}
			return null;
		}

		/// <summary>Waits for a call of the method on the hub (calls already made count) and hands it out once.</summary>
		public HubCall WaitForCall(string hub, string method, TimeSpan timeout) => WaitForCall(hub, method, timeout, c => true);

		/// <summary>Waits for a call of the method on the hub that matches (calls already made count) and hands it out once.</summary>
		public HubCall WaitForCall(string hub, string method, TimeSpan timeout, Func<HubCall, bool> match)
		{
			var end = DateTime.UtcNow + timeout;
			lock (_calls)
			{
				while (true)
				{
					var call = _calls.FirstOrDefault(c => string.Equals(c.Hub, hub, StringComparison.OrdinalIgnoreCase) && c.Method == method && match(c));
					if (call != null)
					{
						_calls.Remove(call);
						return call;
					}
					var left = end - DateTime.UtcNow;
					if (left <= TimeSpan.Zero || !Monitor.Wait(_calls, left))
						return null;
				}
			}
		}

		/// <summary>Pushes a request ("ProcessRequest") to every server connected to the hub; how many got it.</summary>
		public int SendRequest(string hub, object request)
		{
			var message = new JObject { ["H"] = hub, ["M"] = "ProcessRequest", ["A"] = new JArray(JToken.FromObject(request)) };
			var sessions = _sessions.Values.Where(s => s.Open && s.Hubs.Contains(hub, StringComparer.OrdinalIgnoreCase)).ToList();
			foreach (var session in sessions)
				session.Push(message);
			return sessions.Count;
		}

		public void Dispose()
		{
			_stopped = true;
			_listener.Stop();
			foreach (var session in _sessions.Values)
				session.Close();
		}

		private async Task AcceptLoop()
		{
			while (!_stopped)
			{
				TcpClient client;
				try
				{
					client = await _listener.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				var _ = Task.Run(() => Serve(client));
			}
		}

		private void Serve(TcpClient client)
		{
			var stream = client.GetStream();
			bool keep = true;
			try
			{
				while (keep && !_stopped)
				{
					var request = Request.Read(stream);
					if (request == null)
						break;
					keep = Handle(request, stream);
				}
			}
			catch (Exception)
			{
			}
			if (!keep)
				return;
			client.Close();
		}

		/// <summary>Answers one request; false when the connection now belongs to an event stream.</summary>
		private bool Handle(Request request, Stream stream)
		{
			if (request.Path.StartsWith("/signalr/"))
				return HandleSignalR(request, stream);
			var answer = HandleRest(request);
			Respond(stream, answer.Item1, answer.Item2);
			return true;
		}

		private bool HandleSignalR(Request request, Stream stream)
		{
			string action = request.Path.Substring("/signalr/".Length);
			var hubs = ParseHubs(request.Query("connectionData"));
			if (action == "negotiate")
			{
				if (hubs.Contains(BotHub, StringComparer.OrdinalIgnoreCase) && !Authorized(request.Header("authorization")))
				{
					Respond(stream, HttpStatusCode.Unauthorized, null);
					return true;
				}
				var token = Guid.NewGuid().ToString("N");
				var session = new Session(token, hubs, new HubClient(request.Headers, request.QueryValues));
				_sessions[token] = session;
				Respond(stream, HttpStatusCode.OK, new JObject
				{
					["Url"] = "/signalr", ["ConnectionToken"] = token, ["ConnectionId"] = token, ["KeepAliveTimeout"] = null,
					["DisconnectTimeout"] = 30.0, ["ConnectionTimeout"] = 110.0, ["TryWebSockets"] = false,
					["ProtocolVersion"] = request.Query("clientProtocol") ?? "2.1", ["TransportConnectTimeout"] = 5.0, ["LongPollDelay"] = 0.0
				});
				return true;
			}
			Session current;
			if (!_sessions.TryGetValue(request.Query("connectionToken") ?? string.Empty, out current))
			{
				Respond(stream, HttpStatusCode.BadRequest, null);
				return true;
			}
			switch (action)
			{
				case "connect":
				case "reconnect":
					if (request.Query("transport") != "serverSentEvents")
					{
						Respond(stream, HttpStatusCode.BadRequest, null);
						return true;
					}
					current.Attach(stream);
					return false;
				case "start":
					current.Started = true;
					Respond(stream, HttpStatusCode.OK, new JObject { ["Response"] = "started" });
					return true;
				case "send":
					Respond(stream, HttpStatusCode.OK, Invoke(current, request));
					return true;
				case "abort":
					current.Close();
					_sessions.TryRemove(current.Token, out current);
					Respond(stream, HttpStatusCode.OK, null);
					return true;
				default:
					Respond(stream, HttpStatusCode.NotFound, null);
					return true;
			}
		}

		private JObject Invoke(Session session, Request request)
		{
			var form = ParseForm(request.BodyText);
			var invocation = JObject.Parse(form["data"]);
			var call = new HubCall((string)invocation["H"], (string)invocation["M"], (JArray)invocation["A"] ?? new JArray(), session.Client);
			lock (_calls)
			{
				_calls.Add(call);
				Monitor.PulseAll(_calls);
			}
			var answer = new JObject { ["I"] = invocation["I"] };
			if (call.Method == "UpdateConfig" || call.Method == "UpdateConfigsAsync" || call.Method == "UpdateServerCapabilities")
				answer["R"] = true;
			return answer;
		}

		private Tuple<HttpStatusCode, JToken> HandleRest(Request request)
		{
			var segments = request.Path.Trim('/').Split('/');
			if (segments.Length < 2 || segments[0] != "api")
				return Answer(HttpStatusCode.NotFound);
			string caller = Caller(request.Header("authorization"));
			var rest = segments.Skip(2).ToArray();
			// Confirmation codes need no account.
			if (segments[1] == "v2" && rest.Length >= 3 && rest[1] == "confirmationcode")
			{
				if (rest[2] == "create" && request.Method == "POST")
				{
					lock (_random)
						_codes[rest[0]] = _random.Next(100000, 1000000);
					return Answer(HttpStatusCode.OK);
				}
				int code;
				if (rest.Length == 4 && rest[3] == "validate" && int.TryParse(rest[2], out code))
					return Answer(_codes.TryGetValue(rest[0], out var made) && made == code ? HttpStatusCode.OK : HttpStatusCode.BadRequest);
				return Answer(HttpStatusCode.NotFound);
			}
			if (rest.Length == 1 && rest[0] == "accounts" && request.Method == "POST")
			{
				var credential = JObject.Parse(request.BodyText);
				return Answer(_accounts.TryAdd((string)credential["UserName"], (string)credential["PasswordHash"]) ? HttpStatusCode.Created : HttpStatusCode.Conflict);
			}
			if (rest.Length == 2 && rest[0] == "accounts" && rest[1] == "password" && request.Method == "PUT")
			{
				var credential = JObject.Parse(request.BodyText);
				int code;
				string userName = (string)credential["UserName"];
				if (!int.TryParse(request.Query("confirmationCode"), out code) || !_codes.TryGetValue(userName ?? string.Empty, out var made) || made != code || !_accounts.ContainsKey(userName))
					return Answer(HttpStatusCode.BadRequest);
				_accounts[userName] = (string)credential["PasswordHash"];
				return Answer(HttpStatusCode.OK);
			}
			if (caller == null)
				return Answer(HttpStatusCode.Unauthorized);
			if (rest.Length == 1 && rest[0] == "sendemail" && request.Method == "POST")
			{
				SentEmails.Enqueue(JObject.Parse(request.BodyText));
				return Answer(HttpStatusCode.OK);
			}
			if (rest.Length >= 2 && rest[0] == "accounts")
			{
				string key = rest[1] + "/" + (rest.Length > 2 ? rest[2] : string.Empty);
				if (request.Method == "PUT")
				{
					_licences[rest[1] + "/"] = JObject.Parse(request.BodyText);
					return Answer(HttpStatusCode.OK);
				}
				JObject licence;
				if (_licences.TryGetValue(key, out licence) || _licences.TryGetValue(rest[1] + "/", out licence) && rest.Length > 2 && (string)licence["LicenceId"] == rest[2])
					return Answer(HttpStatusCode.OK, licence);
				return Answer(HttpStatusCode.NotFound);
			}
			Guid systemId;
			if (rest.Length < 2 || rest[0] != "systems" || !Guid.TryParse(rest[1], out systemId))
				return Answer(HttpStatusCode.NotFound);
			if (rest.Length == 2)
			{
				if (request.Method == "POST")
					return Answer(_systems.TryAdd(systemId, caller) ? HttpStatusCode.Created : HttpStatusCode.Conflict);
				if (request.Method == "DELETE")
				{
					string owner;
					if (!_systems.TryGetValue(systemId, out owner) || owner != caller)
						return Answer(HttpStatusCode.NotFound);
					_systems.TryRemove(systemId, out owner);
					_users.TryRemove(systemId, out var dropped);
					return Answer(HttpStatusCode.OK);
				}
				return Answer(HttpStatusCode.NotFound);
			}
			if (!_systems.TryGetValue(systemId, out var systemOwner) || systemOwner != caller || rest[2] != "users")
				return Answer(HttpStatusCode.NotFound);
			var users = _users.GetOrAdd(systemId, id => new ConcurrentDictionary<Guid, JObject>());
			if (rest.Length == 3)
			{
				if (request.Method == "GET")
					return Answer(HttpStatusCode.OK, new JArray(users.Values));
				if (request.Method == "POST")
				{
					var user = JObject.Parse(request.BodyText);
					return Answer(users.TryAdd((Guid)user["Token"], user) ? HttpStatusCode.Created : HttpStatusCode.Conflict);
				}
				return Answer(HttpStatusCode.NotFound);
			}
			Guid token;
			if (!Guid.TryParse(rest[3], out token) || !users.ContainsKey(token))
				return Answer(HttpStatusCode.NotFound);
			if (rest.Length == 5 && rest[4] == "sendinvite" && request.Method == "POST")
			{
				SentInvites.Enqueue(Tuple.Create(systemId, token));
				return Answer(HttpStatusCode.OK);
			}
			if (request.Method == "PUT")
			{
				users[token] = JObject.Parse(request.BodyText);
				return Answer(HttpStatusCode.OK);
			}
			if (request.Method == "DELETE")
			{
				users.TryRemove(token, out var removed);
				return Answer(HttpStatusCode.OK);
			}
			return Answer(HttpStatusCode.NotFound);
		}

		private static Tuple<HttpStatusCode, JToken> Answer(HttpStatusCode status, JToken body = null) => Tuple.Create(status, body);

		private bool Authorized(string authorization) => Caller(authorization) != null;

		/// <summary>The account a Basic authorisation signs in, or null.</summary>
		private string Caller(string authorization)
		{
			if (authorization == null || !authorization.StartsWith("Basic "))
				return null;
			string pair;
			try
			{
				pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6)));
			}
			catch (FormatException)
			{
				return null;
			}
			int colon = pair.IndexOf(':');
			if (colon < 0)
				return null;
			string user = pair.Substring(0, colon);
			return _accounts.TryGetValue(user, out var hash) && hash == pair.Substring(colon + 1) ? user : null;
		}

		private static List<string> ParseHubs(string connectionData)
		{
			if (string.IsNullOrEmpty(connectionData))
				return new List<string>();
			return JArray.Parse(connectionData).OfType<JObject>()
				.Select(h => (string)(h.GetValue("name", StringComparison.OrdinalIgnoreCase))).ToList();
		}

		private static Dictionary<string, string> ParseForm(string body)
		{
			var result = new Dictionary<string, string>();
			foreach (var pair in (body ?? string.Empty).Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0)
					result[Uri.UnescapeDataString(pair.Substring(0, eq).Replace('+', ' '))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
			return result;
		}

		private static void Respond(Stream stream, HttpStatusCode status, JToken body)
		{
			var content = body == null ? new byte[0] : Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
			var head = "HTTP/1.1 " + (int)status + " " + status + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + content.Length + "\r\n\r\n";
			var bytes = Encoding.ASCII.GetBytes(head);
			stream.Write(bytes, 0, bytes.Length);
			stream.Write(content, 0, content.Length);
			stream.Flush();
		}

		/// <summary>The headers and query string a server connected with.</summary>
		public class HubClient
		{
			public HubClient(IDictionary<string, string> headers, IDictionary<string, string> query)
			{
				Headers = headers;
				Query = query;
			}

			/// <summary>Header names in lower case.</summary>
			public IDictionary<string, string> Headers { get; }

			public IDictionary<string, string> Query { get; }
		}

		/// <summary>One hub method a server called, with its arguments.</summary>
		public class HubCall
		{
			public HubCall(string hub, string method, JArray arguments, HubClient client)
			{
				Hub = hub;
				Method = method;
				Arguments = arguments;
				Client = client;
			}

			public string Hub { get; }
			public string Method { get; }
			public JArray Arguments { get; }
			public HubClient Client { get; }
		}

		private class Session
		{
			private readonly object _sync = new object();
			private readonly Queue<JObject> _pending = new Queue<JObject>();
			private Stream _events;
			private long _messageId;

			public Session(string token, List<string> hubs, HubClient client)
			{
				Token = token;
				Hubs = hubs;
				Client = client;
				Open = true;
			}

			public string Token { get; }
			public List<string> Hubs { get; }
			public HubClient Client { get; }
			public bool Open { get; private set; }
			public bool Started { get; set; }

			/// <summary>Makes the stream the session's event stream: "initialized", the init message, then what waits.</summary>
			public void Attach(Stream stream)
			{
				lock (_sync)
				{
					_events?.Dispose();
					_events = stream;
					var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/event-stream\r\nCache-Control: no-cache\r\nTransfer-Encoding: chunked\r\n\r\n");
					stream.Write(head, 0, head.Length);
					WriteEvent("initialized");
					WriteEvent(new JObject { ["C"] = NextId(), ["S"] = 1, ["M"] = new JArray() }.ToString(Formatting.None));
					while (_pending.Count > 0)
						WriteMessage(_pending.Dequeue());
				}
			}

			public void Push(JObject message)
			{
				lock (_sync)
				{
					if (_events == null)
						_pending.Enqueue(message);
					else
						WriteMessage(message);
				}
			}

			public void Close()
			{
				lock (_sync)
				{
					Open = false;
					if (_events == null)
						return;
					try
					{
						var end = Encoding.ASCII.GetBytes("0\r\n\r\n");
						_events.Write(end, 0, end.Length);
					}
					catch (Exception)
					{
					}
					_events.Dispose();
					_events = null;
				}
			}

			private string NextId() => (++_messageId).ToString();

			private void WriteMessage(JObject message)
			{
				WriteEvent(new JObject { ["C"] = NextId(), ["M"] = new JArray(message) }.ToString(Formatting.None));
			}

			private void WriteEvent(string data)
			{
				var payload = Encoding.UTF8.GetBytes("data: " + data + "\n\n");
				var size = Encoding.ASCII.GetBytes(payload.Length.ToString("X") + "\r\n");
				var crlf = Encoding.ASCII.GetBytes("\r\n");
				try
				{
					_events.Write(size, 0, size.Length);
					_events.Write(payload, 0, payload.Length);
					_events.Write(crlf, 0, crlf.Length);
					_events.Flush();
				}
				catch (Exception)
				{
					Open = false;
				}
			}
		}

		private class Request
		{
			public string Method { get; private set; }
			public string Path { get; private set; }
			public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();
			public Dictionary<string, string> QueryValues { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			public string BodyText { get; private set; }

			public string Header(string name) => Headers.TryGetValue(name, out var value) ? value : null;

			public string Query(string name) => QueryValues.TryGetValue(name, out var value) ? value : null;

			public static Request Read(Stream stream)
			{
				var head = new StringBuilder();
				int b;
				while ((b = stream.ReadByte()) >= 0)
				{
					head.Append((char)b);
					if (head.Length >= 4 && head[head.Length - 1] == '\n' && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
						break;
				}
				if (b < 0)
					return null;
				var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
				var first = lines[0].Split(' ');
				var request = new Request { Method = first[0] };
				var target = first[1];
				int question = target.IndexOf('?');
				request.Path = question < 0 ? target : target.Substring(0, question);
				if (question >= 0)
				{
					foreach (var pair in target.Substring(question + 1).Split('&'))
					{
						int eq = pair.IndexOf('=');
						if (eq > 0)
							request.QueryValues[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
					}
				}
				foreach (var line in lines.Skip(1))
				{
					int colon = line.IndexOf(':');
					if (colon > 0)
						request.Headers[line.Substring(0, colon).Trim().ToLowerInvariant()] = line.Substring(colon + 1).Trim();
				}
				if (string.Equals(request.Header("expect"), "100-continue", StringComparison.OrdinalIgnoreCase))
				{
					var proceed = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
					stream.Write(proceed, 0, proceed.Length);
				}
				int length;
				int.TryParse(request.Header("content-length") ?? "0", out length);
				var body = new byte[length];
				for (int read = 0; read < length;)
				{
					int n = stream.Read(body, read, length - read);
					if (n <= 0)
						return null;
					read += n;
				}
				request.BodyText = Encoding.UTF8.GetString(body);
				return request;
			}
		}
	}
}
