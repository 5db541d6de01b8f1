extern alias a010;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using a010::AnalystConfiguration;
using a010::AppEnvironment;
using a010::EventUtilities;
using a010::Gardalor.ConfigProviding;
using a010::Gardalor.ClientServer.RemoteClientControl;
using a010::Gardalor.ClientServer.RemoteClientControl.Processors;
using a010::Gardalor.ConfigProviding.Requests.ConfigWriter;
using AppServices;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using Newtonsoft.Json.Linq;
using ServiceHosting;
using Xunit;

namespace Tests.AnalystConfiguration
{
    // The server's host is process-wide.
    [Collection("Licensing")]
    public class ConfigStorageStartTests
    {
        class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(CommandRequest request) { request.Terminate(0, "test done"); }
            public void Release() { }
        }

        /// <summary>An operator workstation connected to the server: it shows one monitor and answers each command through the server's result processor.</summary>
        private class Workstation : IRequestProcessorInfo
        {
            private readonly Guid _monitorId;
            private readonly ServiceProvider _services;

            public Workstation(Guid monitorId, ServiceProvider services) { _monitorId = monitorId; _services = services; }
            public string GetRemoteIp() { return "127.0.0.1"; }
            public Guid GetClientId() { return Guid.Empty; }
            public dynamic GetMonitorInfo() { return new RemoteConnectionInfo("127.0.0.1", "ws", "operator", Guid.Empty, _monitorId); }

            public void SendEventSafe(Gardalor.RealTimeFrameProviding.CoreEvent commandEvent)
            {
                var command = (SetViewerInCellProcessor)((UnifiedExternalCommandEvent)commandEvent.RawEvent).ClientSideProcessor;
                var reply = new RemoteClientCommandResultRequest { RemoteClientCommandResult = new RemoteClientCommandResult { RemoteClientCommandId = command.Id, ResultObject = "cell " + command.Position + " shows " + command.CameraId } };
                new Thread(() => ((ITypedRequestProcessor)_services.GetService(typeof(RemoteClientCommandResultRequestProcessor))).Execute(reply, answer => { })).Start();
            }
        }

        /// <summary>A console (web) client connected to the server: the report lists it by its connection.</summary>
        private class WebClient : IRequestProcessorInfo
        {
            public string GetRemoteIp() { return "127.0.0.2"; }
            public Guid GetClientId() { return Guid.Empty; }
            public dynamic GetMonitorInfo() { return new RemoteConnectionInfo("127.0.0.2", "browser", "admin", Guid.Empty, Guid.Empty) { ClientType = Gardalor.Monitoring.ClientType.Console }; }
            public void SendEventSafe(Gardalor.RealTimeFrameProviding.CoreEvent commandEvent) { }
        }

        /// <summary>One HTTP request to the processor the server registered under the path's first segment, built from the host's services as its request port builds it (behind the port's licence check).</summary>
        internal static string Http(ServiceHosting.ServiceHost host, string path, AuthInfo caller, string method = "GET", string body = "")
        {
            var services = host.GetServiceProvider();
            var type = host.GetRequestProcessors().GetRequestProcessorTypes()
                .First(t => t.GetCustomAttribute<RawRequestProcessorRegInfoAttribute>()?.RequestName == path.TrimStart('/').Split('/', '?')[0]);
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).OrderByDescending(c => c.GetParameters().Length).First();
            var processor = (IHttpRequestProcessor)constructor.Invoke(constructor.GetParameters().Select(p => services.GetService(p.ParameterType)).ToArray());
            var output = new MemoryStream();
            var endPoint = new IPEndPoint(IPAddress.Loopback, 8100);
            processor.ProcessHttpRequest(method, new Uri("http://127.0.0.1:8100" + path), new System.Collections.Specialized.NameValueCollection(), new MemoryStream(Encoding.UTF8.GetBytes(body)),
                endPoint, endPoint, output, caller, services.GetService<IAuthorizator>().TryGetAuthenticatedUser(caller));
            return Encoding.UTF8.GetString(output.ToArray());
        }

        internal static string Body(string response) => response.Substring(response.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4);

        /// <summary>
        /// On the server's own module tree (045 RootModule, 010's module in it): a server with its shipped
        /// config (two cameras added) and no config storage starts one on itself (storage id =
        /// its server id, its URL this machine on the server port). Then, behind the request port's licence check
        /// (the running server refuses these without a key), the processors the server registered answer from that
        /// storage: /api/cameras, the named commands, and a grid command routed to the operator
        /// workstation showing the monitor, which answers through the server's command-result processor.
        /// </summary>
        [Fact]
        public void ServerStartsItsOwnConfigStorageAndItsProcessorsAnswerFromIt()
        {
            var dataDirectory = ServerPaths.DataDirectory;
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (root != null && !File.Exists(Path.Combine(root, "Gardalor.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            ServerPaths.DataDirectory = Path.Combine(Path.GetTempPath(), "gardalor-010-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(ServerPaths.DataDirectory, "Config"));
            Guid entrance = Guid.NewGuid(), counter = Guid.NewGuid(), monitor = Guid.NewGuid();
            var admins = "<Id>" + Guid.NewGuid() + "</Id><Name>Admins</Name><IsAdmin>true</IsAdmin><CanConfigure>true</CanConfigure>";
            var channel = "<SecChannel><Id>{0}</Id><Name>{1}</Name><AttachedAnalysts>{2}</AttachedAnalysts></SecChannel>";
            File.WriteAllText(Path.Combine(ServerPaths.DataDirectory, "Config", "SingleServerConfig.xml"),
                File.ReadAllText(Path.Combine(root, "045_AppClient", "bin", "Debug", "net48", "Config", "SingleServerConfig.xml"))
                    .Replace("<channels />", "<channels>" + string.Format(channel, entrance, "Entrance", "") + string.Format(channel, counter, "Counter", "<guid>3fd6a594-8795-44f9-b1e1-8d53112e518c</guid>") + "</channels>")
                    .Replace("<Users />", "<Users><User><Name>admin</Name><Group>" + admins + "</Group><PassHash>pw</PassHash></User></Users>")
                    .Replace("<UserGroups />", "<UserGroups><UserGroup>" + admins + "</UserGroup></UserGroups>"));
            AppPaths.DataPath = Path.Combine(ServerPaths.DataDirectory, "Data");   // the storage files, unless an earlier test fixed them
            Guid session = Guid.NewGuid(), web = Guid.NewGuid();
            Thread run = null;
            try
            {
                var host = ServiceHostFactory.Start<App.Client.RootModule>(new ServiceHosting.ServiceHost(new App.Client.CommandHandlerProxy(), new App.Client.ServerService("ConfigStorageTest")),
                    new StartupArguments(new[] { "exe" }, true));
                run = new Thread(() => host.RunUntilStopped()) { IsBackground = true };
                run.Start();
                var services = host.GetServiceProvider();
                var source = services.GetService<IServerConfigProviderSource>();
                var connector = services.GetService<IStorageConnector>();
                Func<bool> started = () => { try { return source.GetProvider() != null && connector.GetStorageInfo().StorageId != Guid.Empty; } catch (GardalorException) { return false; } };
                for (var i = 0; i < 300 && !started(); i++)
                    Thread.Sleep(200);

                // the server's start steps started the storage on itself: its id, its URL this machine on its request port
                var storage = connector.GetStorageInfo();
                Assert.Equal(services.GetService<ISingleServerConfigReader>().TryGetServerId(), storage.StorageId);
                Assert.StartsWith("http://127.0.0.1:8", storage.StorageLocation.HttpUrl);

                var op = AuthInfo.CreateFromStrings("root", "");   // the shipped config's super user
                // A camera's people counter settings: off without the analyst; with it attached and no stored
                // settings, on with the analyst's own default line (vertical, across the middle); an unknown camera 404,
                // an unknown caller 403
                var answer = Http(host, "/api/cameras/" + entrance, op);
                Assert.StartsWith("HTTP/1.1 200", answer);
                Assert.False((bool)JObject.Parse(Body(answer))["AnalyticsSettings"]["PeopleCounterSettings"]["Enabled"]);
                var settings = JObject.Parse(Body(Http(host, "/api/cameras/" + counter, op)))["AnalyticsSettings"]["PeopleCounterSettings"];
                Assert.True((bool)settings["Enabled"]);
                Assert.Equal(new[] { 0.5, 0.1, 0.5, 0.9 }, new[] { (double)settings["LineBeginX"], (double)settings["LineBeginY"], (double)settings["LineEndX"], (double)settings["LineEndY"] });
                Assert.StartsWith("HTTP/1.1 404", Http(host, "/api/cameras/" + Guid.NewGuid(), op));
                Assert.StartsWith("HTTP/1.1 403", Http(host, "/api/cameras/" + entrance, AuthInfo.CreateFromStrings("guest", "x")));

                // The server's clock by name; an unknown name is refused
                var time = DateTime.Parse(JToken.Parse(Body(Http(host, "/command?type=GetTime&format=json", op))).ToString(), System.Globalization.CultureInfo.GetCultureInfo("ru-RU"));
                Assert.InRange(time, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
                Assert.StartsWith("HTTP/1.1 400", Http(host, "/command?type=nosuchcommand", op));
                // The plate events export checks its arguments, then the server's state (no licence here: not active)
                Assert.Contains("channelid option required", Http(host, "/autovprs_export?starttime=2030-01-01", op));
                Assert.Contains("Server state is not active", Http(host, "/autovprs_export?channelid=" + entrance + "&starttime=2030-01-01&finishtime=2030-01-02", op));

                // The REST configuration lists the channels to an administrator of the config (the licence holder gives
                // an empty licence without a key: edition Unknown, REST configuration on)
                answer = Http(host, "/configure/channels", AuthInfo.CreateFromStrings("admin", "pw"));
                Assert.StartsWith("HTTP/1.1 200", answer);
                Assert.Equal(new[] { "Counter", "Entrance" }, JArray.Parse(Body(answer)).Select(c => (string)c["Name"]).OrderBy(n => n));

                // The administrator's tool takes the config for configuring and saves it back with a channel renamed
                var admin = AuthInfo.CreateFromStrings("admin", "pw");
                Func<Type, ITypedRequestProcessor> processor = type => (ITypedRequestProcessor)services.GetService(type);
                CommonConfig config = null;
                Assert.Null(processor(typeof(GetConfigForConfigureRequestProcessor)).Execute(new GetConfigForConfigureRequest { AuthInfo = admin }, a => config = config ?? a as CommonConfig));
                config.ChannelsConfig.GetChannel(entrance).Name = "Front door";
                Assert.Null(processor(typeof(SaveConfigProcessor)).Execute(new SaveConfigRequest { AuthInfo = admin, CommonConfig = config }, a => { }));
                Assert.Equal(new[] { "Counter", "Front door" }, JArray.Parse(Body(Http(host, "/configure/channels", admin))).Select(c => (string)c["Name"]).OrderBy(n => n));

                // A channel of a model the server's camera drivers serve (the kit's generic RTSP camera, as the plug-in
                // loader registers its drivers), created over REST: named "Camera N" (the first number free), bound to this server
                Gardalor.IpDevices.DeviceTypeRegistry.GetWrapper().AddDrivers(typeof(Mp4Boxes.GenericDeviceTypes).Assembly, null);
                App.Client.PluginLoading.PluginLoader.PublishDeviceTypes();
                var added = Guid.NewGuid();
                answer = Http(host, "/configure/channels", admin, "POST", "[{\"Id\":\"" + added + "\",\"ConnectionSettings\":{\"ModelId\":\"" + Mp4Boxes.GenericDeviceTypes.RtspCamera
                    + "\",\"Hostname\":\"127.0.0.1:1/live\"},\"ServerBindingsSettings\":{\"OwnerServerId\":\"" + storage.StorageId + "\"}}]");
                Assert.True(answer.StartsWith("HTTP/1.1 200"), answer);
                var created = JObject.Parse(Body(Http(host, "/configure/channels/" + added, admin)));
                Assert.Equal("Camera 1", (string)created["Name"]);
                Assert.Equal(storage.StorageId, (Guid)created["ServerBindingsSettings"]["OwnerServerId"]);

                // Setcell goes to the workstation showing the monitor and its reply comes back; no workstation shows another monitor
                lock (ProcessorRegistry.Sessions)
                    ProcessorRegistry.Sessions[session] = new ClientSession(new Workstation(monitor, services));
                answer = Http(host, "/command?type=setcell&format=json&id=" + Guid.NewGuid() + "&monitorid=" + monitor + "&position=2&cameraid=" + entrance, op);
                Assert.Equal("cell 2 shows " + entrance, (string)JToken.Parse(Body(answer)));
                Assert.StartsWith("HTTP/1.1 404", Http(host, "/command?type=cleargrid&position=0&monitorid=" + Guid.NewGuid(), op));

                // The server reports its connected clients to its storage every 2 s (ClientsInfoSender), over the request protocol
                // (SaveClientsInfoToStorageRequest, licence-free): the console client by its
                // connection; the workstation is no info-channel client, so not a desktop one
                lock (ProcessorRegistry.Sessions)
                    ProcessorRegistry.Sessions[web] = new ClientSession(new WebClient());
                var storageData = services.GetService<IVideowallServerContext>().ConfigDataProvider();
                Func<ServerRemoteClientsInfo> report = () => storageData.GetRemoteClientsInfo().AllServersRemoteClients.FirstOrDefault(s => s.ServerId == storage.StorageId);
                for (var i = 0; i < 50 && (report() == null || report().MobileAndWebClients.Count == 0); i++)
                    Thread.Sleep(200);
                Assert.Empty(report().DesktopClients);
                Assert.Equal(new[] { "browser/127.0.0.2/Console" }, report().MobileAndWebClients.Select(c => c.DisplayName + "/" + c.IpAddress + "/" + c.ClientType));

                // The storage's synchronizer hands the server the revision it pulled (the pull is licensed: RunningServerTests), the server applies it
                var pulled = a010::AnalystConfiguration.CommonConfigExtensions.ToSingleServerConfig(services.GetService<IVideowallServerContext>().ConfigDataProvider().GetCommonConfig(), storage.StorageId);
                var licence = services.GetService<App.Licensing.ILicenseState>();
                var keyless = licence.LicenseParameters;
                licence.LicenseParameters = new LicParams { MaxCameras = 3 };   // behind the server's own licence check too (its 3 cameras)
                try
                {
                    ((ReplicationArchiveProvider)source.GetProvider()).NotifyServerConfigChanged(pulled);
                }
                finally
                {
                    licence.LicenseParameters = keyless;
                }
                Assert.Equal("Front door", services.GetService<Gardalor.Config.ICommonConfigController>().GetCommonConfig().ChannelsConfig.GetChannel(entrance).Name);
            }
            finally
            {
                ServiceHostFactory.GetInstance()?.GetRequest().Terminate(0, "test done");
                run?.Join(30000);
                lock (ProcessorRegistry.Sessions)
                {
                    ProcessorRegistry.Sessions.Remove(session);
                    ProcessorRegistry.Sessions.Remove(web);
                }
                ServerPaths.DataDirectory = dataDirectory;
            }
        }
    }
}
