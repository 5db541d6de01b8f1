// Stand-in for the outside servers of the cloud (023_PeerConnectionManagement): the cloud REST
// API, the signal server (WebSocket sessions of the video servers, peer requests of the clients)
// and a STUN server. All listen on 127.0.0.1 only, on free ports; CloudUrl is the base URL to
// give the program (its CloudUrl file or ApiEndpointProvider.CloudUrl).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
	public class CloudStandIn : IDisposable
	{
		private readonly ConcurrentDictionary<string, string> _accounts = new ConcurrentDictionary<string, string>();
		private readonly ConcurrentDictionary<Guid, ServerSession> _sessions = new ConcurrentDictionary<Guid, ServerSession>();
		private readonly ConcurrentDictionary<Guid, TaskCompletionSource<JObject>> _pending = new ConcurrentDictionary<Guid, TaskCompletionSource<JObject>>();
		private readonly TcpListener _http;
		private readonly UdpClient _stun;
		private volatile bool _stopped;

		public CloudStandIn()
		{
			_http = new TcpListener(IPAddress.Loopback, 0);
			_http.Start();
			_stun = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
			CloudUrl = "http://127.0.0.1:" + ((IPEndPoint)_http.LocalEndpoint).Port;
			StunPort = ((IPEndPoint)_stun.Client.LocalEndPoint).Port;
			Task.Run(AcceptLoop);
			Task.Run(StunLoop);
		}

		/// <summary>Base URL of the REST API; the signal server answers on the same address.</summary>
		public string CloudUrl { get; }

		public int StunPort { get; }

		/// <summary>Users the cloud knows (e-mail and password as sent in Basic authorization).</summary>
		public void AddAccount(string email, string password)
		{
			_accounts[email] = password;
		}

		/// <summary>What GET /api/v1/connection answers for signed-in users.</summary>
		public JObject ConnectionInformation { get; set; } = new JObject();

		/// <summary>The last system information a server sent (PUT /api/v1/system/servers).</summary>
		public JObject LastSystemInformation { get; private set; }

		/// <summary>True while the video server with this id holds a signal session.</summary>
		public bool HasSession(Guid serverId)
		{
			return _sessions.ContainsKey(serverId);
		}

		public void Dispose()
		{
			_stopped = true;
			_http.Stop();
			_stun.Close();
			foreach (var session in _sessions.Values)
				session.Stream.Dispose();
		}

		private async Task AcceptLoop()
		{
			while (!_stopped)
			{
				TcpClient client;
				try
				{
					client = await _http.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				var _ = Task.Run(() => Serve(client));
			}
		}

		private async Task Serve(TcpClient client)
		{
			try
			{
				var stream = client.GetStream();
				var head = ReadHead(stream);
				if (head == null)
					return;
				var lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
				var parts = lines[0].Split(' ');
				string method = parts[0], target = parts[1], authorization = null, wsKey = null;
				var length = 0;
				foreach (var line in lines)
				{
					var colon = line.IndexOf(':');
					if (colon < 0)
						continue;
					var name = line.Substring(0, colon).Trim().ToLowerInvariant();
					var value = line.Substring(colon + 1).Trim();
					if (name == "authorization") authorization = value;
					if (name == "content-length") length = int.Parse(value);
					if (name == "sec-websocket-key") wsKey = value;
				}
				var body = new byte[length];
				for (var read = 0; read < length;)
					read += stream.Read(body, read, length - read);
				var path = target.Split('?')[0];
				if (wsKey != null && path.EndsWith("/videoServerWs"))
				{
					if (!Authorized(authorization))
					{
						Respond(stream, 401, null);
						return;
					}
					await HoldSession(client, stream, wsKey, Guid.Parse(target.Substring(target.IndexOf("ServerId=") + 9)));
					return;
				}
				var (status, answer) = await Route(method, path, Encoding.UTF8.GetString(body), authorization);
				Respond(stream, status, answer);
			}
			catch (Exception)
			{
				// A broken request closes its connection.
			}
			finally
			{
				client.Close();
			}
		}

		private async Task<(int, JToken)> Route(string method, string path, string body, string authorization)
		{
			var segments = path.Trim('/').Split('/');
			if (path == "/api/v1/stun-server")
				return (200, new JObject { ["Host"] = "127.0.0.1", ["Port"] = StunPort });
			if (!Authorized(authorization))
				return (401, null);
			if (path == "/api/v1/connection")
				return (200, ConnectionInformation);
			if (path == "/api/v1/system/servers" && method == "PUT")
			{
				LastSystemInformation = JObject.Parse(body);
				return (200, null);
			}
			if (path.EndsWith("/signalserver"))
				return (200, new JObject { ["ServerUrl"] = CloudUrl });
			if (segments.Length == 5 && segments[2] == "server" && segments[4] == "externalAddress" && method == "POST")
				return await RequestPeer(Guid.Parse(segments[3]), JObject.Parse(body));
			return (404, null);
		}

		/// <summary>
		/// A client asks for a server: the server gets a create-peer request over its session with
		/// a fresh key; its answer (its addresses) goes back to the client with the same key.
		/// </summary>
		private async Task<(int, JToken)> RequestPeer(Guid serverId, JObject clientInfo)
		{
			if (!_sessions.TryGetValue(serverId, out var session))
				return (404, null);
			var random = new byte[16];
			using (var generator = RandomNumberGenerator.Create())
				generator.GetBytes(random);
			var encryption = new JObject { ["Key"] = Convert.ToBase64String(random, 0, 8), ["EncryptionSalt"] = Convert.ToBase64String(random, 8, 8) };
			var requestId = Guid.NewGuid();
			var waiter = new TaskCompletionSource<JObject>();
			_pending[requestId] = waiter;
			var request = new JObject
			{
				["RequestId"] = requestId,
				["InfoForServer"] = new JObject { ["ClientConnectionInfo"] = clientInfo, ["EncryptionInfo"] = encryption }
			};
			session.Send(request.ToString());
			var done = await Task.WhenAny(waiter.Task, Task.Delay(20000));
			_pending.TryRemove(requestId, out _);
			if (done != waiter.Task)
				return (504, null);
			return (200, new JObject { ["ServerConnectionInfo"] = waiter.Task.Result["ServerInfo"], ["EncryptionInfo"] = encryption });
		}

		private async Task HoldSession(TcpClient client, NetworkStream stream, string key, Guid serverId)
		{
			string accept;
			using (var sha1 = SHA1.Create())
				accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
			var handshake = "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n";
			var bytes = Encoding.ASCII.GetBytes(handshake);
			stream.Write(bytes, 0, bytes.Length);
			var session = new ServerSession(stream);
			_sessions[serverId] = session;
			try
			{
				while (!_stopped)
				{
					var (opcode, payload) = await Task.Run(() => session.ReadFrame());
					if (opcode == 8)
					{
						session.SendFrame(8, payload);
						break;
					}
					if (opcode == 9)
						session.SendFrame(10, payload);
					if (opcode == 1)
					{
						var response = JObject.Parse(Encoding.UTF8.GetString(payload));
						if (_pending.TryGetValue(response.Value<string>("RequestId") is string id ? Guid.Parse(id) : Guid.Empty, out var waiter))
							waiter.TrySetResult(response);
					}
				}
			}
			catch (Exception)
			{
				// The session ended.
			}
			finally
			{
				_sessions.TryRemove(serverId, out _);
			}
		}

		private bool Authorized(string authorization)
		{
			if (authorization == null || !authorization.StartsWith("Basic "))
				return false;
			var pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(new[] { ':' }, 2);
			return pair.Length == 2 && _accounts.TryGetValue(pair[0], out var password) && password == pair[1];
		}

		private static string ReadHead(Stream stream)
		{
			var head = new StringBuilder();
			while (!head.ToString().EndsWith("\r\n\r\n"))
			{
				var b = stream.ReadByte();
				if (b < 0)
					return null;
				head.Append((char)b);
			}
			return head.ToString();
		}

		private static void Respond(Stream stream, int status, JToken answer)
		{
			var body = answer == null ? new byte[0] : Encoding.UTF8.GetBytes(answer.ToString());
			var head = "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : "Error") + "\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
			var bytes = Encoding.ASCII.GetBytes(head);
			stream.Write(bytes, 0, bytes.Length);
			stream.Write(body, 0, body.Length);
		}

		/// <summary>Answers STUN binding requests with the sender's address (XOR-MAPPED-ADDRESS).</summary>
		private async Task StunLoop()
		{
			while (!_stopped)
			{
				UdpReceiveResult received;
				try
				{
					received = await _stun.ReceiveAsync();
				}
				catch (Exception)
				{
					return;
				}
				var request = received.Buffer;
				if (request.Length < 20 || request[0] != 0 || request[1] != 1)
					continue;
				var response = new byte[32];
				response[0] = 0x01;
				response[1] = 0x01;
				response[3] = 12;
				Buffer.BlockCopy(request, 4, response, 4, 16);
				response[20] = 0x00;
				response[21] = 0x20;
				response[23] = 8;
				response[25] = 0x01;
				var port = received.RemoteEndPoint.Port ^ 0x2112;
				response[26] = (byte)(port >> 8);
				response[27] = (byte)port;
				var ip = received.RemoteEndPoint.Address.GetAddressBytes();
				for (var i = 0; i < 4; i++)
					response[28 + i] = (byte)(ip[i] ^ request[4 + i]);
				await _stun.SendAsync(response, response.Length, received.RemoteEndPoint);
			}
		}

		private class ServerSession
		{
			private readonly object _sendLock = new object();

			public ServerSession(NetworkStream stream)
			{
				Stream = stream;
			}

			public NetworkStream Stream { get; }

			public void Send(string text)
			{
				SendFrame(1, Encoding.UTF8.GetBytes(text));
			}

			public void SendFrame(int opcode, byte[] payload)
			{
				using (var frame = new MemoryStream())
				{
					frame.WriteByte((byte)(0x80 | opcode));
					if (payload.Length < 126)
						frame.WriteByte((byte)payload.Length);
					else
					{
						frame.WriteByte(126);
						frame.WriteByte((byte)(payload.Length >> 8));
						frame.WriteByte((byte)payload.Length);
					}
					frame.Write(payload, 0, payload.Length);
					lock (_sendLock)
						frame.WriteTo(Stream);
				}
			}

			public (int, byte[]) ReadFrame()
			{
				var first = ReadExactly(2);
				var opcode = first[0] & 0x0F;
				long length = first[1] & 0x7F;
				if (length == 126)
				{
					var ext = ReadExactly(2);
					length = (ext[0] << 8) | ext[1];
				}
				else if (length == 127)
				{
					var ext = ReadExactly(8);
					length = 0;
					for (var i = 0; i < 8; i++)
						length = (length << 8) | ext[i];
				}
				var mask = (first[1] & 0x80) != 0 ? ReadExactly(4) : null;
				var payload = ReadExactly((int)length);
				if (mask != null)
					for (var i = 0; i < payload.Length; i++)
						payload[i] ^= mask[i % 4];
				return (opcode, payload);
			}

			private byte[] ReadExactly(int count)
			{
				var data = new byte[count];
				for (var read = 0; read < count;)
				{
					var n = Stream.Read(data, read, count - read);
					if (n <= 0)
						throw new EndOfStreamException();
					read += n;
				}
				return data;
			}
		}
	}
}
