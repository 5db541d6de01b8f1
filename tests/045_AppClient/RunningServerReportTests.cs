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
using Tests.NetworkServer;
using Tests.PeopleCounting;
using Xunit;

namespace Tests.ServerArchive
{
    [Collection("Licensing")]
    public class RunningServerReportTests
    {
        [Fact]
        public void ScheduledActivityReportOfTheServersAnalystIsWrittenToTheFolder()
        {
            var analyst = new Guid("C1E048A3-362B-4902-B588-51EA50A4B497");
            // someone moves to and fro in the left half of the picture (the till's zone)
            var video = Scene.Video(40, ("16x40", "5+abs(mod(t*30,70)-35)", "40"));
            var map = new byte[10, 20];
            for (var y = 0; y < 10; y++)
                for (var x = 0; x < 10; x++)
                    map[y, x] = 1;
            var till = new MonitoringZone(map, "Till", TimeSpan.FromSeconds(3));
            var settings = ActivityMonitoringSettings.DefaultSettings();
            settings.MonitoringZones = new List<MonitoringZone> { till };
            var folder = Path.Combine(Path.GetTempPath(), "reports-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (var camera = new StandInCamera(video, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                var channel = Scene.Channel(camera, analyst, settings);
                var report = new ActivityMonitoringScheduledReportSettings
                {
                    ChannelIds = new List<Guid> { channel.Id }, ZoneIds = new List<Guid> { till.Id },
                    Intervals = new List<Gardalor.Action_.TimeInterval>(), ScheduledReportType = ScheduledReportType.Xlsx
                };
                // The task falls due once the server has started the channel's analyst.
                var task = new ScheduledReportTask
                {
                    Id = Guid.NewGuid(), TaskName = "Shop", AnalyticId = analyst, FirstRunUtc = DateTime.UtcNow.AddSeconds(45), PeriodMinutes = 60,
                    ReportSettings = Gardalor.Util.SerializationHelper.Serialize(report), Deliveries = new List<ScheduledReportDelivery> { new ScheduledReportDelivery { FilePath = folder } }
                };
                var plugins = new[] { "ActivityMonitoring.Common.dll", "048_MacroscopActivityMonitoring.dll", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" };
                Action<string> prepare = app =>
                {
                    RunningServer.WithPlugins(plugins, channel)(app);
                    var dataDirectory = AppServices.ServerPaths.DataDirectory;
                    try
                    {
                        AppServices.ServerPaths.DataDirectory = app;
                        var config = new Gardalor.ConfigProviding.SingleServerConfigReader(Path.Combine(app, "Config", "SingleServerConfig.xml")).TryGetSingleServerConfig();
                        config.Config.ScheduledReports.Add(task);
                        new App.Client.ServerConfigReader().WriteConfig(config);
                    }
                    finally
                    {
                        AppServices.ServerPaths.DataDirectory = dataDirectory;
                    }
                };
                using (var server = new RunningServer(instance: 85, prepareApp: prepare))
                {
                    Assert.True(server.WaitForLog("Analyst " + analyst.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", 60), server.Log);
                    for (var i = 0; i < 900 && Directory.GetFiles(folder).Length == 0; i++)
                        Thread.Sleep(100);
                    // the analyst's report over the server's archive (before, its archive query threw: the host gave no archive);
                    // its report events are not in the archive's event databases (their save mode is none 014 writes), so it has no rows
                    var file = Directory.GetFiles(folder).SingleOrDefault();
                    Assert.True(file != null && file.EndsWith(".xlsx"), server.Log);
                    using (var book = new ExcelPackage(new FileInfo(file)))
                        Assert.Equal("Zone", book.Workbook.Worksheets["Activity"].Cells[2, 2].Value);
                }
            }
            Directory.Delete(folder, true);
        }
    }
}
