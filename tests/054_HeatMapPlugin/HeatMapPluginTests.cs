extern alias a010;
extern alias rp055;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using App.Client.PluginLoading;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.PluginHosting;
using Gardalor.RealTimeFrameProviding;
using HeatMapCaching;
using HeatMaps.Common;
using HeatMaps.Logic;
using MelteRo.Providing;
using Tests.PluginLoading;
using EventDrivenPlugins;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.HeatMaps
{
    public class HeatMapPluginTests
    {
        private static readonly Guid Worker = new Guid("EDF48EE0-78B0-45C0-93A0-98E739996124");

        private static PluginRegistry Load() => PluginFolder.Load(null, "030_HeatMapCaching", "054_HeatMapPlugin");

        // The stand-in channel's moving objects: one in the left quarter of the picture, or none.
        private static readonly Rect[] Left = { new Rect(0, 0, 0.25, 1) };
        private static readonly Rect[] None = new Rect[0];

        /// <summary>
        /// The registered worker, started for a channel as the server's feeder starts it; its events are collected.
        /// </summary>
        private static EventDrivenPluginCommonBase Start(PluginRegistry registry, object settings, List<RawEvent> events)
        {
            var worker = (EventDrivenPluginCommonBase)Activator.CreateInstance(registry.FindType(registry.AnalystTypes, Worker), true);
            worker.EventProduced = (e, alarm) => events.Add(e);
            worker.StartSession(Worker, new EventsDeclaration(registry.EventTypes), new DataProvidingStartingParameters(new DataObtainingParameters(Guid.NewGuid(), settings)));
            return worker;
        }

        private static void Frame(EventDrivenPluginCommonBase worker, DateTime time, Rect[] objects) =>
            worker.ProcessFrame(new FrameEvent(Guid.Empty, time), new MelteRo.Providing.FrameData(objects.Select(r => (IFrameDataItem)new FrameDataItem(r)).ToList()), new ProducedEvents());

        // Red, green and blue at a pixel of a shown map (the 40x30 motion grid).
        private static Color Pixel(HeatMapShowOnScreenEvent shown, int x)
        {
            using (var image = new Bitmap(new MemoryStream(shown.JpgImage)))
                return image.GetPixel(x, 15);
        }

        [Fact]
        public void ServerLoadsBothPluginsWithTheirEventsAndWorker()
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "030_HeatMapCaching", "054_HeatMapPlugin");

            Assert.Equal(new[] { "HeatMaps.Common", "HeatMaps.Server" }, registry.Plugins.Values.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal(new[] { typeof(HeatMapDbDumpEvent), typeof(HeatMapBackgroundEvent) }, registry.EventTypes);
            Assert.Equal("HeatMapWorker", registry.FindType(registry.AnalystTypes, Worker).Name);
            Assert.Equal("HeatMap", ReportContext.GetLogger().Name);
            Assert.Equal(2, log.Count(l => l.StartsWith("Plug-in registered")));
        }

        [Fact]
        public void FeederAccumulatesMotionAndStoresActivityEveryFiveMinutes()
        {
            var registry = Load();
            var events = new List<Tuple<Guid, RawEvent>>();
            var channel = Guid.NewGuid();
            using (var feeder = new AnalystFeeder(registry, (c, e, alarm) => events.Add(Tuple.Create(c, e))))
            {
                feeder.Start(new[] { new AnalystChannelSetting(channel, Worker, new HeatMapChannelSpecificSettings()) });
                var t0 = DateTime.UtcNow;
                // Six minutes of frames 10 s apart, motion in the left quarter on every second frame.
                for (var i = 1; i <= 36; i++)
                    feeder.OnFrame(channel, t0.AddSeconds(10 * i), i % 2 == 0 ? Left : None);
            }

            // One activity snapshot after five minutes (not shown on screen, so no pictures).
            var dump = Assert.IsType<HeatMapDbDumpEvent>(Assert.Single(events).Item2);
            Assert.Equal(channel, events[0].Item1);
            Assert.Equal(new[] { 40, 30 }, new[] { dump.Width, dump.Height });
            Assert.Equal(new byte[] { 255, 255, 0, 0 }, new[] { dump.SerializedAggregator[0], dump.SerializedAggregator[29 * 40 + 9], dump.SerializedAggregator[10], dump.SerializedAggregator[39] });
            // Due with the 30th frame (five minutes after the worker started): 30 frames summed, 15 with
            // motion; the period on the cells' scale (30 * 255 / 15).
            Assert.Equal("510", dump.Comment);
        }

        [Fact]
        public void ShowsTheFadingMapOnScreenOnCommand()
        {
            var events = new List<RawEvent>();
            var worker = Start(Load(), new HeatMapChannelSpecificSettings { DecayTime = HeatMapDecayTime.Five }, events);
            var t = DateTime.UtcNow;
            for (var i = 0; i < 60; i++)
                Frame(worker, t = t.AddSeconds(1), Left);
            Assert.Empty(events);

            worker.HandleCommand(new HeatMapChangeShowCommand(true));
            Frame(worker, t = t.AddSeconds(1), Left);
            var shown = Assert.IsType<HeatMapShowOnScreenEvent>(Assert.Single(events));
            Color moving = Pixel(shown, 4), still = Pixel(shown, 30);
            // A minute of motion with a five-minute fade: about 0.45, green on blue-green-yellow-red; no motion: blue.
            Assert.True(moving.G > moving.B + 60 && still.B > still.G + 60, $"{moving} {still}");

            // Ten minutes without motion: the map fades back to blue.
            for (var i = 0; i < 60; i++)
                Frame(worker, t = t.AddSeconds(10), None);
            var faded = Pixel((HeatMapShowOnScreenEvent)events.Last(e => e is HeatMapShowOnScreenEvent), 4);
            Assert.True(faded.B > faded.G + 60, faded.ToString());

            // A colour scheme change redraws at once; hidden, nothing more is sent.
            events.Clear();
            worker.HandleCommand(new HeatMapChangeColorSchemeCommand(ImageColorScheme.VioletYellow));
            Frame(worker, t = t.AddMilliseconds(100), None);
            Assert.IsType<HeatMapShowOnScreenEvent>(Assert.Single(events));
            worker.HandleCommand(new HeatMapChangeShowCommand(false));
            Frame(worker, t = t.AddSeconds(10), Left);
            Assert.Single(events);
        }

        [Fact]
        public void TheServerGivesTheWorkerItsConfigurationAndAClientsShowCommand()
        {
            var registry = Load();
            var events = new List<RawEvent>();
            var channel = Guid.NewGuid();
            var folder = Path.Combine(Path.GetTempPath(), "gardalor-heatmaps-" + Guid.NewGuid().ToString("N"));
            var general = new HeatMapGeneralSettings { PathToSavedHMData = folder, SaveHMDataUnloadPeriod = PeopleCountingReportPeriodDuration.Hour };
            var settings = new HeatMapChannelSpecificSettings { IsSaveHMData = true };
            var configuration = HeatMapConfiguration.Create(new Dictionary<Guid, string> { [channel] = "Entrance" }, new List<IFloorPlan>(), general, settings);
            using (var feeder = new AnalystFeeder(registry, (c, e, alarm) => events.Add(e)))
            using (var functions = new ServerFunctionHost(registry))
            {
                // Started as the server starts it (stored bytes, the server's configuration): the plan saver takes its
                // folder from the plug-in's general settings there.
                feeder.Start(new[] { new AnalystChannelSetting(channel, Worker, Gardalor.Util.SerializationHelper.Serialize(settings)) { Configuration = configuration } });
                Assert.True(Directory.Exists(folder));
                Directory.Delete(folder);
                feeder.OnFrame(channel, DateTime.UtcNow, Left);
                Assert.Empty(events);

                // A client's show command through the request layer (055's processor, 045's executor as PluginsModule joins it).
                var processor = new rp.ExecutePluginCommandRequestProcessor(new sc.PluginCommandExecutor((c, p, command) =>
                    feeder.TrySendCommand(c, p, command, out var answer) ? answer : functions.SendCommand(p, c, command)));
                object results = null;
                processor.Execute(new sc.ExecutePluginCommandRequest { Command = new rp055::Gardalor.PluginCommand { PluginId = Worker, ChannelIds = new List<Guid> { channel },
                    ObjectBytes = Gardalor.Util.SerializationHelper.Serialize(new HeatMapChangeShowCommand(true)) } }, a => results = a);
                Assert.Equal(new[] { channel }, ((Dictionary<Guid, object>)results).Keys);
                feeder.OnFrame(channel, DateTime.UtcNow.AddSeconds(1), Left);
                Assert.IsType<HeatMapShowOnScreenEvent>(Assert.Single(events));
            }
        }

        [Fact]
        public void RelayServerSendsMotionMapsThatTheHeatMapServerAccumulates()
        {
            var registry = Load();
            var sent = new List<RawEvent>();
            var received = new List<RawEvent>();
            var t0 = DateTime.UtcNow;
            EventDrivenPluginCommonBase.HostContext = new HandlerContext(null, null, ServerRole.HmrfClient);
            try
            {
                var relay = Start(registry, new HeatMapChannelSpecificSettings(), sent);
                for (var i = 1; i <= 31; i++)
                    Frame(relay, t0.AddSeconds(10 * i), Left);
            }
            finally
            {
                EventDrivenPluginCommonBase.HostContext = new HandlerContext(null, null, ServerRole.Solo);
            }

            // The relay accumulates nothing itself: one compressed map per frame.
            Assert.Equal(31, sent.OfType<HeatMapProcessMotionMapEvent>().Count());
            Assert.Equal(new[] { 30, 40 }, new[] { ((HeatMapProcessMotionMapEvent)sent[0]).Height, ((HeatMapProcessMotionMapEvent)sent[0]).Width });

            var server = Start(registry, new HeatMapChannelSpecificSettings(), received);
            foreach (var map in sent)
                server.HandleCommand(new ProcessEventFromVideoAnalyticsServerCommand(map));
            var dump = Assert.IsType<HeatMapDbDumpEvent>(Assert.Single(received));
            Assert.Equal(new byte[] { 255, 255, 0 }, new[] { dump.SerializedAggregator[0], dump.SerializedAggregator[29 * 40 + 9], dump.SerializedAggregator[29 * 40 + 10] });
        }

        [Fact]
        public void SavesEachPlanWithTheHeatMapsOfTheLastPeriod()
        {
            var registry = Load();
            var camera = Guid.NewGuid();
            var folder = Path.Combine(Path.GetTempPath(), "gardalor-heatmaps-" + Guid.NewGuid().ToString("N"));
            var general = new HeatMapGeneralSettings { PathToSavedHMData = folder, SaveHMDataUnloadPeriod = PeopleCountingReportPeriodDuration.Hour };
            var settings = new HeatMapChannelSpecificSettings { IsSaveHMData = true };
            // the server's configuration (045) over its common config as the config file keeps it: the channel with its
            // settings, the plug-in's general settings, the plan "Shop" with the camera's field of view; the plan's
            // picture is the config storage's file of its image id
            var shop = FloorPlan.Create("Shop", camera);
            var plan = (Gardalor.ConfigProviding.Plan)shop.GetSource();
            plan.Name = "Shop";
            plan.ImageId = Guid.NewGuid();
            Directory.CreateDirectory(a010::AnalystConfiguration.StoragePaths.PlansPath);
            File.Copy(shop.GetFullPathToImage(), Path.Combine(a010::AnalystConfiguration.StoragePaths.PlansPath, plan.ImageId.ToString()));
            var common = new Tests.FaceDetection.FaceDetectionTests.Config();
            common.Common.ChannelsConfig.RootSecObject.channels.Add(new SecChannel { Id = camera, Name = "Entrance",
                AnalystsSettings = { [Worker] = Gardalor.Util.SerializationHelper.Serialize(settings) } });
            common.Common.PluginSettings[Worker] = Gardalor.Util.SerializationHelper.Serialize(general);
            common.Common.Plans.Add(plan);
            var xml = new System.Xml.Serialization.XmlSerializer(typeof(Gardalor.ConfigProviding.SingleServerConfig));
            var written = new StringWriter();
            xml.Serialize(written, new Gardalor.ConfigProviding.SingleServerConfig(common.Common));
            var read = ((Gardalor.ConfigProviding.SingleServerConfig)xml.Deserialize(new StringReader(written.ToString()))).Config;
            Assert.Equal(new System.Windows.Point(120, 100), read.Plans.Single().cameras.Single().CameraFieldOfView.BottomRightPoint);
            common.Common.Plans[0] = read.Plans.Single();
            var archive = new HeatMapArchive();
            var configuration = new ServerSystemConfiguration(common);
            // started as the server starts it: its configuration and archive given through 045's feeder
            using (var feeder = new AnalystFeeder(registry, (c, e, alarm) => { }))
                feeder.Start(new[] { new AnalystChannelSetting(camera, Worker, settings) { Configuration = configuration, Archive = archive } });

            // The last hour's activity is in the archive; the saver's period began two hours ago.
            var saver = registry.FindType(registry.AnalystTypes, Worker).Assembly.GetType("HeatMapPlugin.PlanHeatMapSaver");
            var instance = saver.GetMethod("GetInstance").Invoke(null, null);
            var start = DateTime.UtcNow.AddHours(-2);
            archive.Add(camera, HeatMapArchive.Dump(0, 9, 200, 100), start.AddMinutes(30));
            saver.GetField("periodStart", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(instance, start);
            // a channel's settings change mid-period keeps the period
            using (var again = new AnalystFeeder(registry, (c, e, alarm) => { }))
                again.Start(new[] { new AnalystChannelSetting(camera, Worker, settings) { Configuration = configuration, Archive = archive } });
            saver.GetMethod("OnTimer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(instance, new object[] { null });

            var file = Path.Combine(folder, "PlanWithHeatMap_Shop_" + start.ToLocalTime().ToString("ddMMyyyy#HH") + ".jpg");
            Assert.True(File.Exists(file), string.Join(", ", Directory.GetFiles(folder)));
            using (var saved = new Bitmap(file))
            {
                Assert.Equal(new System.Drawing.Size(200, 150), saved.Size);
                // The camera's view is tinted (red where it saw motion), the rest of the plan stays white.
                Color moving = saved.GetPixel(25, 60), still = saved.GetPixel(110, 60), rest = saved.GetPixel(180, 130);
                Assert.True(moving.R > moving.B + 20 && still.B > still.R + 20, $"{moving} {still}");
                Assert.True(rest.R > 240 && rest.G > 240 && rest.B > 240, rest.ToString());
            }
        }
    }
}
