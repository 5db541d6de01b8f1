extern alias rp055;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ActivityMonitoring.Common;
using ActivityMonitoring.Common.Report;
using App.Client.PluginLoading;
using PluginContracts;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ScheduledReports;
using HeatmapTracking;
using MacroscopActivityMonitoring;
using ReportAnalysts;
using MimeKit;
using OfficeOpenXml;
using PeopleCounting.Common;
using Tests.HeatMaps;
using Tests.PeopleCounting;
using Tests.PeopleCountingServer;
using Tests.PluginLoading;
using Xunit;
using AnalyticsSession = rp055::ServerCore.AnalyticsSession;
using AnalyticsSessionProvider = rp055::ServerCore.AnalyticsSessionProvider;
using ScheduledReportRunner = rp055::RequestProcessors.ScheduledReportRunner;

namespace Tests.ScheduledReports
{
    /// <summary>
    /// 055's report engine as the server runs it (ScheduledReportRunner over the config's ScheduledReports and
    /// the running analysts): the report is built by the plug-in's generator over the task's period and sent.
    /// </summary>
    public class ScheduledReportTests
    {
        private readonly Guid _server = Guid.NewGuid();
        private readonly Config _config = new Config();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "reports-" + Guid.NewGuid().ToString("N"));

        // A channel of this server running the analyst, and a report task of the analyst due in a second, over the last hour.
        private SecChannel Schedule(Guid analyst, string name, IScheduledReportSettings settings, params ScheduledReportDelivery[] deliveries)
        {
            Directory.CreateDirectory(_folder);
            var channel = new SecChannel { Id = Guid.NewGuid(), Name = name, UseAnalysts = true, AttachedAnalysts = new List<Guid> { analyst } };
            _config.Common.ChannelsConfig.RootSecObject.channels.Add(channel);
            _config.Common.BindChannelToServer(channel.Id, _server);
            settings.ChannelIds = new List<Guid> { channel.Id };
            _config.Common.ScheduledReports.Add(new ScheduledReportTask
            {
                Id = Guid.NewGuid(), TaskName = name, AnalyticId = analyst, FirstRunUtc = DateTime.UtcNow.AddSeconds(1), PeriodMinutes = 60,
                ReportSettings = Gardalor.Util.SerializationHelper.Serialize(settings), Deliveries = deliveries.ToList()
            });
            rp055::ServerCore.AnalyticsQueryCatalog.GetReportAnalyticTypes().RegisterReportAnalytic(analyst, name + " report");
            return channel;
        }

        private ScheduledReportRunner Run(Guid channel, object analyst)
        {
            // due a second after the runner starts (a first run already past when it starts waits a whole period)
            foreach (var task in _config.Common.ScheduledReports)
                task.FirstRunUtc = DateTime.UtcNow.AddSeconds(1);
            var runner = new ScheduledReportRunner(_config, new rp055::ServerCore.EngineContext(), _server);
            runner.ReloadSchedule(new AnalyticsSessionProvider(() => new[] { new AnalyticsSession(channel, new[] { analyst }) }));
            return runner;
        }

        private string[] WaitForFiles(int count)
        {
            for (var i = 0; i < 300 && Directory.GetFiles(_folder).Length < count; i++)
                Thread.Sleep(100);
            // and written out: the same size a while later
            long size = -1, last;
            var deadline = DateTime.UtcNow.AddSeconds(30);
            do
            {
                last = size;
                Thread.Sleep(300);
                size = Directory.GetFiles(_folder).Sum(f => new FileInfo(f).Length);
            } while ((size != last || size == 0) && DateTime.UtcNow < deadline);
            return Directory.GetFiles(_folder);
        }

        [Fact]
        public void ActivityReportIsSentAsXlsxToTheFolderAndByMail()
        {
            var registry = PluginFolder.Load(null, "048_MacroscopActivityMonitoring");
            var type = registry.AnalystTypes.Single();
            var zones = ActivityMonitoringSettings.DefaultSettings();
            var till = new MonitoringZone(new byte[10, 20], "Till", TimeSpan.FromSeconds(2));
            zones.MonitoringZones = new List<MonitoringZone> { till };
            var smtp = new SmtpSink();
            var channel = Schedule(type.GUID, "Shop", new ActivityMonitoringScheduledReportSettings
            {
                ZoneIds = new List<Guid> { till.Id }, Intervals = new List<Gardalor.Action_.TimeInterval>(), ScheduledReportType = ScheduledReportType.Xlsx
            }, new ScheduledReportDelivery { FilePath = _folder },
               new ScheduledReportDelivery { ToMail = true, SmtpServer = "127.0.0.1", SmtpPort = smtp.Port, From = "server@site.test", To = "guard@site.test", Subject = "Activity" });
            channel.AnalystsSettings[type.GUID] = Gardalor.Util.SerializationHelper.Serialize(zones);
            // The archive holds the till's report events (one a minute): active 10 to 8 minutes ago, inactive 7 minutes ago.
            var now = DateTime.UtcNow;
            var stored = new[] { 10, 9, 8, 7 }.Select(m => CoreEvent.CreateChannelEvent(channel.Id,
                new ActivityMonitoringReportEvent(till.Id, m > 7 ? Activity.Active : Activity.Inactive) { EventTime = now.AddMinutes(-m) }, null)).ToList();
            var archive = Fake<IArchiveService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["FindSpecialEvents"] = a =>
                {
                    var query = (FindSpecialEventsRequest)a[0];
                    return new FindSpecialEventsResult(null, stored.Where(e => query.SelectedChannels.Items.Contains(e.ChannelId) && e.RawEvent.GetType().GUID == query.SelectedEventTypeId
                        && e.RawEvent.EventTime >= query.StartTime && e.RawEvent.EventTime <= query.FinishTime).ToArray());
                },
                ["GetChannelInfos"] = a => new List<RawChannelInfo> { new RawChannelInfo(channel.Id, channel.Name, "") },
            });
            var host = new AnalystHost();
            host.SetConfiguration(new ServerSystemConfiguration(_config));
            host.SetArchive(archive);
            var analyst = (ReportGeneratorBase)Activator.CreateInstance(type);
            var init = new AnalystInitialisation();
            init.StoredSettings.Settings = zones;
            analyst.Initialise(channel.Id, host, init);

            using (smtp)
            using (Run(channel.Id, analyst))
            {
                var file = WaitForFiles(1).Single();
                Assert.StartsWith("Shop report_", Path.GetFileName(file));
                Assert.EndsWith(".xlsx", file);
                using (var book = new ExcelPackage(new FileInfo(file)))
                    Assert.Equal("Till", book.Workbook.Worksheets["Activity"].Cells[3, 2].Value);

                var mail = smtp.WaitForMail();
                Assert.Equal("Activity", mail.Subject);
                Assert.Equal("guard@site.test", mail.To.Mailboxes.Single().Address);
                var attachment = (MimePart)mail.Attachments.Single();
                Assert.EndsWith(" (1).xlsx", attachment.FileName);
                using (var content = new MemoryStream())
                {
                    attachment.Content.DecodeTo(content);
                    content.Position = 0;
                    using (var book = new ExcelPackage(content))
                        Assert.Equal("Till", book.Workbook.Worksheets["Activity"].Cells[3, 2].Value);
                }
            }
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void PeopleCountingReportOfTheModuleIsSavedAsCsvAndNothingComesForAnAnalystNotRunning()
        {
            var registry = PluginFolder.Load(null, "049_PeopleCountingPlugin", "051_HeatmapTracking");
            var moduleId = new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C");
            var channel = Schedule(moduleId, "Door", new PeopleCountingScheduledReportSettings(TimeSpan.FromHours(1))
            {
                Intervals = new List<Gardalor.Action_.TimeInterval>(), ScheduledReportType = ScheduledReportType.Csv
            }, new ScheduledReportDelivery { FilePath = _folder });
            // A task of an analytic that runs on no channel of the server sends nothing.
            Schedule(Guid.NewGuid(), "Gate", new PeopleCountingScheduledReportSettings(), new ScheduledReportDelivery { FilePath = _folder });
            var archive = new CountingArchive(channel.Id, "Door", Tuple.Create(DateTime.UtcNow.AddMinutes(-70), 10L, 4L), Tuple.Create(DateTime.UtcNow.AddMinutes(-5), 15L, 7L));
            var module = (VideoAnalyst)Activator.CreateInstance(registry.FindType(registry.AnalystTypes, moduleId), true);
            var host = new AnalystHost();
            host.SetArchive(archive, new ChannelNames(channel.Id, "Door"));
            var init = new AnalystInitialisation();
            init.StoredSettings.Settings = Gardalor.Analysis.TrackerNS.ChannelSettings.GetDefaultSettings();
            module.Initialise(channel.Id, host, init);

            using (Run(channel.Id, module))
            {
                var file = WaitForFiles(1).Single();
                Thread.Sleep(1000);
                Assert.Single(Directory.GetFiles(_folder));
                Assert.Matches(@"^Door report_.* Door\.csv$", Path.GetFileName(file));
                // The counts of the hour before the run (the module's totals before it: 10 in, 4 out; after: 15, 7).
            // (Hour periods: the report drops a day's end shorter than a period, so an hour across midnight keeps both its parts.)
                var lines = File.ReadAllLines(file);
                Assert.Equal("From;To;In;Out", lines[1]);
                Assert.Equal(5, lines.Skip(2).Sum(l => int.Parse(l.Split(';')[2])));
                Assert.Equal(3, lines.Skip(2).Sum(l => int.Parse(l.Split(';')[3])));
            }
            Directory.Delete(_folder, true);
        }

        private sealed class Config : ICommonConfigController, ICommonConfigReader
        {
            public readonly CommonConfig Common = new CommonConfig();
            public CommonConfig GetCommonConfig() => Common;
            public event Action ConfigOnServerChanged { add { } remove { } }
            public void OnConfigChangedCritical() { }
        }

        /// <summary>A loopback SMTP server that takes one mail (no sign-in, no TLS).</summary>
        private sealed class SmtpSink : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly Task<MimeMessage> _mail;

            public SmtpSink()
            {
                _listener.Start();
                Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
                _mail = Task.Run(() => Receive());
            }

            public int Port { get; }

            public MimeMessage WaitForMail()
            {
                Assert.True(_mail.Wait(TimeSpan.FromSeconds(30)), "no mail came");
                return _mail.Result;
            }

            private MimeMessage Receive()
            {
                using (var client = _listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                using (var reader = new StreamReader(stream, Encoding.ASCII))
                using (var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                {
                    stream.ReadTimeout = 30000;
                    writer.WriteLine("220 sink");
                    var data = new StringBuilder();
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var command = line.Split(' ')[0].ToUpperInvariant();
                        if (command == "DATA")
                        {
                            writer.WriteLine("354 go on");
                            while ((line = reader.ReadLine()) != ".")
                                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                            writer.WriteLine("250 taken");
                        }
                        else if (command == "QUIT")
                        {
                            writer.WriteLine("221 bye");
                            break;
                        }
                        else
                            writer.WriteLine(command == "EHLO" ? "250 sink" : "250 ok");
                    }
                    return MimeMessage.Load(new MemoryStream(Encoding.ASCII.GetBytes(data.ToString())));
                }
            }

            public void Dispose() => _listener.Stop();
        }
    }
}
