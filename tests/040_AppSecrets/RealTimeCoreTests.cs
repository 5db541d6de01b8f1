using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using App.Licensing;
using App.Secrets;
using AppServices;
using aXDAXIdGllOaXcuGlAAu;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using HostHelpers;
using IpCamera;
using Mp4Boxes;
using ServiceHosting;
using Tests.CameraKit;
using Xunit;

namespace Tests.RealTimeCore
{
    /// <summary>
    /// 040's real-time core as the server joins it: its RealTimeFrameModule (with the licensing module)
    /// in a module tree, the config holding a channel of the stand-in camera.
    /// </summary>
    [Collection("Licensing")]
    public class RealTimeCoreTests
    {
        public class Config : ICommonConfigController, ICommonConfigReader
        {
            public static CommonConfig Current = new CommonConfig();
            public CommonConfig GetCommonConfig() => Current;
            public event Action ConfigOnServerChanged { add { } remove { } }
            public void OnConfigChangedCritical() { }
        }

        public class Reserving : IServerReserving
        {
            public bool IsReservedModeActived => false;
            public IEnumerable<SecChannel> AllReservedChannels => new SecChannel[0];
            public IEnumerable<SecChannel> ChangedReservedChannels => new SecChannel[0];
            public void UpdateServerUnavailableStatus(Guid serverId, bool isAvailable) { }
        }

        public class Module : HostModule
        {
            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
            {
                modules.AddModule<LicensingModule>();
                modules.AddModule<RealTimeFrameModule>();
            }

            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
            {
                services.AddSingleton<ICommonConfigController, Config>();
                services.AddSingleton<ICommonConfigReader, Config>();
                services.AddSingleton<IChannelsConfigReader, ChannelsConfigReader>();
                services.AddSingleton<IMultiServerConfigReader, MultiServerConfigReader>();
                services.AddSingleton<IServerReserving, Reserving>();
                services.AddSingleton<ServerConfigProvider, Tests.VideoServer.ChannelsManagerTests.Publisher>();
                services.AddSingleton<ManagedServiceBase, App.Client.ServerStateManager>();
                services.AddSingleton<IArchiveEventsReaderFactory, App.Client.ArchiveEventsReaderFactory>();
                services.AddInstance(Analysis);
            }
        }

        /// <summary>The analysis host the channel analysers give their analysed frames to.</summary>
        public static readonly PluginContracts.AnalysisHost Analysis = new PluginContracts.AnalysisHost();

        class Service : ServiceProcessDescription { public Service() : base("RealTimeCoreTest") { } }

        class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(CommandRequest request) { request.Terminate(0, "test done"); }
            public void Release() { }
        }

        class Archive : HostHelpers.IArchiveWriter, IArchiveSynchronizer, Gardalor.ConfigProviding.IReplicationArchiveProvider
        {
            public int Frames;
            public bool WriteFrame(Guid channelId, FrameRef frame) { Interlocked.Increment(ref Frames); return frame.FrameWrapper != null; }
            public readonly List<CoreEvent> Events = new List<CoreEvent>();
            public void WriteEvent(CoreEvent coreEvent) { lock (Events) Events.Add(coreEvent); }
        }

        private static ServiceProvider Start()
        {
            return ServiceHostFactory.Start<Module>(new ServiceHost(new Handler(), new Service()), new StartupArguments(new string[0], false)).GetServiceProvider();
        }

        private static bool WaitFor(Func<bool> condition, int seconds)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
                Thread.Sleep(100);
            return condition();
        }

        [Fact]
        public void ChannelIsAddedStartedIntoItsAnalyserAndTheArchiveStoppedAndRemoved()
        {
            DeviceTypeRegistry.GetWrapper().AddDrivers(typeof(BasicPlugin).Assembly, null);
            using (var camera = new StandInCamera(CameraKitHost.H264(), null, "admin", "secret"))
            {
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;   // the channel's frames go to the analysis
                Config.Current = new CommonConfig();
                Config.Current.ChannelsConfig.AddChannel(null, channel);
                var services = Start();
                var wanted = false;
                var pictures = new List<PluginContracts.ImageFrame>();
                Analysis.PicturesWanted = c => c.Id == channel.Id && wanted;
                Analysis.FrameReady += (c, time, picture) => { lock (pictures) pictures.Add(picture); };
                var controller = services.GetService<IRtChannelsController>();
                var analysers = (ChannelAnalyzerController)services.GetService<ChannelAnalysersController>();
                Assert.Same(analysers, services.GetService<IAnalyzerRegistry>());
                var archive = new Archive();
                var started = new List<Guid>();
                var stopped = new List<Guid>();
                controller.RtChannelStarted += started.Add;
                controller.RtChannelStoped += stopped.Add;

                // analysers are made only after the archive is given to them
                Assert.Throws<ServerCore.ServerCoreException>(() => controller.AddRtChannel(channel.Id));
                analysers.Initialize(archive, archive, archive);
                analysers.SetAllEnabled(true);
                Assert.Throws<ServerCore.ServerCoreException>(() => controller.AddRtChannel(Guid.NewGuid()));

                controller.AddRtChannel(channel.Id);
                Assert.True(controller.IsRealTimeCameraChannelExist(channel.Id));
                Assert.True(analysers.HasMainAnalyzer(channel.Id));
                Assert.Equal(0, archive.Frames);

                controller.StartRtChannel(channel.Id);
                Assert.Equal(new[] { channel.Id }, started);
                Assert.True(WaitFor(() => archive.Frames >= 5, 20), "frames received: " + analysers.GetMainAnalyzer(channel.Id).m_channelDebugLogger.Received);
                Assert.True(analysers.GetMainAnalyzer(channel.Id).m_channelDebugLogger.Archived >= 5);
                Assert.Same(channel, controller.GetRealTimeCameraChannel(channel.Id).ChDef);

                // analysed frames are decoded only while the analysis wants the channel's pictures: then to 24-bit BGR of the stream's size
                Assert.True(WaitFor(() => { lock (pictures) return pictures.Count >= 3; }, 20));
                lock (pictures)
                {
                    Assert.All(pictures, Assert.Null);
                    pictures.Clear();
                }
                wanted = true;
                Assert.True(WaitFor(() => { lock (pictures) return pictures.Count(p => p != null) >= 3; }, 20));
                lock (pictures)
                {
                    var picture = pictures.Last(p => p != null);
                    Assert.Equal(new[] { 160, 120, 480, 160 * 120 * 3 }, new[] { picture.yWRJBfJAlO0(), picture.fieJBZUDgb3(), picture.vnVJB0quWTK(), picture.R0yJBAGeUJZ().Length });
                    Assert.Contains(picture.R0yJBAGeUJZ(), b => b > 100);   // ffmpeg's test pattern, not a black picture
                }
                // an event of the channel goes to the archive through the channel's analyser
                var coreEvent = CoreEvent.CreateChannelEvent(channel.Id, new KeepAliveEvent(), new SystemInitiator(SystemInitiatorTypes.Server), EventCategories.Alerts);
                ((ServerEventReceiver)controller.GetRealTimeCameraChannel(channel.Id).EventReceiver).GenerateEvent(coreEvent);
                lock (archive.Events)
                    Assert.Equal(new[] { coreEvent }, archive.Events);

                controller.StopRtChannel(channel.Id);
                Assert.Equal(new[] { channel.Id }, stopped);
                analysers.WaitForAllAnalyzers(5000);
                var afterStop = archive.Frames;
                Thread.Sleep(1000);
                Assert.Equal(afterStop, archive.Frames);

                controller.RemoveRtChannel(channel.Id);
                Assert.False(controller.IsRealTimeCameraChannelExist(channel.Id));
                Assert.False(analysers.HasMainAnalyzer(channel.Id));
                Assert.Empty(controller.GetAllRealTimeCameraChannels());
                Assert.Throws<ServerCore.ServerCoreException>(() => controller.StartRtChannel(channel.Id));
            }
        }

        [Fact]
        public void ChannelEventsReachTheQueuesOfTheKindsTheyTakeOnlyWhileEventsAreProcessed()
        {
            var receiver = new ServerEventReceiver(Guid.NewGuid());
            receiver.Start();
            var channel = new RealTimeCameraChannel { ChannelId = receiver.ChannelId, EventReceiver = receiver };
            channel.AttachEventQueue(new Gardalor.RealTimeFrameProviding.FrameQueue(1), null);
            var alarms = new Gardalor.InfoChannelEventQueue(10);
            var all = new Gardalor.InfoChannelEventQueue(10);
            channel.AttachEventQueue(Guid.NewGuid(), alarms, ChannelEventTypes.Alarm);
            var allId = Guid.NewGuid();
            channel.AttachEventQueue(allId, all, ChannelEventTypes.All);
            Func<EventCategories, CoreEvent> raise = category =>
            {
                var e = CoreEvent.CreateChannelEvent(channel.ChannelId, new KeepAliveEvent(), new SystemInitiator(SystemInitiatorTypes.Server), category);
                receiver.GenerateEvent(e);
                return e;
            };

            raise(EventCategories.Alarm);   // events not processed yet: nothing delivered
            channel.StartEventsProcessing();
            var alarm = raise(EventCategories.Alarm);
            var analytics = raise(EventCategories.Alerts);
            Assert.Equal(new[] { alarm }, alarms.DequeueAll());
            Assert.Equal(new[] { alarm, analytics }, all.DequeueAll());
            channel.DetachEventQueue(allId);
            Assert.False(channel.IsAttachedToEvents(allId));
            raise(EventCategories.Alarm);
            Assert.False(all.HasData);
            Assert.Equal(3, channel.RtChannelPerfomanceCounter.EventsCount);
        }

        [Fact]
        public void InfoChannelKeepsAliveThenReportsTheClientLimitAndSubscriptionsNeedTheChannelLicence()
        {
            Config.Current = new CommonConfig();
            var services = Start();
            var systemEvents = new ServerRealTimeSystemEventsChannel();
            ReplicaMode.Initialize(null, Guid.NewGuid(), () => systemEvents, systemEvents.DistributeSystemEvent);
            var info = services.GetService<InfoChannelRequestProcessor>();
            info.Attach(new AppEnvironment.ClientData("127.0.0.1", 5000, Guid.NewGuid()), null, new AuthInfo { UserName = "operator" });
            var request = new InfoChannelRequest();
            var sent = new List<CoreEvent>();
            var stop = false;
            Exception ended = null;
            var stream = new Thread(() =>
            {
                try
                {
                    info.Execute(request, e => { if (stop) throw new ObjectDisposedException("client"); lock (sent) sent.Add((CoreEvent)e); });
                }
                catch (Exception ex) { ended = ex; }
            }) { IsBackground = true };
            stream.Start();
            try
            {
                // keep-alive every 5 s; no key: no client is allowed, so after 10 s the limit is reported
                Assert.True(WaitFor(() => { lock (sent) return sent.Any(e => e.RawEvent is KeepAliveEvent); }, 8), ended?.ToString());
                Assert.True(WaitFor(() => { lock (sent) return sent.Any(e => e.RawEvent is ClientLimitExceededEvent); }, 10));

                var subscribe = services.GetService<SubscribeEventsRequestProcessor>();
                var unknown = new SubscribeEventsRequest(Guid.NewGuid(), null, SelectedItems<Guid>.CreateAll());
                Assert.IsType<ServerRequestErrorException>(subscribe.Execute(unknown, o => { }));

                // the system events it asks for reach it; the channel subscription needs the key's channel licence
                var subscription = new SubscribeEventsRequest(request.Id, new[] { new ChannelEventSubscription(Guid.NewGuid(), ChannelEventTypes.All) }, SelectedItems<Guid>.CreateAll());
                Assert.ThrowsAny<Exception>(() => new SubscribeEventsRequestProcessor().Execute(subscription, o => { }));
                systemEvents.DistributeSystemEvent(CoreEvent.CreateSystemEvent(new ServerFcmMessageEvent(), new SystemInitiator(SystemInitiatorTypes.System)));
                Assert.True(WaitFor(() => { lock (sent) return sent.Any(e => e.RawEvent is ServerFcmMessageEvent); }, 5));
            }
            finally
            {
                stop = true;
                Assert.True(stream.Join(10000));
            }
            Assert.IsType<ObjectDisposedException>(ended);
            Assert.Null(WorkerRegistry.GetWorker(request.Id));
        }
    }
}
