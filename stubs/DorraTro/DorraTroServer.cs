// Stand-in for the DorraTro access-control server (an outside server that cannot be had here).
// It serves on 127.0.0.1 the routes 020_DeviceTreeModels calls: POST /api/system/auth (the login and
// password given to the stand-in; answers a new token), GET /api/eventsystem?beginDatetime&endDatetime
// (the access events the caller added whose local time lies in the range) and GET /api/rooms/withDevices
// (the rooms and devices the caller added, as a tree); both GETs need a token it handed out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns.DorraTro
{
    public class DorraTroServer : IDisposable
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        private readonly object _sync = new object();
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly string _login;
        private readonly string _password;
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly List<KeyValuePair<DateTime, JObject>> _events = new List<KeyValuePair<DateTime, JObject>>();
        private readonly List<JObject> _rooms = new List<JObject>();
        private int _eventRequests;

        public DorraTroServer(int port, string login, string password)
        {
            _login = login;
            _password = password;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "DorraTro stand-in" };
            _thread.Start();
        }

        /// <summary>
        /// Event queries answered so far.
        /// </summary>
        public int EventRequests => Volatile.Read(ref _eventRequests);

        public void AddRoom(string id, string name, string parentId)
        {
            lock (_sync)
                _rooms.Add(new JObject { ["id"] = id, ["name"] = name, ["parent_id"] = parentId, ["node_type"] = "room", ["children"] = new JArray() });
        }

        public void AddDevice(string roomId, string nodeId, string deviceId, string name, string accessZoneId)
        {
            lock (_sync)
                ((JArray)_rooms.First(r => (string)r["id"] == roomId)["children"]).Add(new JObject
                {
                    ["id"] = nodeId, ["name"] = name, ["parent_id"] = roomId, ["node_type"] = "device", ["room_id"] = roomId,
                    ["device_id"] = deviceId, ["access_zone_id1"] = accessZoneId
                });
        }

        /// <summary>
        /// An access event at a local time; the fields by their API names (event_type, device_id, device_name,
        /// user_name, ...). Returns its id.
        /// </summary>
        public string AddEvent(DateTime localTime, object fields)
        {
            var item = JObject.FromObject(fields);
            var id = Guid.NewGuid().ToString("N");
            item["id"] = id;
            item["datetime"] = localTime.ToString(TimeFormat, CultureInfo.InvariantCulture);
            lock (_sync)
                _events.Add(new KeyValuePair<DateTime, JObject>(localTime, item));
            return id;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Write(context, 500, new JObject { ["error"] = e.Message });
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var query = context.Request.QueryString;
            if (context.Request.HttpMethod == "POST" && path == "/api/system/auth")
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream))
                    body = reader.ReadToEnd();
                var credentials = JObject.Parse(body);
                if ((string)credentials["login"] != _login || (string)credentials["password"] != _password)
                {
                    Write(context, 401, new JObject { ["error"] = "Invalid login or password" });
                    return;
                }
                var token = Guid.NewGuid().ToString("N");
                lock (_sync)
                    _tokens.Add(token);
                Write(context, 200, new JObject { ["token"] = token });
                return;
            }

            bool known;
            lock (_sync)
                known = _tokens.Contains(query["token"] ?? "");
            if (!known)
            {
                Write(context, 401, new JObject { ["error"] = "Token expired" });
                return;
            }

            if (context.Request.HttpMethod == "GET" && path == "/api/eventsystem")
            {
                Interlocked.Increment(ref _eventRequests);
                var begin = DateTime.ParseExact(query["beginDatetime"], TimeFormat, CultureInfo.InvariantCulture);
                var end = DateTime.ParseExact(query["endDatetime"], TimeFormat, CultureInfo.InvariantCulture);
                JArray events;
                lock (_sync)
                    events = new JArray(_events.Where(e => e.Key >= begin && e.Key <= end).Select(e => e.Value.DeepClone()));
                Write(context, 200, events);
            }
            else if (context.Request.HttpMethod == "GET" && path == "/api/rooms/withDevices")
            {
                JArray rooms;
                lock (_sync)
                    rooms = new JArray(_rooms.Select(r => r.DeepClone()));
                Write(context, 200, rooms);
            }
            else
                Write(context, 404, new JObject { ["error"] = "Not found" });
        }

        private static void Write(HttpListenerContext context, int status, JToken body)
        {
            var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
            _thread.Join(2000);
        }
    }
}
