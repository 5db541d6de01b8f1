extern alias app053;
extern alias gw036;
extern alias rp055;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using app053::App.Archiving;
using app053::AppServices;
using AppServices;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Frames;
using Gardalor.IpDevices;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using ServiceHosting;
using Tests.NetworkServer;
using Xunit;
using NoInfoChannelConnection = app053::Gardalor.RealTimeFrameProviding.NoInfoChannelConnection;
using SwitchManualRecCommand = gw036::Gardalor.RealTimeFrameProviding.SwitchManualRecCommand;
using EstablishedInfoChannelConnectionEvent = app053::Gardalor.RealTimeFrameProviding.EstablishedInfoChannelConnectionEvent;
using EventReceiver = app053::Gardalor.RealTimeFrameProviding.EventReceiver;

namespace Tests.ClientServiceLayer
{
    /// <summary>
    /// The client's real-time channels (053 RealTimeChannelController) under the started service
    /// layer (ServiceModuleStartTests' host), against a loopback server answering the live proxy request
    /// as the server's request port does, and against the running server on this machine (-instance 124).
    /// </summary>
    [Collection("053 client session")]
    public class RealTimeChannelTests
    {
        private sealed class Camera : ICameraService
        {
            public readonly ConcurrentQueue<ChannelStreamTypes> Started = new ConcurrentQueue<ChannelStreamTypes>();
            public event Action<ChannelStreamTypes, RawFrame> FrameReceived;
            public object CreatePTZController() => null;
            public object CreateAnalyticEventsService() => null;
            public void StartStream(ChannelStreamTypes streamType) => Started.Enqueue(streamType);
            public void StopStream(ChannelStreamTypes streamType) { }
            public void Dispose() { }
        }

        /// <summary>The services of the service layer StartClient started last.</summary>
        private static ServiceProvider Services;

        /// <summary>The started service layer's config manager with one server at the port and three channels bound to it.</summary>
        private static CommonConfigManager StartClient(int port, Guid proxied, Guid direct, Guid multicast)
        {
            AppSession.Start(new ClientSession("http://127.0.0.1:" + port, AuthInfo.CreateFromStrings("op", "pw")));
            var host = ServiceHostFactory.Start<ServiceModuleStartTests.ClientHost>(
                new ServiceHosting.ServiceHost(new ServiceModuleStartTests.Handler(), new ServiceModuleStartTests.Service()), new StartupArguments(new string[0], false));
            Services = host.GetServiceProvider();
            var manager = (CommonConfigManager)Services.GetService<ICommonConfigController>();
            var config = new CommonConfig { Id = Guid.NewGuid() };
            Guid serverId = Guid.NewGuid();
            config.Servers.Add(new SecServer { Id = serverId, Name = "Main", Ip = "127.0.0.1", Port = port });
            config.ChannelsConfig.AddChannel(null, new SecChannel { Id = proxied, Name = "Proxied", IsProxyEnabled = true });
            config.ChannelsConfig.AddChannel(null, new SecChannel { Id = direct, Name = "Direct" });
            config.ChannelsConfig.AddChannel(null, new SecChannel { Id = multicast, Name = "Multicast", IsProxyEnabled = true, MulticastEnabled = true });
            foreach (var id in new[] { proxied, direct, multicast })
                config.ChannelsBindings[id] = new ChannelBindings { ServerId = serverId };
            manager.SetCommonConfig(config);
            return manager;
        }

        /// <summary>The loopback server: channel commands are recorded and done; each live proxy request is recorded and answered with frames, each followed by its picture bytes.</summary>
        private static void Serve(TcpListener listener, ConcurrentQueue<rp055::ServerCore.ProxyRequest> requests, ConcurrentQueue<Guid> ended,
            ConcurrentQueue<object> commands = null)
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() =>
                {
                    using (client)
                    {
                        var stream = client.GetStream();
                        stream.ReadTimeout = 10000;
                        if (!RequestFraming.TryReadObject(stream, out var request))
                            return;
                        if (request is rp055::ServerCore.ChannelCommandRequest || request is rp055::ServerCore.MultipleCommandsRequest)
                        {
                            commands?.Enqueue(request);
                            RequestFraming.WriteEnd(stream);
                            return;
                        }
                        if (!(request is rp055::ServerCore.ProxyRequest live))
                            return;
                        requests.Enqueue(live);
                        try
                        {
                            for (var i = 0; i < 200; i++, Thread.Sleep(50))
                            {
                                var frame = new Gardalor.Frames.Video.RawH264IFrame { TimeStamp = DateTime.UtcNow };
                                RequestFraming.WriteObject(stream, new FrameRef(RawFrameWrapper.CreateFromRawFrame(frame), live.ChannelId));
                                RequestFraming.WriteObject(stream, new[] { new byte[] { 0, 0, 0, 1, 0x65, (byte)i } });
                            }
                        }
                        catch (Exception)
                        {
                            ended.Enqueue(live.ChannelId);
                        }
                    }
                }) { IsBackground = true }.Start();
            }
        }

        [Fact]
        public void RealTimeChannels_AddedStartedGetTheServersFramesStoppedRemoved()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var requests = new ConcurrentQueue<rp055::ServerCore.ProxyRequest>();
            var ended = new ConcurrentQueue<Guid>();
            new Thread(() => Serve(listener, requests, ended)) { IsBackground = true }.Start();
            Guid proxied = Guid.NewGuid(), direct = Guid.NewGuid(), multicast = Guid.NewGuid();
            var driver = new Camera();
            ApplicationContext.GetInstance().CameraServiceFactory = c => c.Id == direct ? driver : null;
            try
            {
                var controller = new RealTimeChannelController(StartClient(((IPEndPoint)listener.LocalEndpoint).Port, proxied, direct, multicast));
                var raised = new ConcurrentQueue<string>();
                controller.RtChannelAdded += id => raised.Enqueue("added");
                controller.RtChannelStarted += id => raised.Enqueue("started");
                controller.RtChannelStoped += id => raised.Enqueue("stopped");
                controller.RtChannelRemoved += id => raised.Enqueue("removed");

                // A proxied channel: its main video is one connection to its server carrying the live proxy
                // request with the signed-in user; the server's frames reach the attached queue, with their pictures.
                controller.AddRtChannel(proxied);
                controller.StartRtChannel(proxied);
                var channel = controller.GetRealTimeCameraChannel(proxied);
                Assert.Equal("Proxied", channel.Name);
                var queue = new FrameQueue(100);
                channel.AttachFrameQueue(ChannelStreamTypes.MainVideo, queue, null);
                FrameRef first = queue.Dequeue(10000);
                Assert.NotNull(first);
                Assert.Equal(proxied, first.SrcId);
                Assert.NotNull(first.FrameWrapper.Frame.UndecodedRefData);
                Assert.True(requests.TryDequeue(out var asked));
                Assert.Equal(proxied, asked.ChannelId);
                Assert.Equal("op", asked.AuthInfo.UserName);
                Assert.True(asked.IsVideo);
                Assert.Equal(StreamTypes.Main, asked.StreamType);
                Assert.Equal(StreamState.Running, channel.State.GetStreamState(ChannelStreamTypes.MainVideo));
                Assert.Throws<GardalorException>(() => controller.AddRtChannel(proxied));

                // Stopped: removed and closed (the server's stream ends); a second stop finds no channel.
                controller.StopRtChannel(proxied);
                Assert.False(controller.IsRealTimeCameraChannelExist(proxied));
                Assert.Equal(StreamState.Stopped, channel.State.GetStreamState(ChannelStreamTypes.MainVideo));
                Assert.True(SpinWait.SpinUntil(() => ended.Contains(proxied), 10000));
                Assert.Equal(new[] { "added", "started", "removed", "stopped" }, raised.ToArray());
                Assert.Throws<GardalorException>(() => controller.StopRtChannel(proxied));

                // The stream source choice: a direct channel is the client's own driver; multicast is not
                // received by this client; a channel not in the config is none.
                controller.GetRealTimeCameraChannel(direct).AttachFrameQueue(ChannelStreamTypes.MainVideo, new FrameQueue(10), null);
                Assert.Equal(new[] { ChannelStreamTypes.MainVideo }, driver.Started.ToArray());
                Assert.Throws<NotSupportedException>(() => controller.AddRtChannel(multicast));
                Assert.Null(controller.GetRealTimeCameraChannel(Guid.NewGuid()));
                controller.RemoveAllRtChannels();
                Assert.Empty(controller.GetAllRealTimeCameraChannels());
            }
            finally
            {
                ApplicationContext.GetInstance().CameraServiceFactory = null;
                listener.Stop();
            }
        }

        [Fact]
        public void RealTimeChannel_CommandsGoToTheChannelsServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var commands = new ConcurrentQueue<object>();
            new Thread(() => Serve(listener, new ConcurrentQueue<rp055::ServerCore.ProxyRequest>(), new ConcurrentQueue<Guid>(), commands)) { IsBackground = true }.Start();
            try
            {
                Guid proxied = Guid.NewGuid(), direct = Guid.NewGuid();
                var manager = StartClient(((IPEndPoint)listener.LocalEndpoint).Port, proxied, direct, Guid.NewGuid());
                var controller = new RealTimeChannelController(manager);
                var channel = controller.GetRealTimeCameraChannel(proxied);

                // A command waited for goes at once as the server's ChannelCommandRequest, with the user.
                channel.ExecCommand(new SwitchManualRecCommand { ChannelIds = { proxied }, IsOn = true }, true);
                var sent = Assert.IsType<rp055::ServerCore.ChannelCommandRequest>(Assert.Single(commands));
                Assert.True(Assert.IsType<SwitchManualRecCommand>(sent.ChannelCommand).IsOn);
                Assert.Equal(new[] { proxied }, sent.ChannelCommand.ChannelIds);
                Assert.Equal("op", sent.AuthInfo.UserName);

                // Generated events are queued and sent in batches (MultipleCommandsRequest, at most one a second).
                commands.TryDequeue(out _);
                var initiator = new SystemInitiator(SystemInitiatorTypes.SimpleManaged);
                for (var i = 0; i < 2; i++)
                    channel.ExecCommand(new rp055::ServerCore.GenerateEventCommand(CoreEvent.CreateChannelEvent(proxied, new NoInfoChannelConnection(), initiator)), false);
                Assert.True(SpinWait.SpinUntil(() => commands.OfType<rp055::ServerCore.MultipleCommandsRequest>().Sum(r => r.MultipleCommands.Count) == 2, 10000));
                Assert.All(commands, r => Assert.All(((rp055::ServerCore.MultipleCommandsRequest)r).MultipleCommands,
                    c => Assert.IsType<NoInfoChannelConnection>(c.Event.RawEvent)));

                // Channels of two servers reserved by a third: each server is sent its channels, the reserving one the command once.
                var config = manager.GetCommonConfig();
                Guid second = Guid.NewGuid(), reserve = Guid.NewGuid();
                config.Servers.Add(new SecServer { Id = second, Name = "Second", Ip = "127.0.0.1", Port = config.Servers[0].Port });
                config.Servers.Add(new SecServer { Id = reserve, Name = "Reserve", Ip = "127.0.0.1", Port = config.Servers[0].Port });
                config.ChannelsBindings[direct] = new ChannelBindings { ServerId = second, ReservedServerId = reserve };
                config.ChannelsBindings[proxied].ReservedServerId = reserve;
                while (commands.TryDequeue(out _)) { }
                channel.ExecCommand(new SwitchManualRecCommand { ChannelIds = { proxied, direct }, IsOn = true }, true);
                Assert.Equal(3, commands.Count);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void RealTimeChannel_EventsFromItsServersInfoChannel()
        {
            using (var server = new InfoChannelTests.EventServer())
            {
                Guid proxied = Guid.NewGuid(), other = Guid.NewGuid();
                var manager = StartClient(new Uri(server.Url).Port, proxied, other, Guid.NewGuid());
                var config = manager.GetCommonConfig();
                InfoChannel.SetConfig(config);
                InfoChannel.CreateInstanceForServer(config.GetServerByChannel(proxied).Id, config, AuthInfo.CreateFromStrings("op", "pw"));
                var infoChannel = InfoChannel.GetInstanceByChannel(proxied);
                try
                {
                    var controller = new RealTimeChannelController(manager);
                    var receiver = (EventReceiver)controller.GetRealTimeCameraChannel(proxied).EventReceiver;
                    var events = new BlockingCollection<CoreEvent>();
                    receiver.NewChannelEvent += (s, e) => events.Add(e.ChEvent);

                    // Started: the info channel opens the server's stream; the connection is reported established.
                    receiver.Start();
                    Assert.True(events.TryTake(out var established, 10000));
                    Assert.IsType<EstablishedInfoChannelConnectionEvent>(established.RawEvent);
                    Assert.Equal(proxied, established.ChannelId);
                    Assert.NotNull(InfoChannelTests.Next<InfoChannelRequest>(server.Requests));

                    // The kinds it takes are subscribed on the server; the stream's events of this channel are passed on, others not.
                    receiver.ApplyChannelEventTypes(ChannelEventTypes.Motion);
                    SubscribeEventsRequest subscribed;
                    do
                        subscribed = InfoChannelTests.Next<SubscribeEventsRequest>(server.Requests);
                    while (subscribed != null && !subscribed.ChannelEventSubscriptions.Any(c => c.ChannelId == proxied && c.ChannelEventTypes == ChannelEventTypes.Motion));
                    Assert.NotNull(subscribed);
                    Assert.True(server.Streams.TryTake(out var stream, 10000));
                    var initiator = new SystemInitiator(SystemInitiatorTypes.None);
                    RequestFraming.WriteObject(stream.GetStream(), CoreEvent.CreateChannelEvent(other, new Gardalor.Events.PluginNotificationEvent(Guid.NewGuid(), "other", false), initiator));
                    RequestFraming.WriteObject(stream.GetStream(), CoreEvent.CreateChannelEvent(proxied, new Gardalor.Events.PluginNotificationEvent(Guid.NewGuid(), "door open", false), initiator));
                    CoreEvent passed;
                    do
                        Assert.True(events.TryTake(out passed, 10000));
                    while (passed.RawEvent is EstablishedInfoChannelConnectionEvent);
                    Assert.Equal(proxied, passed.ChannelId);
                    Assert.IsType<Gardalor.Events.PluginNotificationEvent>(passed.RawEvent);

                    // The server drops the stream: the channel has no connection.
                    stream.Close();
                    Assert.True(events.TryTake(out var cut, 10000));
                    Assert.IsType<NoInfoChannelConnection>(cut.RawEvent);

                    // Stopped: its subscription is removed from the server.
                    receiver.Stop();
                    Assert.False(receiver.Active);
                    do
                        subscribed = InfoChannelTests.Next<SubscribeEventsRequest>(server.Requests);
                    while (subscribed != null && subscribed.ChannelEventSubscriptions.Any(c => c.ChannelId == proxied));
                    Assert.NotNull(subscribed);
                }
                finally
                {
                    infoChannel.ScheduleSwitchOff(true);
                }
            }
        }

        [Fact]
        public void RealTimeChannel_OpenedOnTheRunningServer()
        {
            using (var server = new RunningServer(c => c.Replace("<Users />", "<Users><User><Name>op</Name><PassHash>pw</PassHash></User></Users>"), 124))
            {
                Guid proxied = Guid.NewGuid();
                var controller = new RealTimeChannelController(StartClient(server.RequestPort, proxied, Guid.NewGuid(), Guid.NewGuid()));
                controller.AddRtChannel(proxied);
                controller.StartRtChannel(proxied);
                var channel = controller.GetRealTimeCameraChannel(proxied);
                var queue = new FrameQueue(10);
                channel.AttachFrameQueue(ChannelStreamTypes.MainVideo, queue, null);

                // Keyless, the server signs the user in and refuses the live stream for want of a licence: no frames.
                var link = (gw036::CameraStreamsStatistics.CameraService)channel.CameraService;
                Assert.True(SpinWait.SpinUntil(() => link.LastError != null, 20000));
                Assert.Contains("License error", link.LastError.Message);
                Assert.Null(queue.Dequeue(0));
                controller.StopRtChannel(proxied);
                Assert.False(controller.IsRealTimeCameraChannelExist(proxied));

                // Playback through the module's receiver factory: the server's archives refuse their fragments
                // for want of a licence, so no archive is chosen; the playback ends with no frames.
                var factory = (RemoteArchiveReceiverFactory)Services.GetService<IArchiveFramesReceiverFactory>();
                var sender = new FrameSender(4);
                var parameters = new Gardalor.Archiving.ArchiveFramesReceiverParams(Guid.NewGuid(), proxied, new Gardalor.Archiving.FrameLink(proxied, DateTime.UtcNow.AddMinutes(-5), null),
                    null, Guid.NewGuid(), true, 1.0, false, false, false, false, Gardalor.NewArchive.SearchTypes.Nearest, true);
                ArchiveFrame end = null;
                string log = ServiceModuleStartTests.LogOf(() =>
                {
                    factory.CreateReceiver(parameters, sender, 8, null, new ServerUrls("http://127.0.0.1:" + server.RequestPort)).Start();
                    end = sender.Take(30000);
                }, "License error");
                Assert.Contains("request rough fragments", log);
                Assert.Contains("License error", log);
                Assert.Null(end.Frames);
                Assert.True(SpinWait.SpinUntil(() => sender.Completed == true, 10000));
            }
        }
    }
}
