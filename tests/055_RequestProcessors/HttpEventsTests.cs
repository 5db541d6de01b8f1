extern alias rp055;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using AbandonedObject.Common;
using ArchiveStorage;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Newtonsoft.Json.Linq;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.HttpEvents
{
    /// <summary>
    /// Behind the licence check the keyless running server answers with: the HTTP
    /// "specialarchiveevents" request over events 014's engine stored in its event database, and the live "event" stream.
    /// </summary>
    [Collection("Licensing")]
    public class HttpEventsTests
    {
        private class Config : ICommonConfigReader, ICommonConfigController
        {
            public readonly CommonConfig Common = new CommonConfig("");
            public CommonConfig GetCommonConfig() => Common;
            public event Action ConfigOnServerChanged;
            public void OnConfigChangedCritical() { }
        }

        private class Sizes : IItemSizeProvider
        {
            public double GetSize(Guid itemId) => 1;
        }

        private class HostCore : ArchiveCommon.IArchiveHostCore
        {
            public readonly ServerSettings Settings = new ServerSettings();
            public void SubscribeEvents(Guid subscriberId, SystemEventsSubscriber subscriber) { }
            public void UnsubscribeEvents(Guid subscriberId) { }
            public void PublishEvent(CoreEvent coreEvent) { }
            public ServerSettings GetServerSettings() => Settings;
            public bool IsSimulationMode => false;
            public bool IsParticipationMode => false;
            public ArchiveCommon.ArchiveInfo2 GetArchiveInfo() => new ArchiveCommon.ArchiveInfo2(null);
        }

        /// <summary>014's engine with its event database (the Firebird server of .ci/run) on a drive under root.</summary>
        private static ArchiveManager StartArchive(string root, IEnumerable<Guid> channels)
        {
            ArchiveCommon.ArchivePaths.DataFolder = Path.Combine(root, "data");
            var drive = new ArchiveDriveSettings { DriveName = Path.Combine(root, "d") + "/", Path = "Archive", MaxArchiveSize = 2000, MinFreeSpace = 100 };
            Directory.CreateDirectory(drive.DriveName);
            var config = new ArchiveConfig();
            config.FirebirdConfig.Password = Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD");
            var settings = new ArchiveCommon.ArchiveSettings();
            ArchiveDriveProcessor.ProcessArchiveDrives(settings, new List<ArchiveDriveSettings>(), new List<ArchiveDriveSettings> { drive },
                new List<Guid>(), new List<string>(), config, ArchiveManager.LocalArchiveId);
            var archive = new ArchiveManager(config, true, settings, new ArchiveCommon.FrameDecodingService(), new Config());
            archive.AddArchive(ArchiveManager.LocalArchiveId, true);
            ArchiveDriveProcessor.LoadArchiveFromDrives(archive, new Sizes(), new List<ArchiveDriveSettings> { drive }, new List<ArchiveDriveSettings>(),
                new List<Guid>(), new List<string>(), config, ArchiveManager.LocalArchiveId);
            Assert.True(archive.StartDatabaseWriter());
            var core = new HostCore();
            core.Settings.archiveDrivesList.Add(drive);
            ArchiveCommon.ArchiveTimeSourceProvider.SetCore(core);
            foreach (var channel in channels)
            {
                var camera = new SecChannel { Id = channel, Name = "Camera", ArchiveEnabled = true, ArchiveMinDeepnessInDays = 1, ArchiveMaxDeepnessInDays = 30 };
                Assert.True(archive.AddChannel(ArchiveManager.LocalArchiveId, channel, camera.Name, ArchiveChannelType.Camera,
                    ThinningPlan.Create(camera, new ArchiveCommon.ArchiveOptions())));
            }
            archive.StartWorker();
            for (var waited = 0; archive.LoadState() != ArchiveSystemState.Working && waited < 20000; waited += 100)
                Thread.Sleep(100);
            return archive;
        }

        private static string Http(sc.RequestProcessorBase processor, string path, User user, int expectedStatus = 200)
        {
            var body = new MemoryStream();
            var headers = new NameValueCollection { ["Accept"] = "application/json" };
            var request = new sc.ServerRequestInfo("GET", new Uri("http://127.0.0.1:8080/" + path), headers, new MemoryStream(),
                new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000));
            var response = new sc.ResponseWrapper(body);
            processor.Attach(request, response, new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), user, user.GetAuthInfo());
            processor.Run();
            Assert.Equal(expectedStatus, response.StatusCode);
            // The head, then the body in chunks (hex size, CRLF, bytes, CRLF) up to the empty one.
            var bytes = body.ToArray();
            var text = Encoding.ASCII.GetString(bytes);
            var content = new MemoryStream();
            for (var at = text.IndexOf("\r\n\r\n") + 4; at < bytes.Length;)
            {
                var line = text.IndexOf("\r\n", at);
                var size = Convert.ToInt32(text.Substring(at, line - at), 16);
                content.Write(bytes, line + 2, size);
                at = line + 2 + size + 2;
            }
            return Encoding.UTF8.GetString(content.ToArray()).TrimStart('\uFEFF');
        }

        [Fact]
        public void SpecialArchiveEventsAnswersTheStoredEventsOfATypeOnTheChannelsTheUserMaySee()
        {
            var root = Path.Combine(Path.GetTempPath(), "h055-special-" + Guid.NewGuid().ToString("N"));
            var oldFolder = ArchiveCommon.ArchivePaths.DataFolder;
            var till = Guid.NewGuid();
            var door = Guid.NewGuid();
            var t0 = new DateTime(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc).AddMinutes(-1);
            ArchiveManager archive = null;
            try
            {
                // The server registers its plug-ins' saveable event types with the archive at start (045 ServerStartSteps).
                ArchiveCommon.ConfigHub.GetInstance().RegisterSaveable(new[] { typeof(AbandonedObjectAlertEvent) });
                archive = StartArchive(root, new[] { till, door });
                var initiator = new SystemInitiator(SystemInitiatorTypes.ArchiveModule);
                var alert = new AbandonedObjectAlertEvent(Guid.NewGuid(), Guid.NewGuid(), new System.Windows.Rect(0.1, 0.2, 0.3, 0.4), t0) { EventTime = t0.AddSeconds(3) };
                archive.AddEvent(CoreEvent.CreateChannelEvent(till, alert, initiator, EventCategories.Alarm));
                archive.AddEvent(CoreEvent.CreateChannelEvent(door, new AbandonedObjectAlertEvent(Guid.NewGuid(), Guid.NewGuid(),
                    new System.Windows.Rect(0, 0, 1, 1), t0) { EventTime = t0.AddSeconds(4) }, initiator, EventCategories.Alarm));
                sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetArchiveService" ? archive : null));

                // The config: two channels; the user's group may not see Door's archive.
                var user = new User { Name = "op", Group = new UserGroup() };
                var config = new Config();
                foreach (var channel in new[] { new SecChannel { Id = till, Name = "Till" }, new SecChannel { Id = door, Name = "Door" } })
                {
                    config.Common.ChannelsConfig.RootSecObject.channels.Add(channel);
                    config.Common.ChannelsBindings[channel.Id] = new ChannelBindings();
                }
                config.Common.ChannelsBindings[door].ForbidArchiveForGroup(user.Group);
                var channels = new App.Client.ChannelsConfigReader(config);
                Func<string, int, string> ask = (query, status) => Http(new rp.SpecialArchiveEventsProcessor(new sc.RequestContext2(null, null),
                    Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? user : (object)true), channels, new sc.ArchiveQueryService()),
                    "specialarchiveevents?" + query, user, status);
                Func<int, string> from = seconds => "starttime=" + t0.AddSeconds(seconds).ToString("yyyy-MM-ddTHH:mm:ssZ")
                    + "&endtime=" + t0.AddMinutes(2).ToString("yyyy-MM-ddTHH:mm:ssZ") + "&eventid=" + typeof(AbandonedObjectAlertEvent).GUID;
                var period = from(0);

                // Both events stored, then Till's alone is answered, with its fields.
                Assert.True(SpinWait.SpinUntil(() => new sc.ArchiveQueryService().GetArchive().FindSpecialEvents(new sc.SpecialEventsQuery(
                    SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { till, door }), typeof(AbandonedObjectAlertEvent).GUID,
                    SelectedItems<EventCategories>.CreateAll(), t0, t0.AddMinutes(2))).Events.Length == 2, 30000));
                var json = (JObject)Assert.Single(JArray.Parse(ask(period, 200)));
                Assert.Equal(new object[] { typeof(AbandonedObjectAlertEvent).GUID, till, "Till", "Abandoned object", true, t0.AddSeconds(3).ToString("dd.MM.yyyy HH:mm:ss"), 0.3 },
                    new object[] { (Guid)json["EventId"], (Guid)json["ChannelId"], (string)json["ChannelName"], (string)json["EventDescription"],
                        (bool)json["IsAlarmEvent"], (string)json["Timestamp"], (double)json["Width"] });
                Assert.Equal(t0.AddSeconds(3), DateTime.FromBinary((long)json["BinaryTimestamp"]));

                // One channel named: the same; the barred one: none; another time: none; no event id: 400.
                Assert.Single(JArray.Parse(ask(period + "&channelid=" + till, 200)));
                Assert.Empty(JArray.Parse(ask(period + "&channelid=" + door, 200)));
                Assert.Empty(JArray.Parse(ask(from(30), 200)));
                Assert.Equal("eventid is required", ask(period.Substring(0, period.IndexOf("&eventid")), 400));
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                archive?.StopWorker(20000);
                ArchiveCommon.ArchiveTimeSourceProvider.SetCore(null);
                ArchiveCommon.ArchivePaths.DataFolder = oldFolder;
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }

        /// <summary>
        /// Motionfragments: the motion periods 014's archive holds for the channels the user may see. Nothing in the
        /// server records them (no MotionFragment archive), so a seen channel has none; a barred one is refused.
        /// </summary>
        [Fact]
        public void MotionFragmentsAnswersTheMotionPeriodsTheArchiveHolds()
        {
            var root = Path.Combine(Path.GetTempPath(), "h055-motion-" + Guid.NewGuid().ToString("N"));
            var oldFolder = ArchiveCommon.ArchivePaths.DataFolder;
            var channel = Guid.NewGuid();
            ArchiveManager archive = null;
            try
            {
                archive = StartArchive(root, new[] { channel });
                sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetArchiveService" ? archive : null));
                var user = new User { Name = "op", Group = new UserGroup() };
                Func<bool, string> ask = granted =>
                {
                    var body = new MemoryStream();
                    var processor = new rp.MotionFragmentsProcessor(Answers.Of<IAuthorizator>(m => granted), new sc.ApiClientFactory(), new sc.ArchiveContextHolder());
                    processor.Attach(new sc.ServerRequestInfo("GET", new Uri("http://127.0.0.1:8080/motionfragments?responsetype=json&camerasids=" + channel + "&fromtime="
                            + DateTime.UtcNow.AddHours(-1).ToString("yyyy-MM-ddTHH:mm:ssZ") + "&totime=" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ")),
                        new NameValueCollection(), new MemoryStream(), new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000)),
                        new sc.ResponseWrapper(body), new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), user, user.GetAuthInfo());
                    processor.Run();
                    return Encoding.UTF8.GetString(body.ToArray());
                };
                var answer = ask(true);
                Assert.StartsWith("HTTP/1.1 200", answer);
                Assert.Empty(JArray.Parse(answer.Substring(answer.IndexOf("\r\n\r\n") + 4).TrimStart('\uFEFF')));
                answer = ask(false);
                Assert.StartsWith("HTTP/1.1 403", answer);
                Assert.Contains("Access denied", answer);
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                archive?.StopWorker(20000);
                ArchiveCommon.ArchiveTimeSourceProvider.SetCore(null);
                ArchiveCommon.ArchivePaths.DataFolder = oldFolder;
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }

        /// <summary>The response as the client reads it while the processor still writes.</summary>
        private class Body : MemoryStream
        {
            public override void Write(byte[] buffer, int offset, int count) { lock (this) base.Write(buffer, offset, count); }
            public string Text { get { lock (this) return Encoding.UTF8.GetString(ToArray()); } }
        }

        [Fact]
        public void TheEventStreamSendsTheLiveEventsOfTheAskedTypeOnTheChannelsTheUserMayWatch()
        {
            ArchiveCommon.ConfigHub.GetInstance().RegisterSaveable(new[] { typeof(AbandonedObjectAlertEvent) });
            var till = Guid.NewGuid();
            var door = Guid.NewGuid();
            var user = new User { Name = "op", Group = new UserGroup() };
            var config = new Config();
            foreach (var channel in new[] { new SecChannel { Id = till, Name = "Till" }, new SecChannel { Id = door, Name = "Door" } })
            {
                config.Common.ChannelsConfig.RootSecObject.channels.Add(channel);
                config.Common.ChannelsBindings[channel.Id] = new ChannelBindings();
            }
            config.Common.ChannelsBindings[door].ForbidRealTimeForGroup(user.Group);
            var running = new RealTimeCameraChannel(false, true);
            sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => m == "GetRealTimeCamera" ? running : null));
            Func<string, Body, rp.EventStreamProcessor> open = (query, body) =>
            {
                var processor = new rp.EventStreamProcessor(new sc.ChannelProvider(), new App.Client.ChannelsConfigReader(config));
                processor.Attach(new sc.ServerRequestInfo("GET", new Uri("http://127.0.0.1:8080/event?" + query), new NameValueCollection(), new MemoryStream(),
                    new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000)), new sc.ResponseWrapper(body),
                    new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), user, user.GetAuthInfo());
                return processor;
            };
            try
            {
                // Subscribed to abandoned objects: another type is not sent, an alert on Till is, as one JSON object.
                var stream = new Body();
                var events = open("filter=" + typeof(AbandonedObjectAlertEvent).GUID, stream);
                var serving = new Thread(events.Run) { IsBackground = true };
                serving.Start();
                var initiator = new SystemInitiator(SystemInitiatorTypes.Server);
                var alert = new AbandonedObjectAlertEvent(Guid.NewGuid(), Guid.NewGuid(), new System.Windows.Rect(0.1, 0.2, 0.3, 0.4), DateTime.UtcNow);
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    running.DeliverEvent(CoreEvent.CreateChannelEvent(till, new FaceDetectedEvent(DateTime.UtcNow, null, Guid.NewGuid(), Guid.Empty, 0, 0, 1, 1), initiator, EventCategories.Info));
                    running.DeliverEvent(CoreEvent.CreateChannelEvent(till, alert, initiator, EventCategories.Alarm));
                    return stream.Text.Contains("}");
                }, 10000));
                events.StopStreaming(null);
                Assert.True(serving.Join(5000));
                var text = stream.Text;
                Assert.StartsWith("HTTP/1.1 200", text);
                var json = JObject.Parse(text.Substring(text.IndexOf("\r\n\r\n") + 4, text.IndexOf("}") - text.IndexOf("\r\n\r\n") - 3).TrimStart('\uFEFF'));
                Assert.Equal(new object[] { "Till", "Abandoned object", alert.Id }, new object[] { (string)json["ChannelName"], (string)json["EventDescription"], (Guid)json["Id"] });
                Assert.DoesNotContain("Face", text);

                // A camera the user may not watch, an event type the server does not know: refused before any stream.
                var refused = new Body();
                open("channelid=" + door, refused).Run();
                Assert.EndsWith("User has no access to specified camera or camera ID invalid", refused.Text);
                refused = new Body();
                open("filter=" + Guid.NewGuid(), refused).Run();
                Assert.StartsWith("HTTP/1.1 205", refused.Text);
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                running.Dispose();
            }
        }

        /// <summary>
        /// The running server (-instance 99, no key) has both event processors registered under their names: a signed-in request
        /// is refused for the licence (the raw registrations need one by default), where a name nothing registers is not found;
        /// the licensing info of its platform is answered.
        /// </summary>
        [Fact]
        public void TheRunningServerRefusesTheEventRequestsForTheLicenceAndAnswersWhatItsPlatformLacks()
        {
            const string users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name></Group><PassHash>pw</PassHash></User></Users>";
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users), 99))
            {
                foreach (var request in new[] { "/specialarchiveevents?login=op&password=pw&starttime=2026-01-01T00:00:00Z&endtime=2026-01-02T00:00:00Z&eventid="
                    + typeof(AbandonedObjectAlertEvent).GUID, "/event?login=op&password=pw" })
                {
                    var answer = server.Http(request);
                    Assert.StartsWith("HTTP/1.1 403", answer);
                    Assert.Contains("License error", answer);
                }
                Assert.DoesNotContain("License error", server.Http("/nosuchrequest?login=op&password=pw"));

                // What the server's platform lacks needs no licence (022's Linux platform information).
                var features = Assert.IsType<sc.ServerLicensingDisabledFeatures>(Assert.Single(server.Ask(
                    new sc.ServerLicensingDisabledFeaturesRequest { AuthInfo = new AuthInfo { UserName = "op", Password = "pw" } })));
                Assert.Equal("CasperSdk, JpegSdk, PowerOn, Bin2ImgSdk, Deinterlace", features.PlatformModules.DisabledFeatures.ToString());
            }
        }
    }
}
