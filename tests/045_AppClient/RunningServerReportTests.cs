using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ActivityMonitoring.Common;
using ActivityMonitoring.Common.Report;
using Gardalor.Config;
using Gardalor.ScheduledReports;
using IpCamera;
using OfficeOpenXml;
using PeopleCounting.Common;
using Tests.NetworkServer;
using Tests.PeopleCounting;
using Xunit;

namespace Tests.ServerArchive
{
    [Collection("Licensing")]
    public class RunningServerReportTests
    {
        /// <summary>A task of the config's scheduled reports for the analyst: over the hour before its run, into the folder.</summary>
        private static ScheduledReportTask Task(string name, Guid analyst, DateTime firstRunUtc, object settings, string folder) => new ScheduledReportTask
        {
            Id = Guid.NewGuid(), TaskName = name, AnalyticId = analyst, FirstRunUtc = firstRunUtc, PeriodMinutes = 60,
            ReportSettings = Gardalor.Util.SerializationHelper.Serialize(settings), Deliveries = new List<ScheduledReportDelivery> { new ScheduledReportDelivery { FilePath = folder } }
        };

        [Fact]
        public void ScheduledActivityAndPeopleCountingReportsOfTheServersAnalystsReadTheirEventsFromTheArchive()
        {
            var analyst = new Guid("C1E048A3-362B-4902-B588-51EA50A4B497");
            var counter = new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C");
            // someone moves to and fro in the left half of the picture (the till's zone)
            var video = Scene.Video(40, ("16x40", "5+abs(mod(t*30,70)-35)", "40"));
            var map = new byte[10, 20];
            for (var y = 0; y < 10; y++)
                for (var x = 0; x < 10; x++)
                    map[y, x] = 1;
            var till = new MonitoringZone(map, "Till", TimeSpan.FromSeconds(3));
            var settings = ActivityMonitoringSettings.DefaultSettings();
            settings.MonitoringZones = new List<MonitoringZone> { till };
            // a person walks left to right across the door's line in 4 s, stays out 1 s, walks back, stays out 1 s
            var walk = Scene.Video(100, ("24x50", "if(lt(t,4),-24+t*46,if(lt(t,5),200,if(lt(t,9),170-(t-5)*46,200)))", "35"));
            var folders = new[] { "activity", "counts" }.Select(n => Path.Combine(Path.GetTempPath(), "reports-" + n + "-" + Guid.NewGuid().ToString("N"))).ToArray();
            // the module's counts files and export go into their own folder; the archive drive is outside the server's
            // folder: a second server is started on the same archive
            var pcFolder = Path.Combine(Path.GetTempPath(), "pc-door-" + Guid.NewGuid().ToString("N"));
            var drive = Path.Combine(Path.GetTempPath(), "reports-archive-" + Guid.NewGuid().ToString("N"));
            foreach (var folder in folders.Concat(new[] { pcFolder, drive }))
                Directory.CreateDirectory(folder);
            using (var camera = new StandInCamera(video, null, "admin", "secret") { FramesPerSecond = 10 })
            using (var doorCamera = new StandInCamera(walk, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                var channel = Scene.Channel(camera, analyst, settings);
                var door = Scene.Channel(doorCamera, counter, Gardalor.Analysis.TrackerNS.ChannelSettings.GetDefaultSettings());
                door.Name = "Door";
                // The tasks fall due after the activity analyst's third report event (one a minute, the first on the first
                // frame, when the till is not yet active): two active reports make the till's active period.
                var due = DateTime.UtcNow.AddSeconds(140);
                var activity = new ActivityMonitoringScheduledReportSettings
                {
                    ChannelIds = new List<Guid> { channel.Id }, ZoneIds = new List<Guid> { till.Id },
                    Intervals = new List<Gardalor.Action_.TimeInterval>(), ScheduledReportType = ScheduledReportType.Xlsx
                };
                // Hour periods: the report drops a day's end shorter than a period, so an hour across midnight keeps both its parts.
                var counts = new PeopleCountingScheduledReportSettings(TimeSpan.FromHours(1))
                {
                    ChannelIds = new List<Guid> { door.Id }, Intervals = new List<Gardalor.Action_.TimeInterval>(), ScheduledReportType = ScheduledReportType.Csv
                };
                var plugins = new[] { "ActivityMonitoring.Common.dll", "048_MacroscopActivityMonitoring.dll", "049_PeopleCountingPlugin.dll", "051_HeatmapTracking.dll",
                    "027_Tracking.dll", "043_CydaTra.dll", "065_NeuralInference.dll", "066_AnalysisBricks.dll", "PeopleCountingBricks.dll",
                    "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" };
                // the door's counts saved as CSV rows of each minute into its own folder (051's saver)
                var doorSettings = Gardalor.Analysis.TrackerNS.ChannelSettings.GetDefaultSettings();
                doorSettings.Alerts[0].IsSavePCData = true;
                doorSettings.Alerts[0].PathToSavedPCData = pcFolder;
                doorSettings.Alerts[0].SavePCDataDuration = Gardalor.Analysis.TrackerNS.PeopleCountingReportPeriodDuration.Minute;
                doorSettings.Alerts[0].SavePCDataUnloadFrequency = Gardalor.Analysis.TrackerNS.PeopleCountingReportPeriodDuration.Day;
                door.AnalystsSettings[counter] = Gardalor.Util.SerializationHelper.Serialize(doorSettings);
                Func<SecChannel[], ScheduledReportTask[], Action<string>> prepare = (channels, tasks) => app =>
                {
                    RunningServer.WithPlugins(plugins, channels)(app);
                    var dataDirectory = AppServices.ServerPaths.DataDirectory;
                    try
                    {
                        AppServices.ServerPaths.DataDirectory = app;
                        var config = new Gardalor.ConfigProviding.SingleServerConfigReader(Path.Combine(app, "Config", "SingleServerConfig.xml")).TryGetSingleServerConfig();
                        config.Config.ScheduledReports.AddRange(tasks);
                        config.Config.CheckChannelBindingsInConfig();   // the channels are this server's (a report keeps the server's channels)
                        new App.Client.ServerConfigReader().WriteConfig(config);
                        // an archive drive: the server's event databases (the analysts' report and count events) are kept there
                        var serverSettings = ServerSettings.GetDefaultServerSettings(2);
                        serverSettings.IsPortOpeningEnable = false;
                        serverSettings.archiveDrivesList.Add(new ArchiveDriveSettings { DriveName = drive + "/", Path = "Archive", MaxArchiveSize = 2000, MinFreeSpace = 100 });
                        new App.Client.ServerConfigReader().Save(serverSettings);
                    }
                    finally
                    {
                        AppServices.ServerPaths.DataDirectory = dataDirectory;
                    }
                };
                int lastIn;
                using (var server = new RunningServer(instance: 90, prepareApp: prepare(new[] { channel, door }, new[] { Task("Shop", analyst, due, activity, folders[0]), Task("Entrance", counter, due, counts, folders[1]) })))
                {
                    Assert.True(server.WaitForLog("Analyst " + analyst.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", 60), server.Log);
                    for (var i = 0; i < 2400 && (folders.Any(f => Directory.GetFiles(f).Length == 0) || !Directory.GetFiles(pcFolder, "Counters_Door_*.csv").Any()); i++)
                        Thread.Sleep(100);
                    Thread.Sleep(2000);   // the last file found may still be being written
                    // the activity report over the server's archive: the till's report events (saved "event only": the
                    // event's own table) give its active period
                    var file = Directory.GetFiles(folders[0]).SingleOrDefault();
                    Assert.True(file != null && file.EndsWith(".xlsx"), server.Log);
                    using (var book = new ExcelPackage(new FileInfo(file)))
                        Assert.Equal(new object[] { "Zone", "Till" }, new[] { 2, 3 }.Select(row => book.Workbook.Worksheets["Activity"].Cells[row, 2].Value));
                    // the people-counting report: the door's counts (the module's count events in the archive) in and out
                    file = Directory.GetFiles(folders[1]).SingleOrDefault();
                    Assert.True(file != null && file.EndsWith(".csv"), server.Log);
                    var lines = File.ReadAllLines(file);
                    Assert.Equal("From;To;In;Out", lines[1]);
                    Assert.True(lines.Skip(2).Sum(l => int.Parse(l.Split(';')[2])) > 0 && lines.Skip(2).Sum(l => int.Parse(l.Split(';')[3])) > 0, string.Join("\n", lines));
                    // the module's own counts file: a row of the minute's counts (time; in; out; balance)
                    lines = File.ReadAllLines(Directory.GetFiles(pcFolder, "Counters_Door_*.csv").Single());
                    Assert.True(lines.Skip(1).Sum(l => int.Parse(l.Split(';')[1])) > 0 && lines.Skip(1).Sum(l => int.Parse(l.Split(';')[2])) > 0, string.Join("\n", lines));
                    lastIn = DoorCounts(server, door).Last()[0];
                }
                // The server again on the same archive: the door's counting period starts when the first one stopped (a day
                // long), and the transaction export is on (its marker file in the server's folder).
                doorSettings.Alerts[0].IsSavePCData = false;
                doorSettings.UseChannelResetCounterSettings = true;
                doorSettings.ZeroCountingTimeLocal = DateTime.Now;
                door.AnalystsSettings[counter] = Gardalor.Util.SerializationHelper.Serialize(doorSettings);
                Action<string> again = app =>
                {
                    prepare(new[] { door }, new ScheduledReportTask[0])(app);
                    // the server's archive configuration (its archive id) as the first server kept it (its backup on the drive)
                    foreach (var kept in Directory.GetFiles(Path.Combine(drive, "Archive", "ConfigsBackups"), "Archive*", SearchOption.AllDirectories).Where(f => f.Contains("ServerConfigs")))
                        File.Copy(kept, Path.Combine(app, "Config", Path.GetFileName(kept)), true);
                    File.WriteAllText(Path.Combine(app, HeatmapTracking.PeopleCountingExporter.name), "");
                };
                using (var server = new RunningServer(instance: 90, prepareApp: again))
                {
                    // 10 s after its start the module adds the archive's last totals (restored), then takes the period's
                    // baseline from them: the counts go up to the first server's and back to those of this one
                    bool Restored(List<int[]> c) => c.SkipWhile(n => n[0] < lastIn).Skip(1).Any(n => n[0] < lastIn);
                    // the export: a row per person counted, in or out
                    bool Both(string[] r) => r.Any(l => l.StartsWith("Door;") && l.EndsWith(";1;0;")) && r.Any(l => l.StartsWith("Door;") && l.EndsWith(";0;1;"));
                    for (var i = 0; i < 600 && !(Restored(DoorCounts(server, door)) && Both(Exported(pcFolder))); i++)
                        Thread.Sleep(100);
                    var seen = DoorCounts(server, door);
                    Assert.True(Restored(seen), lastIn + ": " + string.Join(" ", seen.Select(c => c[0] + "/" + c[1])) + server.Log);
                    Assert.True(Both(Exported(pcFolder)), string.Join("\n", Exported(pcFolder)));
                }
            }
            foreach (var folder in folders.Concat(new[] { pcFolder }))
                Directory.Delete(folder, true);
            try { Directory.Delete(drive, true); } catch (IOException) { }
        }

        /// <summary>The in and out counts of the channel's counters updates, as the server's event flow logged them.</summary>
        private static List<int[]> DoorCounts(RunningServer server, SecChannel door) =>
            Scene.Events(server, door).Where(e => e.StartsWith("CountersUpdatedEvent: "))
                .Select(e => e.Substring(22).Split(';').Select(p => int.Parse(p.Split('=')[1])).ToArray()).ToList();

        /// <summary>The lines of the transaction export files in the folder.</summary>
        private static string[] Exported(string folder) => Directory.GetFiles(folder, "PeopleCounting*.csv").SelectMany(File.ReadAllLines).ToArray();
    }
}
