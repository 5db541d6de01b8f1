extern alias tr027;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PluginContracts;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.Common;
using Gardalor.ScheduledReports.ReportResults;
using HeatmapTracking;
using PeopleCounting.Common;
using PeopleCountingPlugin;
using Tests.PeopleCounting;
using Tests.PluginLoading;
using tr027::Tracking.Common;
using tr027::Tracking.Common.Events;
using CommandType = tr027::Gardalor.Analysis.TrackerNS.CommandType;
using Xunit;
using PeopleCountingModule = HeatmapTracking.PeopleCountingModule;

namespace Tests.PeopleCountingServer
{
    public class PeopleCountingServerTests
    {
        private static readonly Guid ModuleId = new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C");

        private readonly Guid _channel = Guid.NewGuid();
        private readonly List<Tuple<RawEvent, bool>> _raised = new List<Tuple<RawEvent, bool>>();
        private DateTime _time = DateTime.UtcNow;

        /// <summary>
        /// The module as the server runs it: both plug-ins loaded from a plug-ins folder by the
        /// server's loader, the registered analyst created and initialised for the channel with its
        /// stored settings, the channel host giving it an archive and the system configuration.
        /// </summary>
        private VideoAnalyst Start(ChannelSettings settings, Gardalor.Common.IArchiveService archive = null)
        {
            var registry = PluginFolder.Load(null, "049_PeopleCountingPlugin", "051_HeatmapTracking");
            var module = (VideoAnalyst)Activator.CreateInstance(registry.FindType(registry.AnalystTypes, ModuleId), true);
            module.RaiseAnalystEvent = (e, alarm) => _raised.Add(Tuple.Create(e, alarm));
            var host = new AnalystHost();
            // the archive and the system configuration (the channel's name) as the server gives them (029's channel host)
            PluginContracts.ChannelHostConfiguration.SetArchive(host, archive);
            var config = new Tests.FaceDetection.FaceDetectionTests.Config();
            config.Common.ChannelsConfig.RootSecObject.channels.Add(new Gardalor.Config.SecChannel { Id = _channel, Name = "Door" });
            PluginContracts.ChannelHostConfiguration.SetConfiguration(host, new App.Client.PluginLoading.ServerSystemConfiguration(config));
            var init = new AnalystInitialisation();
            init.StoredSettings.Settings = settings;
            module.Initialise(_channel, host, init);
            return module;
        }

        /// <summary>
        /// One frame 100 ms after the last, with the marked people (boxes on a 10x10 grid).
        /// </summary>
        private void Frame(VideoAnalyst module, params ProcessorRegion[] people)
        {
            _time = _time.AddMilliseconds(100);
            var picture = new AnalysisContext(40, 40, 120, new byte[120 * 40], _time);
            module.ProcessFrame(picture, new FrameProcessor(10, 10, new byte[10, 10], people.ToList()), null);
        }

        /// <summary>
        /// A person 3 cells wide walks across the counting line (the default vertical line in the
        /// middle), then leaves the picture; the tracker ends the track 5 frames later.
        /// </summary>
        private void Cross(VideoAnalyst module, bool leftToRight)
        {
            for (var step = 0; step < 8; step++)
            {
                var left = leftToRight ? step : 7 - step;
                Frame(module, new ProcessorRegion(left, 3, left + 2, 5, 9, 9));
            }
            for (var i = 0; i < TrackerEngine.MaxMissedFrames; i++)
                Frame(module);
        }

        private CountersUpdatedEvent LastCounters() => _raised.Select(r => r.Item1).OfType<CountersUpdatedEvent>().Last();

        [Fact]
        public void LoadedPluginsRegisterTheCountingEventsAndTheServerModule()
        {
            var registry = PluginFolder.Load(null, "049_PeopleCountingPlugin", "051_HeatmapTracking");

            Assert.Equal("PeopleCounting.Server", registry.Plugins[new Guid("D31A5643-758E-40CB-96CE-8A2DF65CE0AC")].Name);
            Assert.Equal(typeof(HeatmapTracking.PeopleCountingModule).FullName, registry.FindType(registry.AnalystTypes, ModuleId).FullName);
            Assert.Contains("PeopleCountedNotifyEvent", registry.EventTypes.Select(t => t.Name));
            Assert.Contains("PeopleCountingClusterSizeEvent", registry.EventTypes.Select(t => t.Name));
            Assert.Contains("CountersUpdatedEvent", registry.EventTypes.Select(t => t.Name));
        }

        [Fact]
        public void TrackedPeopleCrossingTheLineCountInThenOut()
        {
            var module = Start(ChannelSettings.GetDefaultSettings());
            Assert.False(((PeopleCountingModule)(object)module).UsesFlowCounter());

            Cross(module, true);
            Assert.Equal(1, LastCounters().InCount);
            Assert.Equal(0, LastCounters().OutCount);
            Cross(module, false);
            Assert.Equal(1, LastCounters().InCount);
            Assert.Equal(1, LastCounters().OutCount);
            Assert.Contains(_raised, r => r.Item1 is TrackResolveEvent);
        }

        [Fact]
        public void OpticalFlowCountsAPersonWalkingAcrossTheLineInThenOut()
        {
            var settings = ChannelSettings.GetDefaultSettings();
            settings.Alerts[0].PCMethod = PeopleCountingMethod.Mass;
            var module = Start(settings);
            Assert.True(((PeopleCountingModule)(object)module).UsesFlowCounter());

            // A textured 40-pixel person walks 3 pixels a frame across a 160x120 picture, at 15 fps.
            foreach (var leftToRight in new[] { true, false })
            {
                for (var f = 0; f < 80; f++)
                {
                    var data = Enumerable.Repeat((byte)60, 160 * 3 * 120).ToArray();
                    var x0 = leftToRight ? -40 + 3 * f : 160 - 3 * f;
                    for (var y = 40; y < 80; y++)
                        for (var x = Math.Max(x0, 0); x < Math.Min(x0 + 40, 160); x++)
                            data[y * 480 + 3 * x] = data[y * 480 + 3 * x + 1] = data[y * 480 + 3 * x + 2] = (byte)(150 + ((x - x0) * 7 + y * 13) % 100);
                    _time = _time.AddMilliseconds(66);
                    module.ProcessFrame(new AnalysisContext(160, 120, 480, data, _time), new FrameProcessor(10, 10, new byte[10, 10], new List<ProcessorRegion>()), null);
                }
                Assert.Equal(1, LastCounters().InCount);
                Assert.Equal(leftToRight ? 0 : 1, LastCounters().OutCount);
            }
        }

        [Fact]
        public void ZoneCountRisesWithEntriesAlertsOnceOverItsLimitAndPassesWhenSetBack()
        {
            var module = Start(ChannelSettings.GetDefaultSettings());
            var zone = new PeopleCountingZone { ZoneId = Guid.NewGuid(), ZoneName = "Hall", MaxCount = 1, AttachedChannels = new List<Guid> { _channel } };
            // The zones are the server-wide settings' (the host gives none): set in the module's zone registry.
            var registry = typeof(PeopleCountingModule).Assembly.GetType("HeatmapTracking.ZoneRegistry");
            registry.GetMethod("UpdateZones").Invoke(registry.GetMethod("Instance").Invoke(null, null), new object[] { new List<PeopleCountingZone> { zone } });

            Cross(module, true);
            Cross(module, true);
            Cross(module, true);
            Assert.Equal(3, _raised.Select(r => r.Item1).OfType<ZoneCountUpdatedEvent>().Last().ZoneData.Single().Item2);
            var alert = _raised.Single(r => r.Item1 is PeopleCountingZoneAlertEvent);
            Assert.True(alert.Item2);
            Assert.Equal("Hall", ((PeopleCountingZoneAlertEvent)alert.Item1).ZoneName);

            ((PeopleCountingModule)(object)module).HandleCommand(new SetZoneCountCommand(zone.ZoneId, 0));
            _time = _time.AddSeconds(1);
            Frame(module);
            Assert.Equal(0, _raised.Select(r => r.Item1).OfType<ZoneCountUpdatedEvent>().Last().ZoneData.Single().Item2);
            Assert.Single(_raised, r => r.Item1 is PeopleCountingZoneAlertPassedEvent);
        }

        [Fact]
        public void CountsAreRestoredFromTheArchiveAndTheCountingPeriodStartsAtItsBoundary()
        {
            var midnight = DateTime.Today.ToUniversalTime();
            var archive = new CountingArchive(_channel, "Door", Tuple.Create(midnight.AddHours(-1), 10L, 4L), Tuple.Create(DateTime.UtcNow.AddSeconds(-30), 13L, 5L));
            var settings = ChannelSettings.GetDefaultSettings();
            settings.UseChannelResetCounterSettings = true;
            var module = Start(settings, archive);
            Thread.Sleep(10100);

            Frame(module);
            Assert.Equal(13, LastCounters().InCount);
            Frame(module);
            Assert.Equal(3, LastCounters().InCount);
            Assert.Equal(1, LastCounters().OutCount);
            Cross(module, true);
            Assert.Equal(4, LastCounters().InCount);
            var totals = _raised.Select(r => r.Item1).OfType<PeopleCountingEvent>().Last();
            Assert.Equal(14, totals.InCount);
            Assert.Equal(5, totals.OutCount);
        }

        [Fact]
        public void HostCommandsSyncANodesCountsAndAnswerTheSettings()
        {
            var settings = ChannelSettings.GetDefaultSettings();
            var module = (PeopleCountingModule)(object)Start(settings);

            module.HandleCommand(new ProcessEventFromVideoAnalyticsServerCommand(new PeopleCountedNotifyEvent(2, 1, System.Windows.Size.Empty, _time.AddSeconds(2), DateTime.UtcNow)));
            Assert.Equal(2, LastCounters().InCount);
            Assert.Equal(1, LastCounters().OutCount);
            Assert.Same(settings, module.HandleCommand(new Command(CommandType.GetChannelSettings)));
            Assert.IsType<GeneralSettings>(module.HandleCommand(new Command(CommandType.GetGeneralSettings)));
            Assert.Null(module.HandleCommand("unknown"));
        }

        [Fact]
        public void CountedPeopleAreExportedAsCsvTransactionsWhileTheMarkerFileExists()
        {
            var folder = Path.Combine(Path.GetTempPath(), "pc-export-" + Guid.NewGuid().ToString("N"));
            var settings = ChannelSettings.GetDefaultSettings();
            settings.Alerts[0].PathToSavedPCData = folder;
            File.WriteAllText(PeopleCountingExporter.ExportEnabledFilePath, "");
            try
            {
                var module = Start(settings);
                Cross(module, true);
                _time = _time.AddSeconds(11);
                Frame(module);

                var lines = File.ReadAllLines(Directory.GetFiles(folder, "PeopleCounting*.csv").Single());
                Assert.Equal("Channel; TimeStamp; In; Out;", lines[0]);
                Assert.Matches(@"^Door;\d\d/\d\d/\d{4} \d\d:\d\d:\d\d;1;0;$", lines.Single(l => l.StartsWith("Door")));
            }
            finally
            {
                File.Delete(PeopleCountingExporter.ExportEnabledFilePath);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CountsOfEachPeriodAreSavedAsCsvRowsOfTheDayFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), "pc-counts-" + Guid.NewGuid().ToString("N"));
            var settings = ChannelSettings.GetDefaultSettings();
            settings.Alerts[0].IsSavePCData = true;
            settings.Alerts[0].PathToSavedPCData = folder;
            settings.Alerts[0].SavePCDataDuration = PeopleCountingReportPeriodDuration.Minute;
            settings.Alerts[0].SavePCDataUnloadFrequency = PeopleCountingReportPeriodDuration.Day;
            var now = DateTime.UtcNow;
            var minute = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, DateTimeKind.Utc);
            var archive = new CountingArchive(_channel, "Door", Tuple.Create(minute.AddMinutes(-3).AddSeconds(10), 10L, 4L), Tuple.Create(minute.AddMinutes(-2).AddSeconds(10), 15L, 7L));
            var module = Start(settings, archive);

            // The saver works by the wall clock: its last saved period is moved 3 minutes back and
            // the period ending a minute ago is due.
            var saver = module.GetType().GetField("_peopleCountingSaver", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(module);
            void Set(string field, object value) => saver.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(saver, value);
            Set("lastReportTime", minute.AddMinutes(-3));
            Set("fileStartTime", minute.AddMinutes(-3));
            Set("intervalPending", true);
            Set("intervalEnd", minute.AddMinutes(-1));
            Frame(module);

            var lines = File.ReadAllLines(Directory.GetFiles(folder, "Counters_Door_*.csv").Single());
            Assert.Equal(4, lines[0].Split(';').Length - 1);
            Assert.Equal(minute.AddMinutes(-3).ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture) + ";5;3;2;", lines[1]);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ScheduledReportOfTheModuleTotalsTheArchivedCounts()
        {
            var end = new DateTime(2026, 3, 5, 12, 0, 0, DateTimeKind.Utc);
            var archive = new CountingArchive(_channel, "Door", Tuple.Create(end.AddHours(-5), 10L, 4L), Tuple.Create(end.AddHours(-2), 15L, 7L));
            var report = (IScheduledReportGenerator)Start(ChannelSettings.GetDefaultSettings(), archive);
            var settings = new PeopleCountingScheduledReportSettings
            {
                Period = new ReportPeriod(end, TimeSpan.FromHours(4)),
                ChannelIds = new List<Guid> { _channel },
                Intervals = new List<Gardalor.Action_.TimeInterval>(),
                ScheduledReportType = ScheduledReportType.Table
            };

            var table = (HtmlTableReportResult)report.GenerateReportAsync(settings, CancellationToken.None).Result;

            Assert.Contains("In total: <b>5</b>", table.HtmlFormattedStrings.Single());
            Assert.Equal(new[] { ScheduledReportType.Table, ScheduledReportType.Csv, ScheduledReportType.Chart }, report.Capability.AvailableReportTypes);
        }

        [Fact]
        public void FrameRateUnderSevenIsReportedCriticalOncePerSecondOfFrameTime()
        {
            var module = Start(ChannelSettings.GetDefaultSettings());
            List<PeopleCountingCriticalFpsEvent> Frames(int count, int intervalMs)
            {
                _raised.Clear();
                for (var i = 0; i < count; i++)
                {
                    _time = _time.AddMilliseconds(intervalMs - 100);
                    Frame(module);
                }
                return _raised.Select(r => r.Item1).OfType<PeopleCountingCriticalFpsEvent>().ToList();
            }

            // The rate is measured after the first 5 s (of the server's clock): 0 until then.
            Assert.All(Frames(12, 200), e => Assert.True(e.IsFpsCritical && e.Fps == 0));
            Thread.Sleep(5100);
            var slow = Frames(40, 200);
            Assert.InRange(slow.Count, 6, 7);
            Assert.True(slow.Last().IsFpsCritical);
            Assert.InRange(slow.Last().Fps, 4.5, 5.5);
            var fast = Frames(60, 100);
            Assert.False(fast.Last().IsFpsCritical);
            Assert.InRange(fast.Last().Fps, 9, 10.5);
        }

        [Fact]
        public void LegacyStoredSettingsLoadWithTheirCountsSaving()
        {
            var stored = ChannelSettings.GetDefaultSettings();
            stored.Alerts[0].IsSavePCData = true;
            stored.Alerts[0].PathToSavedPCData = @"D:\Counts";
            stored.Alerts[0].SavePCDataUnloadFrequency = PeopleCountingReportPeriodDuration.Day;
            stored.Alerts[0].AlertType = AlertType.MovingInZone;
            var bytes = new MemoryStream();
#pragma warning disable SYSLIB0011
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(bytes, stored);
#pragma warning restore SYSLIB0011

            var loaded = (ChannelSettings)new BinderAwareDeserializer().Deserialize(bytes.ToArray());

            Assert.True(loaded.Alerts[0].IsSavePCData);
            Assert.Equal(@"D:\Counts", loaded.Alerts[0].PathToSavedPCData);
            Assert.Equal(PeopleCountingReportPeriodDuration.Day, loaded.Alerts[0].SavePCDataUnloadFrequency);
            Assert.Equal(AlertType.MovingInZone, loaded.Alerts[0].AlertType);
            Assert.False(ChannelSettings.NeedFlowPeopleCounter(loaded));
        }
    }

    /// <summary>
    /// The configuration reader's channel names.
    /// </summary>
    internal class ChannelNames : IPluginsConfigReader
    {
        private readonly Guid _id;
        private readonly string _name;

        public ChannelNames(Guid id, string name)
        {
            _id = id;
            _name = name;
        }

        private class Named : Gardalor.Common.INamedEntity
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
        }

        public Gardalor.Common.INamedEntity FindChannel(Guid channelId) => channelId == _id ? new Named { Id = _id, Name = _name } : null;
    }
}
