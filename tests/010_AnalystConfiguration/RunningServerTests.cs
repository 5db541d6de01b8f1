extern alias a010;
extern alias rp055;
using System;
using System.IO;
using System.Net;
using a010::Gardalor.ConfigProviding;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.AnalystConfiguration
{
    // Servers started one after another (their ports are the first free ones).
    [Collection("Licensing")]
    public class RunningServerTests
    {
        private static HttpStatusCode Get(int port, string path, out string body)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + path);
            request.Timeout = 20000;
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    body = reader.ReadToEnd();
                    return response.StatusCode;
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse response)
            {
                using (var reader = new StreamReader(response.GetResponseStream()))
                    body = reader.ReadToEnd();
                return response.StatusCode;
            }
        }

        /// <summary>
        /// The built server (045 exe, its shipped config with one signed-in user) under Mono: at its start it
        /// keeps the config storage on itself, so the storage protocol requests on its request port answer
        /// this server's id, its own request-port URL and an active storage, and its clock is synchronized
        /// with the storage's time; the raw HTTP endpoints on
        /// the same port answer multiserverfeaturesinfo from the stored config and serverinfo from the running server, while the licensed
        /// endpoints (configure, api, command) and a workstation's command result refuse without a licence; its heartbeat reports the system to the
        /// monitoring server (stand-in) its config names.
        /// </summary>
        [Fact]
        public void RunningServerKeepsItsConfigStorageAndAnswersItsEndpoints()
        {
            const string groups = "<UserGroups><UserGroup><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></UserGroup></UserGroups>";
            const string users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></Group><PassHash>pw</PassHash></User></Users>";
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var monitoringPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            const string monitoring = "<MonitoringInfo><MonitoringUrl>http://127.0.0.1:{0}</MonitoringUrl><MonitoringUserName>mon</MonitoringUserName><MonitoringPass>secret</MonitoringPass>";
            using (var receiver = new MonitoringReceiverStandIn.MonitoringReceiver(monitoringPort))
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users).Replace("<UserGroups />", groups)
                .Replace("<MonitoringInfo>", string.Format(monitoring, monitoringPort))
                .Replace("<ServerNetworkInfo>", "<ServerNetworkInfo><Ip>127.0.0.1</Ip>"), 47))   // its address (the shipped config names none)
            {
                receiver.Start();
                // the late start steps follow "Startup: Ready"
                for (var i = 0; i < 150 && !server.Log.Contains("Config storage started on port " + server.RequestPort); i++)
                    System.Threading.Thread.Sleep(200);
                Assert.Contains("Config storage started on port " + server.RequestPort, server.Log);
                var storageId = Assert.IsType<a010::Gardalor.Box<Guid>>(Assert.Single(server.Ask(new GetStorageIdRequest()))).Value;
                Assert.Equal(new Guid("6f0b7c2e-3a1d-4c5e-9b8a-0d2f4e6a8c10"), storageId);   // the shipped config's server
                Assert.Equal("http://127.0.0.1:" + server.RequestPort, Assert.Single(server.Ask(new GetStorageUrlRequest())));
                Assert.True(Assert.IsType<StorageStatus>(Assert.Single(server.Ask(new GetStorageStatusRequest()))).IsActive);
                // The server's clock is synchronized with its storage's time label (asked over its request port)
                for (var i = 0; i < 150 && !server.Log.Contains("Server and ECC time is synchronized."); i++)
                    System.Threading.Thread.Sleep(200);
                Assert.Contains("Server and ECC time is synchronized.", server.Log);

                string body;
                Assert.Equal(HttpStatusCode.OK, Get(server.RequestPort, "/multiserverfeaturesinfo", out body));
                Assert.False((bool)JObject.Parse(body)["Servers"][0]["IsVideoWallDisabled"]);
                // serverinfo: the running server's state, gzip-compressed and base64-encoded (as 050's agent reads it)
                Assert.Equal(HttpStatusCode.OK, Get(server.RequestPort, "/serverinfo", out body));
                using (var zip = new System.IO.Compression.GZipStream(new MemoryStream(Convert.FromBase64String(body)), System.IO.Compression.CompressionMode.Decompress))
                using (var reader = new StreamReader(zip))
                {
                    var info = JObject.Parse(reader.ReadToEnd());
                    Assert.Equal("LicenseError", (string)info["ServerState"]);     // no licence key here
                    Assert.True((bool)info["Problems"]["LicenseProblem"]);
                    Assert.True((int)info["Threads"] > 0);
                }
                Assert.Equal(HttpStatusCode.Forbidden, Get(server.RequestPort, "/configure/groups?login=op&password=pw", out body));
                Assert.Equal("License error", body);
                Assert.Equal(HttpStatusCode.Forbidden, Get(server.RequestPort, "/command?type=gettime&login=op&password=pw", out body));
                // the named commands acting on a channel too (run behind the check: ChannelCommandTests)
                Assert.Equal(HttpStatusCode.Forbidden, Get(server.RequestPort, "/command?type=recording&mode=start&interval=1&channelid=" + Guid.NewGuid() + "&login=op&password=pw", out body));
                Assert.Equal("License error", body);
                Assert.Equal(HttpStatusCode.Forbidden, Get(server.RequestPort, "/api/cameras/" + Guid.NewGuid() + "?login=op&password=pw", out body));
                // a workstation's command result is refused the same way
                var refusal = Assert.Single(server.Ask(new a010::Gardalor.ClientServer.RemoteClientControl.Processors.RemoteClientCommandResultRequest { AuthInfo = Gardalor.AuthInfo.CreateFromStrings("op", "pw") }));
                Assert.Equal("License error", Assert.IsAssignableFrom<Exception>(refusal).Message);

                // The storage server's heartbeat reports its system to the monitoring server its config names
                for (var i = 0; i < 150 && receiver.GetReceived().Count == 0; i++)
                    System.Threading.Thread.Sleep(200);
                var report = JObject.Parse(receiver.GetReceived()[0].Value);
                Assert.Equal("mon", (string)report["Login"]);
                // the storage's config: the shipped system under a fresh config id (a new storage's config takes one)
                Assert.NotEqual(Guid.Empty, (Guid)report["Data"]["Id"]);
                Assert.NotEqual(new Guid("8d0d3b74-7679-4e20-a1fa-59e2856559b1"), (Guid)report["Data"]["Id"]);

                // The administrator's tool deactivates the storage (inactive, emptied), then activates it again
                // (rebuilt from its file backup: it answers a config again)
                var root = Gardalor.AuthInfo.CreateFromStrings("root", "");
                Func<bool> active = () => Assert.IsType<StorageStatus>(Assert.Single(server.Ask(new GetStorageStatusRequest()))).IsActive;
                Assert.Empty(server.Ask(new a010::Gardalor.ConfigProviding.Requests.ConfigWriter.DeactivateStorageRequest { AuthInfo = root }));
                Assert.False(active());
                Assert.Empty(server.Ask(new a010::ConfigStorage.Requests.ActivateStorageRequest(null, root, storageId)));
                Assert.True(active());
                Assert.NotNull(Assert.IsType<CommonConfigInfo>(Assert.Single(server.Ask(new GetStorageCommonConfigInfoRequest { AuthInfo = root }))).RevId);
            }
        }

        private static void WaitFor(Tests.NetworkServer.RunningServer server, string line)
        {
            for (var i = 0; i < 150 && !server.Log.Contains(line); i++)
                System.Threading.Thread.Sleep(200);
            Assert.Contains(line, server.Log);
        }

        /// <summary>
        /// A change posted to the running server's config storage (a server's licence record, as the licence tool
        /// saves it: licence-free) reaches the server's storage synchronizer (it follows the server core's state), which
        /// asks the storage for the changed config: that request is licensed, so without a key it is refused and the
        /// server keeps its config (the apply behind the check: ConfigStorageStartTests).
        /// </summary>
        [Fact]
        public void StorageChangeReachesTheRunningServersSynchronizerBehindTheLicence()
        {
            var root = Gardalor.AuthInfo.CreateFromStrings("root", "");
            using (var server = new Tests.NetworkServer.RunningServer(null, 156))
            {
                WaitFor(server, "Config storage started on port " + server.RequestPort);
                Func<string> storageRevision = () => Assert.IsType<CommonConfigInfo>(Assert.Single(server.Ask(new GetStorageCommonConfigInfoRequest { AuthInfo = root }))).RevId.ToString();
                Func<string> serverRevision = () => Assert.IsType<CommonConfigInfo>(Assert.Single(server.Ask(new GetSingleServerCommonConfigInfoRequest()))).RevId.ToString();
                var before = serverRevision();
                Assert.Empty(server.Ask(new a010::ConfigStorage.Requests.SaveServerLicenseToStorageRequest(null, root, new Guid("6f0b7c2e-3a1d-4c5e-9b8a-0d2f4e6a8c10"), new Gardalor.Config.LicParams())));
                Assert.NotEqual(before, storageRevision());
                WaitFor(server, "Could not receive the configuration from the storage ---> Gardalor.GardalorException: License error");
                Assert.Equal(before, serverRevision());
            }
        }

        /// <summary>
        /// (multi-server): a second built server, joined to the first one's config storage over its request
        /// port (ModifyStorageLocation, as the administrator's tool joins a server), no longer answers storage
        /// requests from its own storage: it proxies them to the storage server and returns that server's answer.
        /// </summary>
        [Fact]
        public void ServerJoinedToAnotherStorageProxiesItsStorageRequestsThere()
        {
            var storageId = new Guid("6f0b7c2e-3a1d-4c5e-9b8a-0d2f4e6a8c10");   // the shipped config's server
            // an administrator of the storage's config attaches the second server's system to it first (a server its
            // storage's config lacks is detached by its synchronizer)
            var admin = Gardalor.AuthInfo.CreateFromStrings("admin", "pw");
            const string admins = "<Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure>";
            using (var storage = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", "<Users><User><Name>admin</Name><PassHash>" + admin.Password
                       + "</PassHash><Group>" + admins + "</Group></User></Users>").Replace("<UserGroups />", "<UserGroups><UserGroup>" + admins + "</UserGroup></UserGroups>"), 47))
            using (var second = new Tests.NetworkServer.RunningServer(config => config.Replace(storageId.ToString(), "7a1c8d3f-4b2e-4d6f-8c9b-1e3f5a7b9d21"), 47))
            {
                WaitFor(storage, "Config storage started on port " + storage.RequestPort);
                WaitFor(second, "Config storage started on port " + second.RequestPort);
                var root = Gardalor.AuthInfo.CreateFromStrings("root", "");
                Func<Tests.NetworkServer.RunningServer, object> revision = server =>
                    Assert.IsType<CommonConfigInfo>(Assert.Single(server.Ask(new GetStorageCommonConfigInfoRequest { AuthInfo = root }))).RevId;
                var storageRevision = revision(storage);
                Assert.NotEqual(storageRevision, revision(second));   // each keeps its own storage

                var attached = new Gardalor.Config.CommonConfig("");
                attached.AddServer(new Gardalor.Config.SecServer { Id = new Guid("7a1c8d3f-4b2e-4d6f-8c9b-1e3f5a7b9d21"), Name = "Second" });
                Assert.Empty(storage.Ask(new a010::Gardalor.ConfigProviding.Requests.ConfigWriter.AttachSystemToStorageRequest { AuthInfo = admin, AttachedConfig = attached }));
                Assert.Empty(second.Ask(new ModifyStorageLocationRequest { AuthInfo = root, StorageSuperAuthInfo = root, StorageId = storageId,
                    StorageLocation = new Gardalor.ClientServer.ServerLocation("127.0.0.1", storage.RequestPort, 0), InitiatorName = "test" }));

                Assert.Equal("http://127.0.0.1:" + storage.RequestPort, Assert.Single(second.Ask(new GetStorageUrlRequest())));
                Assert.Equal(storageId, Assert.IsType<a010::Gardalor.Box<Guid>>(Assert.Single(second.Ask(new GetStorageIdRequest()))).Value);
                var throughSecond = revision(second);
                Assert.Equal(revision(storage), throughSecond);   // the storage server's (since the attach), through the second
                // failover (FailoverTests): the availability request a reserve server's monitor sends is licensed, refused here
                Assert.Equal("License error", Assert.IsAssignableFrom<Exception>(Assert.Single(storage.Ask(new rp055::ServerCore.ServerIsAvailableRequest()))).Message);
            }
        }
    }
}
