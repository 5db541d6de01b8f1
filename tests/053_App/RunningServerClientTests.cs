extern alias app053;
extern alias rp055;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using app053::App.Archiving;
using app053::AppServices;
using GeneralConfigParamsReader = app053::Gardalor.Config.GeneralConfigParamsReader;
using ChannelsConfigReader = app053::App.Archiving.ChannelsConfigReader;
using MultiServerConfigReader = app053::App.Archiving.MultiServerConfigReader;
using app053::Gardalor.ClientServer.ClientLib;
using app053::Gardalor.ConfigProviding;
using app053::Gardalor.GUI.ArchiveEpisodes;
using app053::Gardalor.ServerWeb.Interfaces.Auth;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Events;
using Gardalor.RealTimeFrameProviding;
using Tests.NetworkServer;
using Xunit;
using rq = rp055::ServerCore;

namespace Tests.ClientServiceLayer
{
    /// <summary>
    /// The client's service layer against the running server (the built 045 server as -instance 78, its
    /// config given the user "op"): the binary connection (ArchiveConnection) on the server's request
    /// port, and the episode routes over HTTP on the same port. Without a licence key the server refuses
    /// what needs one.
    /// </summary>
    [Collection("053 client session")]
    public class RunningServerClientTests : IClassFixture<RunningServerClientTests.Server>
    {
        public sealed class Server : IDisposable
        {
            internal readonly RunningServer Running = new RunningServer(c => c.Replace("<Users />", "<Users><User><Name>op</Name><PassHash>pw</PassHash></User></Users>"), 78);
            internal string Url => "http://127.0.0.1:" + Running.RequestPort;
            public void Dispose() => Running.Dispose();
        }

        private readonly Server _server;

        public RunningServerClientTests(Server server)
        {
            _server = server;
            AppSession.Start(new ClientSession(server.Url, AuthInfo.CreateFromStrings("op", "pw")));
        }

        /// <summary>Runs the client code with its log in a fresh folder and gives the log once it holds the text.</summary>
        private static string LogOf(Action clientWork, string awaited)
        {
            var folder = Path.Combine(Path.GetTempPath(), "h053-log-" + Guid.NewGuid().ToString("N"));
            string before = global::AppServices.Logger.LogDirectory, log = "";
            global::AppServices.Logger.LogDirectory = folder;
            try
            {
                clientWork();
                for (var deadline = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < deadline && !log.Contains(awaited); Thread.Sleep(100))
                    log = Directory.Exists(folder) ? string.Concat(Directory.GetFiles(folder).Select(File.ReadAllText)) : "";
                return log;
            }
            finally
            {
                global::AppServices.Logger.LogDirectory = before;
            }
        }

        [Fact]
        public async Task ServerInfo_AskedOfTheRunningServer()
        {
            // The receiver asks the login's server (no URL added: the session's address): the server's info
            // processor (055, no licence needed) answers with the name the shipped config gives the server.
            var info = Assert.Single(await new ServerInfoReceiver(new ServerUrlSet()).ReceiveServerInfosAsync());
            Assert.Equal("Server", info.ServerName);

            // The local URL unreachable: the external one is asked; none reachable: no connection.
            Assert.Equal(info.ServerId, ((rq.ServerInfoEx)ArchiveConnection.ReceiveObject(new rq.ServerInfoRequest(new ServerUrls("http://127.0.0.1:1", _server.Url)))).ServerId);
            Assert.IsType<ServerConnectionException>(Record.Exception(() => ArchiveConnection.ReceiveObject(new rq.ServerInfoRequest(new ServerUrls("http://127.0.0.1:1")))));
        }

        [Fact]
        public void CommonConfig_AskedOfTheRunningServer()
        {
            // The user's config client asks the login's server for the config's hash, the config, the video-wall layout and missing plans as the
            // login's user: 010's processors refuse for want of a licence; the caching client reports the
            // config not loaded, so the client's shared config stays and no change is raised.
            var urls = new ServerUrls(_server.Url);
            var auth = AuthInfo.CreateFromStrings("op", "pw");
            Assert.Contains("License error", Record.Exception(() => new ConfigProvider(urls, auth).GetSingleUserConfigHash())?.Message);
            Assert.Contains("License error", Record.Exception(() => new ConfigProvider(urls, auth).GetSingleUserConfig())?.Message);
            Assert.Contains("License error", Record.Exception(() => new ConfigProvider(urls, auth).GetVideowallConfig())?.Message);
            Assert.Contains("License error", Record.Exception(() => new ConfigProvider(urls, auth).GetNonExistedPlans(new List<Guid> { Guid.NewGuid() }))?.Message);
            var manager = new CommonConfigManager(new ConfigClientTests.TimedOutHolder(), new ConfigClientTests.CachingFactory());
            var current = new CommonConfig { Id = Guid.NewGuid() };
            manager.SetCommonConfig(current);
            int changed = 0;
            manager.ConfigOnServerChanged += () => changed++;
            manager.OnConfigChanged();
            Assert.Same(current, manager.GetCommonConfig());
            Assert.Equal(0, changed);
        }

        [Fact]
        public void SystemEvents_SentToTheRunningServer()
        {
            // The sender sends each queued event to the login's server as the login's user: signed in,
            // then refused for want of a licence; a wrong password is refused at the sign-in. An event
            // queued with no login fails alone: the sender goes on with the next ones.
            var sender = new SystemEventSender(new ServerUrlSet());
            var notice = CoreEvent.CreateSystemEvent(new PluginNotificationEvent(Guid.NewGuid(), "door open", false), null);
            AppSession.Start(null);
            Assert.Contains("Critical Exception in SendingEventsToServer", LogOf(() => sender.QueueEvent(notice), "Critical Exception"));
            AppSession.Start(new ClientSession(_server.Url, AuthInfo.CreateFromStrings("op", "pw")));
            string log = LogOf(() => sender.QueueEvent(notice), "License error");
            Assert.Contains("Critical Exception in SendingEventsToServer", log);
            Assert.Contains("License error", log);

            AppSession.Start(new ClientSession(_server.Url, AuthInfo.CreateFromStrings("op", "wrong")));
            Assert.Contains("Incorrect login or password", LogOf(() => sender.QueueEvent(notice), "Incorrect login"));
        }

        [Fact]
        public void InfoChannel_OpenedOnTheRunningServer()
        {
            // The channel opens its event stream on the login's server as the login's user: the server's
            // info-channel processor (040) signs the user in and refuses for want of a licence; the channel
            // reports the stream cut, logs the refusal and tries again.
            var channel = new InfoChannel(new ServerUrls(_server.Url), AuthInfo.CreateFromStrings("op", "pw"), 5000);
            var cut = new ManualResetEventSlim();
            channel.Disconnected += (s, e) => cut.Set();
            try
            {
                string log = LogOf(() => channel.AddSubscription(new ChannelEventSubscription(Guid.NewGuid(), ChannelEventTypes.Motion)), "License error");
                Assert.True(cut.Wait(10000));
                Assert.Contains("Cut the Info Channel with the server " + _server.Url, log);
                Assert.Contains("License error", log);
            }
            finally
            {
                channel.ScheduleSwitchOff(true);
            }
        }

        private class TheRunningServer : IServerInfoQuery
        {
            public string Url;
            public List<ArchiveKey> GetCameras(Guid channelId, AuthInfo authInfo) =>
                new List<ArchiveKey> { new ArchiveKey(new ServerUrls(Url), Gardalor.NewArchive.ArchiveTypes.Main, authInfo, 0, 120) };
            public bool TestConnection(ServerUrls serverUrls, AuthInfo authInfo) => false;
        }

        [Fact]
        public async Task ArchiveIntervals_AskedOfTheRunningServer()
        {
            // The loader asks the archive server of each channel for its intervals: the server signs the
            // login in and refuses for want of a licence; the loader logs it and gives no intervals.
            var loader = new ArchiveIntervalLoader(new TheRunningServer { Url = _server.Url });
            List<Gardalor.Archiving.ArchiveDateTimeInterval> intervals = null;
            string log = LogOf(() => intervals = loader.GetIntervalsAsync(new List<Guid> { Guid.NewGuid() }, DateTime.UtcNow.AddDays(-1), DateTime.UtcNow).Result, "License error");
            Assert.Empty(intervals);
            Assert.Contains("An error occurred when receiving fragments.", log);
            Assert.Contains("License error", log);
        }

        [Fact]
        public void ArchiveSearch_AskedOfTheRunningServer()
        {
            // The archive search asks the server its channel is bound to for special events as the login's user:
            // 055's processor refuses for want of a licence; the search logs it and gives no events.
            var config = new CommonConfig { Id = Guid.NewGuid() };
            Guid serverId = Guid.NewGuid(), channelId = Guid.NewGuid();
            config.Servers.Add(new SecServer { Id = serverId, Name = "Main", Ip = "127.0.0.1", Port = _server.Running.RequestPort });
            config.ChannelsConfig.AddChannel(null, new SecChannel { Id = channelId, Name = "Cam" });
            config.ChannelsBindings[channelId] = new ChannelBindings { ServerId = serverId };
            var manager = new CommonConfigManager(null, null);
            manager.SetCommonConfig(config);
            var search = new ChannelProcessorFactory(new ArchiveServerStore(), new ArchiveSearchTests.NoPlayback(), new ArchiveSearchTests.NoPlayback(), new ChannelsConfigReader(manager),
                new MultiServerConfigReader(manager), new GeneralConfigParamsReader(manager), null).Create();
            Gardalor.Archiving.FindSpecialEventsResult found = null;
            string log = LogOf(() => found = search.FindSpecialEvents(new SpecialEventsSelector(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { channelId }),
                Guid.Empty, SelectedItems<EventCategories>.CreateAll(), DateTime.UtcNow.AddDays(-1), DateTime.UtcNow, true, 0, 10, null)), "License error");
            Assert.Empty(found.Events);
            Assert.Contains("Getting Special Events from a Specific Server", log);
            Assert.Contains("License error", log);
        }

        [Fact]
        public async Task ArchiveEpisodes_AskedOfTheRunningServer()
        {
            // The episode routes go to the login's working server over HTTP; its episode processors (055's
            // proxies to the archive service) refuse for want of a licence, and the loader gives empty answers.
            var config = new CommonConfig { Id = Guid.NewGuid() };
            config.Users.Add(new User { Name = "op" });
            config.Servers.Add(new SecServer { Id = Guid.NewGuid(), Name = "Main", Ip = "127.0.0.1", Port = _server.Running.RequestPort });
            var manager = new CommonConfigManager(null, null);
            manager.SetCommonConfig(config);
            var loader = new ArchiveEpisodeLoader(manager, new ArchiveServices());
            Assert.Empty(await loader.GetArchiveEpisodesFromServerAsync(new ArchiveEpisodeLoadParameters { Limit = 10 }));
            Assert.False((await loader.GetStorageStatusFromServerAsync()).IsLowFreeStorageSpace);
            var answer = _server.Running.Http("/episodes-storage-status");
            Assert.StartsWith("HTTP/1.1 403", answer);
            Assert.Contains("License error", answer);
        }
    }
}
