using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.ScheduledReports;
using PlateRecognition.Settings;
using Gardalor.ScheduledReports.Common;
using AutoVPRSPlugin.Core.Events;
using PlateRecognition.Events;
using PlateRecognition.Report.Parking.Counting;
using App.Client.PluginLoading;
using AutoVPRSPlugin;
using Framework;
using Gardalor.Analysis;
using Gardalor.Config;
using Gardalor.PluginHosting;
using Gardalor.RealTimeFrameProviding;
using Newtonsoft.Json;
using PlateDatabase;
using PlateRecognition.Commands;
using PlateRecognition.Common;
using Xunit;

namespace Tests.PlateDatabase
{
    /// <summary>
    /// The plate database plug-in registered with the server's plug-in registry: its channel worker run by the
    /// server's function host on a channel (car database in the Firebird server of .ci/run), its REST routes.
    /// </summary>
    public class PlateDatabaseTests : IDisposable
    {
        private static readonly Guid ModuleId = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9");
        private readonly PluginRegistry registry = new PluginRegistry(new PluginLocalization());
        private readonly ServerFunctionHost functions;
        private readonly Guid channel = Guid.NewGuid();
        private readonly string dbId = "db" + Guid.NewGuid().ToString("N");
        private readonly List<Tuple<RawEvent, bool>> events = new List<Tuple<RawEvent, bool>>();
        // Event types the server's event flow fails to take, once each.
        private readonly HashSet<Type> failOnce = new HashSet<Type>();

        public PlateDatabaseTests()
        {
            AppEnvironment.LogHelper.AppDirectories.DataDirectory = Path.Combine(Path.GetTempPath(), "platedb006-" + Guid.NewGuid().ToString("N"));
            registry.Add(new CarsRestApiPlugin());
            functions = new ServerFunctionHost(registry);
        }

        public void Dispose()
        {
            functions.Dispose();
            try { Directory.Delete(AppEnvironment.LogHelper.AppDirectories.DataDirectory, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        private ChannelSettings StartWorker(GeneralSettings general = null, Action<ChannelSettings> configure = null, IArchiveService archive = null)
        {
            var settings = ChannelSettings.GetDefaultSettings();
            settings.DbId = dbId;
            settings.PluginBarrierControlEnabled = true;
            settings.PluginBarrierAutomaticCloseTimeDely = 1;
            settings.IsBarrierSupportAutoClose = false;
            configure?.Invoke(settings);
            general = general ?? GeneralSettings.GetDefaultSettings();
            var database = new DatabaseConfig("127.0.0.1", 3050, "SYSDBA", Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD"));
            var host = new Framework.PluginHost(new ChannelInfoSource(archive), new WorkerConfiguration(new[] { new Gate(channel) }, database), new PluginSettingsSource(), null);
            functions.Configure(ModuleId, channel, new WorkerStartInfo(host, new WorkerData { ChannelSettings = settings, GeneralSettings = general },
                (e, alarm) => { lock (events) { if (failOnce.Remove(e.GetType())) throw new IOException("The event flow is busy"); events.Add(Tuple.Create(e, alarm)); } }));
            return settings;
        }

        private sealed class Gate : IIdentifiedItem
        {
            public Gate(Guid id) { Id = id; }
            public Guid Id { get; }
            public string Name => "Gate";
        }

        private IRestResource Resource(string route)
        {
            var server = new ServerPluginHost();
            var settings = ChannelSettings.GetDefaultSettings();
            settings.DbId = dbId;
            server.AddChannel(new ServerChannel { Id = channel, AttachedAnalysts = { ModuleId } }, ModuleId, new FullPluginSettings { PluginSettings = settings });
            var provider = PluginHostProviders.For(registry);
            provider.PluginHost = server;
            provider.RestClient = new FunctionHostRestClient(functions.SendCommand);
            Assert.True(((IRestRouter)registry.RequestHandlers.Single()).TryGetResource(route, out var resource));
            resource.SetRequest(new RequestContext(new Dictionary<string, string> { { "dbid", dbId } }),
                new RestClientInfo("admin", new UserInfo(new[] { ModuleId }, true)));
            return resource;
        }

        [Fact]
        public void CarsAddedOverRestAreStoredInTheFirebirdDatabaseAndFound()
        {
            StartWorker();
            // New database: the three default groups.
            Assert.Contains("\"Allowed\"", JsonConvert.SerializeObject(Resource("/api/cars-groups").Get()));
            Resource("/api/cars").Post("{\"license_plate_number\":\"AB123C\",\"model\":\"Volvo\"}");
            Resource("/api/cars").Post("{\"license_plate_number\":\"XY987Z\"}");
            // A second car with the same plate is refused.
            Assert.ThrowsAny<Exception>(() => Resource("/api/cars").Post("{\"license_plate_number\":\"AB123C\"}"));

            var all = JsonConvert.SerializeObject(Resource("/api/cars").Get());
            Assert.Contains("\"total_count\":2", all);
            Assert.Contains("\"license_plate_number\":\"AB123C\"", all);
            Assert.Contains("complete", JsonConvert.SerializeObject(Resource("/api/carconfig").Get()));

            // Stored in Firebird: the worker restarted on the channel reads both cars back from the file.
            StartWorker();
            var records = (GetRecordsComandResult)functions.SendCommand(ModuleId, channel, new GetRecordsComand());
            Assert.Equal(new[] { "AB123C", "XY987Z" }, records.Records.Select(r => r.LicensePlateNumber).OrderBy(p => p));
        }

        private class ServerConfig : ICommonConfigController
        {
            private readonly CommonConfig common;
            public ServerConfig(CommonConfig common) { this.common = common; }
            public CommonConfig GetCommonConfig() => common;
            public event Action ConfigOnServerChanged { add { } remove { } }
            public void OnConfigChangedCritical() { }
        }

        [Fact]
        public void OnTheServerTheWorkerStartsFromItsConfigAndTheRestRoutesSeeItsChannels()
        {
            // The server's config: a channel with the plate module and its stored settings; the archive's database password.
            var settings = ChannelSettings.GetDefaultSettings();
            settings.DbId = dbId;
            var gate = new SecChannel { Id = channel, Name = "Gate" };
            gate.AttachedAnalysts.Add(ModuleId);
            gate.AnalystsSettings[ModuleId] = Gardalor.Util.SerializationHelper.Serialize(settings);
            var common = new CommonConfig();
            common.ChannelsConfig.AddChannel(null, gate);
            var raised = new List<Guid>();
            ServerPluginContext.Set(registry, new ServerPluginContext(
                new ServerSystemConfiguration(new ServerConfig(common), new App.Client.DatabasePasswordProvider(null)),
                (id, e, alarm) => { lock (events) { raised.Add(id); events.Add(Tuple.Create(e, alarm)); } }, (id, plugin, command) => functions.SendCommand(plugin, id, command)));
            // Configured as the server's ChannelsManager.StartFunctions does: the channel's stored settings only.
            functions.Configure(ModuleId, channel, Gardalor.Util.SerializationHelper.Deserialize(gate.AnalystsSettings[ModuleId]));

            // The REST routes, given no channels or client by hand, find the channel's database and reach its worker.
            var router = (IRestRouter)registry.RequestHandlers.Single();
            Assert.True(router.TryGetResource("/api/cars", out var cars));
            cars.SetRequest(new RequestContext(new Dictionary<string, string> { { "dbid", dbId } }), new RestClientInfo("admin", new UserInfo(new[] { ModuleId }, true)));
            cars.Post("{\"license_plate_number\":\"AB123C\"}");
            Assert.Contains("\"license_plate_number\":\"AB123C\"", JsonConvert.SerializeObject(cars.Get()));

            // The worker's events go to the server's event flow for its channel.
            functions.SendCommand(ModuleId, channel, new ProcessEventFromVideoAnalyticsServerCommand(new PlateRecognizedEvent("AB123C", "NL", DateTime.UtcNow, 0.1, 0.1, 0.3, 0.2, 90, 1, 0)));
            Assert.True(WaitFor(() => events.Select(e => e.Item1).OfType<PlateRecognizedEvent>().FirstOrDefault())?.IsIdentified);
            lock (events)
                Assert.Equal(channel, raised.First());
        }

        private T WaitFor<T>(Func<T> find) where T : class
        {
            for (var i = 0; i < 100; i++)
            {
                lock (events)
                {
                    var found = find();
                    if (found != null)
                        return found;
                }
                Thread.Sleep(100);
            }
            return null;
        }

        [Fact]
        public void RecognisedPlatesAreIdentifiedAndOpenTheBarrierForTheirGroup()
        {
            StartWorker();
            // Outside parking mode no zone is counted.
            Assert.Empty((List<Tuple<Guid, long>>)functions.SendCommand(ModuleId, channel, new GetParkingZonesDataCommand(new[] { Guid.NewGuid() })));
            var groups = ((GetGroupsCommandResult)functions.SendCommand(ModuleId, channel, new GetGroupsCommand())).Groups;
            var managed = groups.Single(g => g.OpenBarrier);
            var blocked = groups.Single(g => g.Intercept);
            functions.SendCommand(ModuleId, channel, new AddRecordCommand(new CarRecord { LicensePlateNumber = "AB123C", CarOwnerFirstName = "Anna", Groups = new List<CarGroup> { managed } }));
            functions.SendCommand(ModuleId, channel, new AddRecordCommand(new CarRecord { LicensePlateNumber = "XY987Z", Groups = new List<CarGroup> { blocked } }));

            foreach (var plate in new[] { "AB123C", "XY987Z", "QQ000Q" })
                functions.SendCommand(ModuleId, channel, new ProcessEventFromVideoAnalyticsServerCommand(
                    new PlateRecognizedEvent(plate, "NL", DateTime.UtcNow, 0.1, 0.1, 0.3, 0.2, 90, 1, 0)));

            var unknown = WaitFor(() => events.Select(e => e.Item1).OfType<PlateRecognizedEvent>().FirstOrDefault(e => e.PlateText == "QQ000Q"));
            Assert.NotNull(unknown);
            Assert.False(unknown.IsIdentified);
            lock (events)
            {
                var known = events.Single(e => (e.Item1 as PlateRecognizedEvent)?.PlateText == "AB123C");
                Assert.True(((PlateRecognizedEvent)known.Item1).IsIdentified);
                Assert.Equal("Anna", ((PlateRecognizedEvent)known.Item1).FirstName);
                Assert.Equal(managed.Name, ((PlateRecognizedEvent)known.Item1).Groups);
                Assert.False(known.Item2);
                // A plate of an intercept group is raised as an alarm (entrance forbidden).
                Assert.True(events.Single(e => (e.Item1 as PlateRecognizedEvent)?.PlateText == "XY987Z").Item2);
            }
            // The managed group opens the barrier; a barrier that cannot close by itself is closed after the configured second.
            Assert.NotNull(WaitFor(() => events.Select(e => e.Item1).OfType<CmdUpBarrierEvent>().FirstOrDefault()));
            Assert.NotNull(WaitFor(() => events.Select(e => e.Item1).OfType<CmdDownBarrierEvent>().FirstOrDefault()));
        }

        [Fact]
        public void APlateOrBarrierEventTheServerFailsToTakeStopsNoLaterOnes()
        {
            StartWorker();
            var managed = ((GetGroupsCommandResult)functions.SendCommand(ModuleId, channel, new GetGroupsCommand())).Groups.Single(g => g.OpenBarrier);
            functions.SendCommand(ModuleId, channel, new AddRecordCommand(new CarRecord { LicensePlateNumber = "AB123C", Groups = new List<CarGroup> { managed } }));
            lock (events)
            {
                failOnce.Add(typeof(PlateRecognizedEvent));
                failOnce.Add(typeof(CmdUpBarrierEvent));
            }
            for (var i = 0; i < 2; i++)
                functions.SendCommand(ModuleId, channel, new ProcessEventFromVideoAnalyticsServerCommand(
                    new PlateRecognizedEvent("AB123C", "NL", DateTime.UtcNow, 0.1, 0.1, 0.3, 0.2, 90, 1, 0)));

            // The second recognition is identified and opens the barrier.
            Assert.True(WaitFor(() => events.Select(e => e.Item1).OfType<PlateRecognizedEvent>().FirstOrDefault())?.IsIdentified);
            Assert.NotNull(WaitFor(() => events.Select(e => e.Item1).OfType<CmdUpBarrierEvent>().FirstOrDefault()));
        }

        [Fact]
        public void AutoSaveWritesThePlatesRowsWhenStoppedAndGivesUpWhenNoSpaceCanBeFreed()
        {
            var folder = Path.Combine(AppEnvironment.LogHelper.AppDirectories.DataDirectory, "autosave");
            Action<ChannelSettings> autoSave = s => { s.PluginUseAutoSave = true; s.AutoSaveFullPath = folder; s.AutoSaveMaxFolderSize = 1; };
            Action<string> recognise = plate => functions.SendCommand(ModuleId, channel, new ProcessEventFromVideoAnalyticsServerCommand(
                new PlateRecognizedEvent(plate, "NL", DateTime.UtcNow, 0.1, 0.1, 0.3, 0.2, 90, 1, 0)));
            StartWorker(configure: autoSave, archive: new Archive(channel));
            recognise("AB123C");
            Assert.True(SpinWait.SpinUntil(() => Directory.Exists(folder) && Directory.GetFiles(folder, "*AB123C.jpg", SearchOption.AllDirectories).Any(), 10000));

            // Stopped before the next 10 s write of the CSV: the plate's row is written all the same.
            StartWorker(configure: autoSave, archive: new Archive(channel));
            Assert.Contains("AB123C", File.ReadAllText(Directory.GetFiles(folder, "PlateInfo.csv", SearchOption.AllDirectories).Single()));

            // Over the size limit with a folder it cannot clean (not a day's): the frames are given up, the worker still stops.
            Directory.CreateDirectory(Path.Combine(folder, "Gate", "notes"));
            File.WriteAllBytes(Path.Combine(folder, "Gate", "notes", "big.bin"), new byte[2 << 20]);
            recognise("XY987Z");
            recognise("QQ000Q");
            Assert.NotNull(WaitFor(() => events.Select(e => e.Item1).OfType<PlateRecognizedEvent>().FirstOrDefault(e => e.PlateText == "QQ000Q")));
            // To make room it removes the earlier frame's day.
            Assert.True(SpinWait.SpinUntil(() => !Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories).Any(), 10000));
            Assert.True(Task.Run(() => StartWorker()).Wait(60000));
        }

        [Fact]
        public void CarsWrittenToTheDedicatedDatabaseAreReplicatedToTheLocalOne()
        {
            var password = Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD");
            var dedicated = GeneralSettings.GetDefaultSettings();
            dedicated.IsDedicated = true;
            dedicated.IpAddress = "127.0.0.1";
            dedicated.Port = 3050;
            dedicated.User = "SYSDBA";
            dedicated.Password = password;
            var folder = AppEnvironment.LogHelper.AppDirectories.VYY5gSV35FX();
            Directory.CreateDirectory(folder);
            var primary = new FirebirdConnectionInfo(Path.Combine(folder, "PRDATABASE.fdb"), dedicated, null);
            var secondary = new FirebirdConnectionInfo(Path.Combine(folder, "PRDATABASEREPLICATED.fdb"), GeneralSettings.GetDefaultSettings(),
                new DatabaseConfig("127.0.0.1", 3050, "SYSDBA", password));
            using (var repository = new CarRepository(new ConnectionSettingsPair(primary, secondary), new CarBarrierController(), Guid.NewGuid()))
            {
                Assert.True(repository.IsConnected);
                repository.AddRecordAsync(new CarRecord { LicensePlateNumber = "RP001", Groups = new List<CarGroup>() }).Wait();
                var local = new CarRepository(new ConnectionSettingsPair(secondary, secondary), new CarBarrierController(), Guid.NewGuid());
                Assert.NotNull(WaitFor(() => local.CreateSnapshotAsync().Result.GetRecords().FirstOrDefault(r => r.LicensePlateNumber == "RP001")));
                // A car row that carries a user id keeps it when the replication writes it again.
                using (var database = new FirebirdConnection(secondary))
                {
                    Assert.True(database.Open());
                    new FirebirdSql.Data.FirebirdClient.FbCommand("UPDATE CARS SET USERID=7", database.GetOpenConnection()).ExecuteNonQuery();
                    var cars = new CarMapper(database);
                    cars.UpdateRecords(cars.ReadPage(DateTime.MinValue, 0, 10));
                    Assert.Equal(7, ((VehicleOwnerRecord)cars.ReadPage(DateTime.MinValue, 0, 10).Single()).Id);
                }
            }
        }

        /// <summary>
        /// The archive's plate events of one channel (a stand-in of the archive server), searched by start time and page.
        /// </summary>
        private sealed class Archive : IArchiveService
        {
            private readonly Guid channel;
            private readonly List<RawEvent> stored;

            public Archive(Guid channel, params RawEvent[] events)
            {
                this.channel = channel;
                stored = events.OrderBy(e => e.EventTime).ToList();
            }

            private class Stored : IArchiveEvent
            {
                public Stored(Guid channel, RawEvent rawEvent) { ChannelId = channel; RawEvent = rawEvent; }
                public Guid ChannelId { get; }
                public EventCategories EventCategory => EventCategories.Info;
                public RawEvent RawEvent { get; }
                public int Compare(object x, object y) => 0;
                public int CompareTo(object obj) => 0;
            }

            public List<RawChannelInfo> GetChannelInfos(Guid? channelId) => new List<RawChannelInfo> { new RawChannelInfo(channel, "Gate", "127.0.0.1") };
            public FindSpecialEventsResult FindSpecialEvents(FindSpecialEventsRequest r) => new FindSpecialEventsResult(null,
                stored.Where(e => (e is PlateRecognizedEvent) == (r.SelectedEventTypeId == PlateExport.PlateExportJob.ExportSourceId))
                    .Where(e => e.EventTime >= (r.StartTime ?? DateTime.MinValue) && e.EventTime <= (r.FinishTime ?? DateTime.MaxValue))
                    .Skip(r.Offset).Take(r.Limit).Select(e => (IArchiveEvent)new Stored(channel, e)).ToArray());
            public bool TryGetFrame(Guid channelId, DateTime time, out int width, out int height, out int format, out int stride, out byte[] data, out DateTime? frameTime, ArchiveFrameSearchDirection direction = ArchiveFrameSearchDirection.Near)
            {
                // A grey 4x4 frame at the asked time.
                width = height = 4; format = 0; stride = 12; data = Enumerable.Repeat((byte)128, 48).ToArray(); frameTime = time;
                return true;
            }
            public List<ChannelFilter> FindRecords(bool? isActive, bool includeHidden) => throw new NotSupportedException();
            public FindSpecialEventsResult FindSpecialEventsPaged(FindSpecialEventsRequest request) => throw new NotSupportedException();
            public Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(FindUnifiedLogEventsRequest request) => throw new NotSupportedException();
            public void Dispose() { }
        }

        /// <summary>
        /// A configuration whose channels hold no plug-in settings.
        /// </summary>
        private sealed class NoPluginSettings : ISystemConfiguration
        {
            public bool ConfigExists => true;
            public ISecurityObject RootSecObjectDescription => null;
            public bool IsChannelExist(Guid channelId) => true;
            public object FindGeneralPluginSettings(Guid pluginId) => null;
            public ContextPair GetFullPluginSettingsForChannel(Guid pluginId, Guid channelId) => new ContextPair();
            public ICameraSettings FindChannel(Guid channelId) => null;
            public Guid GetServerIdByChannel(Guid channelId) => Guid.Empty;
            public string GetServerName(Guid serverId) => "";
            public Guid GetSystemIdByServer(Guid serverId) => Guid.Empty;
            public string GetSystemName(Guid systemId) => "";
            public IEnumerable<ICameraSettings> GetChannels() => new ICameraSettings[0];
            public IEnumerable<ICameraSettings> GetCurrentServerChannels() => new ICameraSettings[0];
            public IEnumerable<IFloorPlan> GetPlans() => new IFloorPlan[0];
            public IEnumerable<ISecurityObject> GetSecObjects() => new ISecurityObject[0];
            public DatabaseConfig GetDatabaseConfig(ArchiveDatabaseType databaseType = ArchiveDatabaseType.Firebird) => null;
        }

        [Fact]
        public void InParkingModeEntriesAndExitsCountTheZone()
        {
            var zone = new ParkingZoneSettings("North");
            zone.InChannels.Add(channel);
            var general = GeneralSettings.GetDefaultSettings();
            general.EnableParkingMode = true;
            general.ParkingZones.Add(zone);
            StartWorker(general);
            foreach (var plate in new[] { Tuple.Create("AB123C", 1), Tuple.Create("XY987Z", 1), Tuple.Create("AB123C", -1) })
                functions.SendCommand(ModuleId, channel, new ProcessEventFromVideoAnalyticsServerCommand(
                    new PlateRecognizedEvent(plate.Item1, "NL", DateTime.UtcNow, 0.1, 0.1, 0.3, 0.2, 90, 1, plate.Item2)));

            // Besides the period's status (no direction), one status per plate: the zone's count after it.
            Func<IEnumerable<ParkingZoneStatusUpdatedEvent>> statuses = () => events.Select(e => e.Item1).OfType<ParkingZoneStatusUpdatedEvent>().Where(e => e.VehicleDirection != (int)Directions.Unknown);
            Assert.NotNull(WaitFor(() => statuses().Skip(2).FirstOrDefault()));
            lock (events)
                Assert.Equal(new[] { 1, 2, 1 }, statuses().Select(e => e.CurrentCount));
            // An operator sets the zone's count.
            var changed = (ParkingZoneCountChangedEvent)functions.SendCommand(ModuleId, channel, new SetZoneCountCommand(zone.ZoneId, 7, "recount"));
            Assert.Equal(new[] { 1, 7 }, new[] { changed.OldCount, changed.NewCount });
        }

        private PlateRecognitionWorker StartReportingWorker(IArchiveService archive, GeneralSettings general)
        {
            var settings = ChannelSettings.GetDefaultSettings();
            settings.DbId = dbId;
            var database = new DatabaseConfig("127.0.0.1", 3050, "SYSDBA", Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD"));
            var pluginSettings = new PluginSettingsSource();
            pluginSettings.SetGeneralPluginSettings(ModuleId, general);
            var host = new Framework.PluginHost(new ChannelInfoSource(archive), new WorkerConfiguration(new IIdentifiedItem[0], database), pluginSettings, new NoPluginSettings());
            // Created, configured and started as the server's function host does, to be asked for its report.
            var worker = new PlateRecognitionWorker();
            worker.Configure(channel, new MacroscopSdk.FunctionConfiguration(ModuleId), new MacroscopSdk.BackgroundTaskContext(new MacroscopSdk.ObjectSettings(
                new WorkerStartInfo(host, new WorkerData { ChannelSettings = settings, GeneralSettings = general }, (e, a) => { }))));
            worker.Start(new MacroscopSdk.FunctionStartArgs(channel), null, null);
            return worker;
        }

        [Fact]
        public void TheParkingReportsCountTheZonesEntriesAndExitsPerHourAndListTheVisits()
        {
            var zone = new ParkingZoneSettings("North");
            var general = GeneralSettings.GetDefaultSettings();
            general.ParkingZones.Add(zone);
            var now = DateTime.UtcNow;
            var hour = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc).AddHours(-2);
            // Zone counts 1, 2, 1 in one hour (two entries, one exit: the hour's changes are one in and one out), then
            // one more status the next hour.
            var archive = new Archive(channel,
                new ParkingZoneStatusUpdatedEvent("AB123C", zone.ZoneId, Directions.In, TimeSpan.Zero, false, 1, true, hour.AddMinutes(5)),
                new ParkingZoneStatusUpdatedEvent("XY987Z", zone.ZoneId, Directions.In, TimeSpan.Zero, false, 2, false, hour.AddMinutes(10)),
                new ParkingZoneStatusUpdatedEvent("AB123C", zone.ZoneId, Directions.Out, TimeSpan.FromMinutes(20), false, 1, true, hour.AddMinutes(25)),
                new ParkingZoneStatusUpdatedEvent("XY987Z", zone.ZoneId, Directions.Out, TimeSpan.FromMinutes(55), false, 0, false, hour.AddMinutes(65)));
            var worker = StartReportingWorker(archive, general);
            try
            {
                PlateScheduledReportSettings Report(ScheduledReportContentType content) => new PlateScheduledReportSettings(new List<CarGroup>(), new List<Directions>(), content)
                {
                    Period = new ReportPeriod(now, TimeSpan.FromHours(3)), ScheduledReportType = ScheduledReportType.Csv, ChartStep = ChartStep.Hour,
                    ChannelIds = new List<Guid> { channel }, ParkingIds = new List<Guid> { zone.ZoneId },
                    Intervals = new List<Gardalor.Action_.TimeInterval> { new Gardalor.Action_.TimeInterval(DateTime.MinValue, DateTime.MinValue.AddDays(1).AddTicks(-1)) }
                };
                var csv = ((Gardalor.ScheduledReports.ReportResults.CsvReportResult)worker.GenerateReportAsync(Report(ScheduledReportContentType.ParkingCountingCars), CancellationToken.None).Result).CsvReports;
                Assert.Equal(new[] { "General", "Detailed" }, csv.Select(c => c.CameraName));
                Assert.EndsWith(";North;1;1", csv[0].CsvString.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1]);
                Assert.Equal(4, csv[1].CsvString.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Count(l => l.Contains(";North;")));

                // The traffic (occupancy) report lists each car's visit of the zone.
                var visits = ((Gardalor.ScheduledReports.ReportResults.CsvReportResult)worker.GenerateReportAsync(Report(ScheduledReportContentType.ParkingTraffic), CancellationToken.None).Result).CsvReports.Single()
                    .CsvString.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(new[] { "AB123C", "XY987Z" }, visits.Where(l => l.Contains(";North;")).Select(l => l.Split(';')[0]).OrderBy(p => p));
            }
            finally
            {
                worker.Dispose();
            }
        }

        [Fact]
        public void TheScheduledReportExportsTheChannelsRecognitionsWithTheirOwners()
        {
            var now = DateTime.UtcNow;
            var archive = new Archive(channel, new[] { "AB123C", "QQ000Q", "AB123C" }.Select((plate, i) =>
                new PlateRecognizedEvent(plate, "NL", now.AddMinutes(-30 + i), 0.1, 0.1, 0.3, 0.2, 90, 1, 0)).ToArray());
            var worker = StartReportingWorker(archive, GeneralSettings.GetDefaultSettings());
            try
            {
                worker.ProcessCommand(new AddRecordCommand(new CarRecord { LicensePlateNumber = "AB123C", CarOwnerFirstName = "Anna", CarOwnerSecondName = "Berg", Groups = new List<CarGroup>() }));
                var report = new PlateScheduledReportSettings(new List<CarGroup>(), new List<Directions>(), ScheduledReportContentType.Standard)
                {
                    Period = new ReportPeriod(now, TimeSpan.FromHours(1)), ScheduledReportType = ScheduledReportType.Csv,
                    ChannelIds = new List<Guid> { channel }, Intervals = new List<Gardalor.Action_.TimeInterval>()
                };
                var csv = ((Gardalor.ScheduledReports.ReportResults.CsvReportResult)worker.GenerateReportAsync(report, CancellationToken.None).Result).CsvReports.Single();
                var rows = csv.CsvString.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Where(l => l.Contains("AB123C") || l.Contains("QQ000Q")).ToList();
                Assert.Equal(3, rows.Count);
                Assert.Equal(2, rows.Count(r => r.Contains("AB123C") && r.Contains("Berg Anna")));
            }
            finally
            {
                worker.Dispose();
            }
        }
    }
}
