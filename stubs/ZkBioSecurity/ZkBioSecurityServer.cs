// Stand-in for the ZKBioSecurity access-control server (an outside server that cannot be had here).
// It serves on 127.0.0.1 the route 047_AccessEvents calls: GET /api/transaction/list with
// access_token, pageNo, pageSize, startDate and endDate ("yyyy-MM-dd HH:mm:ss", server local time);
// it answers {"code":0,"message":"success","data":[...]} with the access transactions the caller
// added whose time lies in the range, oldest first, one page of them; a wrong token gets code -1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns.ZkBioSecurity
{
    public class ZkBioSecurityServer : IDisposable
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        private readonly object _sync = new object();
        private readonly List<KeyValuePair<DateTime, JObject>> _transactions = new List<KeyValuePair<DateTime, JObject>>();
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly string _accessToken;
        private int _requests;

        public ZkBioSecurityServer(int port, string accessToken)
        {
            _accessToken = accessToken;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "ZKBioSecurity stand-in" };
            _thread.Start();
        }

        /// <summary>
        /// Requests answered so far (any route, any token).
        /// </summary>
        public int Requests => Volatile.Read(ref _requests);

        /// <summary>
        /// An access transaction at a local time: the fields by their API names (pin, name, devName, doorName,
        /// readerName, eventNo, eventLevel, ...); id and eventTime are set here.
        /// </summary>
        public string AddTransaction(DateTime localTime, object fields)
        {
            var item = JObject.FromObject(fields);
            var id = Guid.NewGuid().ToString("N");
            item["id"] = id;
            item["eventTime"] = localTime.ToString(TimeFormat, CultureInfo.InvariantCulture);
            lock (_sync)
                _transactions.Add(new KeyValuePair<DateTime, JObject>(localTime, item));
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
                Interlocked.Increment(ref _requests);
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Write(context, 500, new JObject { ["code"] = -500, ["message"] = e.Message });
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            if (context.Request.HttpMethod != "GET" || context.Request.Url.AbsolutePath != "/api/transaction/list")
            {
                Write(context, 404, new JObject { ["code"] = -404, ["message"] = "not found" });
                return;
            }
            if (query["access_token"] != _accessToken)
            {
                Write(context, 200, new JObject { ["code"] = -1, ["message"] = "access token invalid" });
                return;
            }
            var start = DateTime.ParseExact(query["startDate"], TimeFormat, CultureInfo.InvariantCulture);
            var end = DateTime.ParseExact(query["endDate"], TimeFormat, CultureInfo.InvariantCulture);
            var pageNo = int.Parse(query["pageNo"] ?? "1");
            var pageSize = int.Parse(query["pageSize"] ?? "10");
            List<JObject> page;
            lock (_sync)
                page = _transactions.Where(t => t.Key >= start && t.Key <= end).OrderBy(t => t.Key)
                    .Skip((pageNo - 1) * pageSize).Take(pageSize).Select(t => (JObject)t.Value.DeepClone()).ToList();
            Write(context, 200, new JObject { ["code"] = 0, ["message"] = "success", ["data"] = new JArray(page) });
        }

        private static void Write(HttpListenerContext context, int status, JObject body)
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
