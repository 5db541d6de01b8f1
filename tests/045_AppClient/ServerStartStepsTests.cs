using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using App.Client;
using AppServices;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Frames;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Scheduling;
using ServiceHosting;
using Xunit;

namespace Tests.VideoServer
{
    [Collection("ServerPaths")]
    public class ServerStartStepsTests
    {
        // The server's platform services with timers the test can see: each is the real timer, kept with its handler.
        class Platform : UpdateConfig
        {
            public readonly Timers Timers = new Timers();
            public override TimerFactory GetTimerFactory() => Timers;
        }

        class Timers : TimerFactory
        {
            public readonly List<Tuple<TimeSpan, EventHandler, IPeriodicTimer>> Created = new List<Tuple<TimeSpan, EventHandler, IPeriodicTimer>>();

            public override IPeriodicTimer CreateTimer(TimeSpan interval, Schedule schedule, EventHandler handler, IScheduler scheduler)
            {
                var timer = base.CreateTimer(interval, schedule, handler, scheduler);
                lock (Created) Created.Add(Tuple.Create(interval, handler, timer));
                return timer;
            }
        }

        // The server's module tree (RootModule) with the test's platform services bound over it.
        class TestRoot : HostModule
        {
            public static Platform Platform;
            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context) => modules.AddModule<RootModule>();
            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context) => services.AddInstance<UpdateConfig>(Platform);
        }

        /// <summary>
        /// The server's start runs the start steps on a config with one camera channel (at 127.0.0.1): the archive is
        /// opened on the drive of the server settings (taking an old version's archive id, with its replication setting) and the channel registered with the archive engine (014), the licence check without a key refuses
        /// (LicenseError), the opened archive records frames on that drive, and the start counter's reset timer (5 minutes) clears the counter when it fires; a config
        /// apply runs the steps again; a stop leaves the archive cleanly stopped.
        /// </summary>
        [Fact]
        public void StartOpensTheArchiveWithTheChannelAndTheResetTimerClearsTheStartCounter()
        {
            var dataDirectory = ServerPaths.DataDirectory;
            ServerPaths.DataDirectory = Path.Combine(Path.GetTempPath(), "045start" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ServerPaths.GetConfigDirectory());
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Gardalor.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var config = new SingleServerConfigReader(Path.Combine(root, "045_AppClient", "Config", "SingleServerConfig.xml")).TryGetSingleServerConfig();
            var camera = new SecChannel { Id = Guid.NewGuid(), Name = "Camera 1", Ip = "127.0.0.1", ArchiveEnabled = true };
            config.Config.ChannelsConfig.AddChannel(null, camera);
            new ServerConfigReader().WriteConfig(config);
            var settings = ServerSettings.GetDefaultServerSettings(2);
            var drive = new ArchiveDriveSettings { DriveName = ServerPaths.DataDirectory + "/", Path = "Archive", MaxArchiveSize = 2000, MinFreeSpace = 100 };
            settings.archiveDrivesList.Add(drive);
            new ServerConfigReader().Save(settings);
            // An archive of an old version (its id in the archive's data folder), its manual replication switched on.
            var archiveId = Guid.NewGuid();
            var archiveData = ArchiveCommon.ArchivePaths.DataFolder;
            ArchiveCommon.ArchivePaths.DataFolder = Path.Combine(ServerPaths.DataDirectory, "ArchiveData");
            Directory.CreateDirectory(ArchiveCommon.ArchivePaths.DataFolder);
            File.WriteAllBytes(ArchiveCommon.ArchivePaths.GetOldConfigFilePath(), archiveId.ToByteArray());
            new ArchiveReplicationConfig { ArchiveId = archiveId, IsEnableManualReplication = true }.Serialize(ServerPaths.GetReplicationConfigPath());
            File.WriteAllText(ServerPaths.InitCounterFilePath, "9\n");
            TestRoot.Platform = new Platform();
            var host = ServiceHostFactory.Start<TestRoot>(new ServiceHost(new CommandHandlerProxy(), new ServerService("GalsaVelTest")),
                new StartupArguments(new[] { "exe" }, true));
            var run = new Thread(() => host.RunUntilStopped()) { IsBackground = true };
            run.Start();
            try
            {
                Tuple<TimeSpan, EventHandler, IPeriodicTimer> reset = null;
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (reset == null && DateTime.UtcNow < deadline)
                {
                    Thread.Sleep(100);
                    lock (TestRoot.Platform.Timers.Created)
                        reset = TestRoot.Platform.Timers.Created.FirstOrDefault(t => t.Item1 == TimeSpan.FromMinutes(5));
                }

                Assert.NotNull(reset);
                Assert.True(File.Exists(Path.Combine(ServerPaths.DataDirectory, "Archive", "ArchiveLogicDrive.xml")));
                var server = (IServerControl)host.GetServiceProvider().GetService<WrappedCommandHandler>();
                Assert.Equal("Camera 1", ((ArchiveEngine.ArchiveSystem)server.GetArchive()).Manager.GetChannelNames()[camera.Id]);
                Assert.Equal(ServerStates.LicenseError, server.ServerState);
                Assert.True(((ServerApplication)server).ManualReplicationEnabled);
                var archive = (ArchiveEngine.ArchiveSystem)server.GetArchive();
                for (var waited = 0; archive.GetState() != ArchiveSystemState.Working && waited < 20000; waited += 100)
                    Thread.Sleep(100);
                Assert.Equal(ArchiveSystemState.Working, archive.GetState());
                // The archive the server opened records the channel's frames on the settings drive (it reads the drives
                // through the server core it is hosted by).
                var task = archive.Manager.CreateArchiveTask(Gardalor.NewArchive.ArchiveTypes.Video, camera.Id);
                var sequence = Guid.NewGuid();
                for (var i = 0; i < 10; i++)
                {
                    var frame = i == 0 ? (RawFrame)new RawH264IFrame() : new RawH264PFrame();
                    frame.TimeStamp = DateTime.UtcNow.AddSeconds(-10).AddMilliseconds(200 * i);
                    var wrapper = RawFrameWrapper.CreateFromRawFrame(frame);
                    wrapper.Id = new FrameId { SeqId = sequence, NumInSeq = i };
                    if (i > 0)
                    {
                        wrapper.PrevFrameId = new FrameId { SeqId = sequence, NumInSeq = i - 1 };
                        wrapper.DependenciesCount = i;
                    }
                    Assert.True(task.TryArchiveFrame(wrapper));
                }

                Assert.Equal("10", File.ReadAllText(ServerPaths.InitCounterFilePath).Trim());
                reset.Item2(reset.Item3, EventArgs.Empty);
                Assert.False(File.Exists(ServerPaths.InitCounterFilePath));

                // A config apply (the camera disabled, which the missing licence allows) runs the steps again: a new reset timer.
                var changed = new SingleServerConfigReader().TryGetSingleServerConfig().Config;
                changed.ChannelsConfig.GetChannel(camera.Id).IsDisabled = true;
                changed.RevId = Guid.NewGuid();
                // The apply is skipped while the config storage's own sync holds the config lock: tried again then.
                Func<int> resetTimers = () => { lock (TestRoot.Platform.Timers.Created) return TestRoot.Platform.Timers.Created.Count(t => t.Item1 == TimeSpan.FromMinutes(5)); };
                deadline = DateTime.UtcNow.AddSeconds(30);
                while (resetTimers() < 2 && DateTime.UtcNow < deadline)
                {
                    ((CommonConfigController)host.GetServiceProvider().GetService<ICommonConfigController>()).SetCommonConfig(changed);
                    Thread.Sleep(1000);
                }
                Assert.True(resetTimers() >= 2);

                // Stopped, the server leaves its archive in the state the next start reads as a clean stop.
                host.GetRequest().Terminate(0, "test done");
                Assert.True(run.Join(30000));
                Assert.Equal(ArchiveSystemState.Normal, archive.GetState());
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(ServerPaths.DataDirectory, "Archive", "media", camera.Id.ToString("N")), "*", SearchOption.AllDirectories));
            }
            finally
            {
                host.GetRequest().Terminate(0, "test done");
                run.Join(30000);
                var folder = ServerPaths.DataDirectory;
                ServerPaths.DataDirectory = dataDirectory;
                ArchiveCommon.ArchiveTimeSourceProvider.SetCore(null);
                ArchiveCommon.ArchivePaths.DataFolder = archiveData;
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        /// <summary>A server started without any config yet builds its replication info, with no replicating servers.</summary>
        [Fact]
        public void WithoutAConfigTheReplicationInfoHasNoReplicatingServers()
        {
            var dataDirectory = ServerPaths.DataDirectory;
            ServerPaths.DataDirectory = Path.Combine(Path.GetTempPath(), "045start" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ServerPaths.GetConfigDirectory());
            TestRoot.Platform = new Platform();
            var host = ServiceHostFactory.Start<TestRoot>(new ServiceHost(new CommandHandlerProxy(), new ServerService("GalsaVelTest")),
                new StartupArguments(new[] { "exe" }, true));
            var run = new Thread(() => host.RunUntilStopped()) { IsBackground = true };
            run.Start();
            try
            {
                var server = (ServerApplication)host.GetServiceProvider().GetService<WrappedCommandHandler>();
                for (var waited = 0; server.ServerId == Guid.Empty && waited < 60000; waited += 100)
                    Thread.Sleep(100);
                Assert.NotEqual(Guid.Empty, server.ServerId);
                Assert.Empty(server.BuildReplicationInfo().ReplicationServerInfoMap);
            }
            finally
            {
                host.GetRequest().Terminate(0, "test done");
                run.Join(30000);
                var folder = ServerPaths.DataDirectory;
                ServerPaths.DataDirectory = dataDirectory;
                ArchiveCommon.ArchiveTimeSourceProvider.SetCore(null);
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }
    }
}
