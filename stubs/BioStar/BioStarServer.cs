// Stand-in for the BioStar 2 access-control server (an outside server that cannot be had here).
// It serves on 127.0.0.1 the routes 071_BioStar calls: POST /api/login (user and password given to
// the stand-in, answers the bs-session-id header), POST /api/events/start and /api/logout, GET
// /api/devices, /api/device_groups, /api/doors, /api/door_groups (the inventory the caller adds),
// and the event WebSocket /wsapi (first message "bs-session-id=<id>"; then the events the caller
// sends go to every socket whose session started its events).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns.BioStar
{
    public class BioStarServer : IDisposable
    {
        private class Session
        {
            public bool EventsStarted;
            public readonly List<WebSocket> Sockets = new List<WebSocket>();
        }

        private readonly object _sync = new object();
        private readonly string _login;
        private readonly string _password;
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        private readonly List<JObject> _devices = new List<JObject>();
        private readonly List<JObject> _doors = new List<JObject>();
        private readonly Dictionary<string, string> _deviceGroups = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _doorGroups = new Dictionary<string, string>();
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private readonly IWebHost _host;

        public BioStarServer(int port, string login, string password)
        {
            _login = login;
            _password = password;
            _host = new WebHostBuilder()
                .UseKestrel()
                .UseUrls($"http://127.0.0.1:{port}")
                .Configure(app => app.UseWebSockets().Run(Handle))
                .Build();
            _host.Start();
        }

        /// <summary>
        /// Logins that are open now.
        /// </summary>
        public int OpenSessions
        {
            get { lock (_sync) return _sessions.Count; }
        }

        public void AddDevice(string id, string name, string groupId, string groupName)
        {
            lock (_sync)
            {
                _deviceGroups[groupId] = groupName;
                _devices.Add(new JObject { ["id"] = id, ["name"] = name, ["device_group_id"] = new JObject { ["id"] = groupId, ["name"] = groupName } });
            }
        }

        public void AddDoor(string id, string name, string groupId, string groupName)
        {
            lock (_sync)
            {
                _doorGroups[groupId] = groupName;
                _doors.Add(new JObject { ["id"] = id, ["name"] = name, ["door_group_id"] = new JObject { ["id"] = groupId, ["name"] = groupName } });
            }
        }

        /// <summary>
        /// Event sockets authenticated so far.
        /// </summary>
        public int StreamsOpened => Volatile.Read(ref _streamsOpened);

        private int _streamsOpened;

        /// <summary>
        /// Closes every event socket, as a server restart does.
        /// </summary>
        public void CloseEventSockets()
        {
            List<WebSocket> sockets;
            lock (_sync)
                sockets = _sessions.Values.SelectMany(s => s.Sockets).ToList();
            foreach (var socket in sockets)
            {
                try
                {
                    socket.CloseOutputAsync(WebSocketCloseStatus.EndpointUnavailable, "Restart", CancellationToken.None).Wait(2000);
                }
                catch (Exception)
                {
                    // Already gone.
                }
            }
        }

        /// <summary>
        /// Waits until a socket's session has started its events (bounded by the timeout).
        /// </summary>
        public bool WaitForEventStream(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < end)
            {
                lock (_sync)
                    if (_sessions.Values.Any(s => s.EventsStarted && s.Sockets.Count > 0))
                        return true;
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>
        /// An access event at a device (and its doors), by a user, as the server pushes it; names come from the
        /// inventory. Returns the number of sockets it went to.
        /// </summary>
        public int SendEvent(string eventTypeCode, string eventTypeDescription, string deviceId, string[] doorIds, string userId, string userName, string userGroupId, string userGroupName)
        {
            List<WebSocket> sockets;
            string json;
            lock (_sync)
            {
                var device = _devices.FirstOrDefault(d => (string)d["id"] == deviceId);
                var ev = new JObject
                {
                    ["id"] = Guid.NewGuid().ToString("N"),
                    ["event_type_id"] = new JObject { ["code"] = eventTypeCode, ["description"] = eventTypeDescription },
                    ["index"] = (++_eventIndex).ToString(),
                    ["datetime"] = DateTime.UtcNow,
                    ["server_datetime"] = DateTime.UtcNow,
                    ["device_id"] = new JObject { ["id"] = deviceId, ["name"] = (string)device?["name"] },
                    ["door_id_list"] = new JArray(doorIds.Select(id => new JObject { ["id"] = id, ["name"] = (string)_doors.FirstOrDefault(d => (string)d["id"] == id)?["name"] })),
                    ["user_id"] = new JObject { ["user_id"] = userId, ["name"] = userName },
                    ["user_group_id"] = new JObject { ["id"] = userGroupId, ["name"] = userGroupName }
                };
                json = new JObject { ["Event"] = ev }.ToString(Formatting.None);
                sockets = _sessions.Values.Where(s => s.EventsStarted).SelectMany(s => s.Sockets).ToList();
            }
            foreach (var socket in sockets)
                Send(socket, json).Wait(5000);
            return sockets.Count;
        }

        private int _eventIndex;

        private async Task Handle(HttpContext context)
        {
            var path = context.Request.Path.Value;
            if (path == "/wsapi" && context.WebSockets.IsWebSocketRequest)
            {
                await Stream(await context.WebSockets.AcceptWebSocketAsync());
                return;
            }

            string body;
            using (var reader = new StreamReader(context.Request.Body))
                body = await reader.ReadToEndAsync();
            var method = context.Request.Method;

            if (method == "POST" && path == "/api/login")
            {
                var user = JObject.Parse(body)["User"];
                if ((string)user?["login_id"] != _login || (string)user?["password"] != _password)
                {
                    await Reply(context, 401, new JObject(), 20, "Login failed");
                    return;
                }
                var id = Guid.NewGuid().ToString("N");
                lock (_sync)
                    _sessions[id] = new Session();
                context.Response.Headers["bs-session-id"] = id;
                await Reply(context, 200, new JObject { ["User"] = new JObject { ["login_id"] = _login } }, 0, "Success");
                return;
            }

            Session session;
            var sessionId = (string)context.Request.Headers["bs-session-id"];
            lock (_sync)
                _sessions.TryGetValue(sessionId ?? "", out session);
            if (session == null)
            {
                await Reply(context, 401, new JObject(), 11, "Login required");
                return;
            }

            JObject result;
            lock (_sync)
            {
                if (method == "POST" && path == "/api/events/start")
                {
                    session.EventsStarted = true;
                    result = new JObject();
                }
                else if (method == "POST" && path == "/api/logout")
                {
                    _sessions.Remove(sessionId);
                    result = new JObject();
                }
                else if (method == "GET" && path == "/api/devices")
                    result = Page("DeviceCollection", _devices);
                else if (method == "GET" && path == "/api/doors")
                    result = Page("DoorCollection", _doors);
                else if (method == "GET" && path == "/api/device_groups")
                    result = Page("DeviceGroupCollection", Groups(_deviceGroups, "1", "All Devices"));
                else if (method == "GET" && path == "/api/door_groups")
                    result = Page("DoorGroupCollection", Groups(_doorGroups, "1", "All Doors"));
                else
                    result = null;
            }
            if (result == null)
                await Reply(context, 404, new JObject(), 404, "Not found");
            else
                await Reply(context, 200, result, 0, "Success");
        }

        // The root group and, under it, each group the inventory names.
        private static List<JObject> Groups(Dictionary<string, string> groups, string rootId, string rootName)
        {
            var rows = new List<JObject> { new JObject { ["id"] = rootId, ["name"] = rootName, ["depth"] = 0, ["parent_id"] = new JObject { ["id"] = "0" } } };
            rows.AddRange(groups.Where(g => g.Key != rootId).Select(g => new JObject
            {
                ["id"] = g.Key, ["name"] = g.Value, ["depth"] = 1, ["parent_id"] = new JObject { ["id"] = rootId, ["name"] = rootName }
            }));
            return rows;
        }

        private static JObject Page(string name, List<JObject> rows) =>
            new JObject { [name] = new JObject { ["total"] = rows.Count.ToString(), ["rows"] = new JArray(rows.Select(r => r.DeepClone())) } };

        private static async Task Reply(HttpContext context, int status, JObject body, int code, string message)
        {
            body["Response"] = new JObject { ["code"] = code.ToString(), ["message"] = message };
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            await context.Response.Body.WriteAsync(bytes, 0, bytes.Length);
        }

        private async Task Stream(WebSocket socket)
        {
            var buffer = new byte[4096];
            Session session = null;
            try
            {
                var first = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), _stop.Token);
                var text = Encoding.UTF8.GetString(buffer, 0, first.Count);
                var id = text.StartsWith("bs-session-id=") ? text.Substring("bs-session-id=".Length) : "";
                lock (_sync)
                    _sessions.TryGetValue(id, out session);
                await Send(socket, new JObject { ["Response"] = new JObject { ["code"] = session == null ? "11" : "0" } }.ToString(Formatting.None));
                if (session == null)
                {
                    await socket.CloseAsync(WebSocketCloseStatus.PolicyViolation, "Login required", CancellationToken.None);
                    return;
                }
                lock (_sync)
                    session.Sockets.Add(socket);
                Interlocked.Increment(ref _streamsOpened);
                // Until the client closes: its messages are not needed.
                while (socket.State == WebSocketState.Open)
                {
                    var received = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), _stop.Token);
                    if (received.MessageType == WebSocketMessageType.Close)
                    {
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye", CancellationToken.None);
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // The client went away, or the stand-in stops.
            }
            finally
            {
                if (session != null)
                    lock (_sync)
                        session.Sockets.Remove(socket);
            }
        }

        private static readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);

        private static async Task Send(WebSocket socket, string text)
        {
            await SendLock.WaitAsync();
            try
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception)
            {
                // A socket closing meanwhile.
            }
            finally
            {
                SendLock.Release();
            }
        }

        public void Dispose()
        {
            _stop.Cancel();
            _host.StopAsync(TimeSpan.FromSeconds(2)).Wait(5000);
            _host.Dispose();
        }
    }
}
