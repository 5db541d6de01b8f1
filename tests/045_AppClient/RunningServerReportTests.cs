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
            foreach (var folder in folders)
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
                var counts = new PeopleCountingScheduledReportSettings(TimeSpan.FromMinutes(15))
                {
                    ChannelIds = new List<Guid> { door.Id }, Intervals = new List<Gardalor.Action_.TimeInterval>(), ScheduledReportType = ScheduledReportType.Csv
                };
                var plugins = new[] { "ActivityMonitoring.Common.dll", "048_MacroscopActivityMonitoring.dll", "049_PeopleCountingPlugin.dll", "051_HeatmapTracking.dll",
                    "027_Tracking.dll", "043_CydaTra.dll", "065_NeuralInference.dll", "066_AnalysisBricks.dll", "PeopleCountingBricks.dll",
                    "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" };
                Action<string> prepare = app =>
                {
                    RunningServer.WithPlugins(plugins, channel, door)(app);
                    var dataDirectory = AppServices.ServerPaths.DataDirectory;
                    try
                    {
                        AppServices.ServerPaths.DataDirectory = app;
                        var config = new Gardalor.ConfigProviding.SingleServerConfigReader(Path.Combine(app, "Config", "SingleServerConfig.xml")).TryGetSingleServerConfig();
                        config.Config.ScheduledReports.Add(Task("Shop", analyst, due, activity, folders[0]));
                        config.Config.ScheduledReports.Add(Task("Entrance", counter, due, counts, folders[1]));
                        config.Config.CheckChannelBindingsInConfig();   // the channels are this server's (a report keeps the server's channels)
                        new App.Client.ServerConfigReader().WriteConfig(config);
                        // an archive drive: the server's event databases (the analysts' report and count events) are kept there
                        var serverSettings = ServerSettings.GetDefaultServerSettings(2);
                        serverSettings.IsPortOpeningEnable = false;
                        serverSettings.archiveDrivesList.Add(new ArchiveDriveSettings { DriveName = app + "/", Path = "Archive", MaxArchiveSize = 2000, MinFreeSpace = 100 });
                        new App.Client.ServerConfigReader().Save(serverSettings);
                    }
                    finally
                    {
                        AppServices.ServerPaths.DataDirectory = dataDirectory;
                    }
                };
                using (var server = new RunningServer(instance: 90, prepareApp: prepare))
                {
                    Assert.True(server.WaitForLog("Analyst " + analyst.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", 60), server.Log);
                    for (var i = 0; i < 1800 && folders.Any(f => Directory.GetFiles(f).Length == 0); i++)
                        Thread.Sleep(100);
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
                }
            }
            foreach (var folder in folders)
                Directory.Delete(folder, true);
        }
    }
}
