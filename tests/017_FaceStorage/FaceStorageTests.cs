using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using ArchiveQueries;
using FaceRecognition;
using FaceRecognition.Commands;
using FaceRecognition.Common;
using FaceRecognition.Events;
using FaceRecognition.Settings;
using FaceStorage;
using FirebirdSql.Data.FirebirdClient;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Rest.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tests.PluginLoading;
using Xunit;

namespace Tests.FaceStorage
{
    /// <summary>
    /// The face REST plug-in loaded through the server's plug-in loader, in front of a face module
    /// on a channel whose face database is on the Firebird server of .ci/run.
    /// </summary>
    public class FaceStorageTests : IDisposable
    {
        private static readonly Guid Light = FaceRecognitionModule.ModuleId;
        private static readonly byte[] Blue = { 200, 60, 40 }, Green = { 40, 200, 60 };
        private readonly string _sdk = Path.Combine(Path.GetTempPath(), "face017-" + Guid.NewGuid().ToString("N"));
        private readonly Guid _channel = Guid.NewGuid();
        private readonly List<RawEvent> _events = new List<RawEvent>();
        private readonly List<string> _log = new List<string>();
        private readonly Gardalor.PluginHosting.PluginRegistry _registry;
        private TestModule _module;

        /// <summary>
        /// The server loads its plug-ins (019, 017) before it starts the channels' modules.
        /// </summary>
        public FaceStorageTests()
        {
            _registry = PluginFolder.Load(_log, "019_FaceRecognition", "017_FaceStorage");
        }

        /// <summary>
        /// The recognition module with its SDK (and face database) folder in a test folder.
        /// </summary>
        private class TestModule : FaceRecognitionModule
        {
            public string Folder;

            public Diagnostics2.CacheOptions Database => GetFaceDatabase();

            protected override string GetSdkDirectoryName() => Folder;
        }

        public void Dispose()
        {
            _module?.Dispose();
            try { Directory.Delete(_sdk, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        private static DatabaseConfig FaceDatabase() => new DatabaseConfig("127.0.0.1", 3050, "SYSDBA", Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD"));

        /// <summary>
        /// The running server's system configuration (045's, of a config with the channel "Entrance" attaching the
        /// light module, and the server's database password provider).
        /// </summary>
        private App.Client.PluginLoading.ServerSystemConfiguration ServerSystem()
        {
            var camera = new SecChannel { Id = _channel, Name = "Entrance" };
            camera.AttachedAnalysts.Add(Light);
            camera.AnalystsSettings[Light] = Gardalor.Util.SerializationHelper.Serialize(new ChannelSettings { DbId = "db1" });
            var common = new CommonConfig();
            common.ChannelsConfig.AddChannel(null, camera);
            return new App.Client.PluginLoading.ServerSystemConfiguration(new ServerConfig(common), new App.Client.DatabasePasswordProvider(null));
        }

        /// <summary>
        /// Starts the module on the channel (database id db1) behind the licence check, with what the server's
        /// analytics-task kind gives it (045 AnalyticsTaskAnalysts.Options: the server's channels, database server and
        /// archive), and waits until its database is loaded or the module reports it failed.
        /// </summary>
        private TestModule StartModule(Gardalor.Common.IArchiveService archive = null, RemoteTaskBase.ServerRole role = RemoteTaskBase.ServerRole.Main, TemperatureSensor sensor = null, string folder = null)
        {
            Directory.CreateDirectory(_sdk);
            var module = new TestModule { Folder = folder ?? _sdk };
            module.SetServerRole(role);
            module.EventRaised = (e, alarm) => { lock (_events) _events.Add(e); };
            var settings = new MacroscopChannelTaskSettings();
            settings.General.TaskId = Guid.NewGuid();
            settings.ModuleSettings.ChannelSettings = new ChannelSettings { DbId = "db1", Threshold = 90 };
            var options = App.Client.PluginLoading.AnalyticsTaskAnalysts.Options(new App.Client.PluginLoading.AnalystChannelSetting(_channel, Light, null) { Configuration = ServerSystem(), Archive = archive });
            options.GetRemoteChannelInformation().GetChannelInfo().SetSensor(_channel, sensor);
            module.StartModule(_channel, options, settings);
            if (role == RemoteTaskBase.ServerRole.Worker)
                return module;
            for (var i = 0; i < 200 && ((FaceCommandResult)module.ExecuteCommand(new GetGroupsCommand())) is var r && r.IsCommandFail && !r.IsModuleLoadingFail; i++)
                Thread.Sleep(100);
            return _module = module;
        }

        private static string Photo(byte[] bgr)
        {
            using (var bmp = new Bitmap(40, 40))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bmp))
                    g.Clear(Color.FromArgb(bgr[2], bgr[1], bgr[0]));
                bmp.Save(ms, ImageFormat.Jpeg);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// A grey frame with one face: a marker-red outline around a patch of the colour.
        /// </summary>
        private static FaceTemplate Frame(byte[] bgr, DateTime time)
        {
            int w = 100, h = 80, stride = w * 3;
            var data = new byte[stride * h];
            for (var y = 0; y < h; y++)
                for (var x = 0; x < w; x++)
                {
                    var border = x >= 20 && x <= 59 && y >= 20 && y <= 59 && (x < 22 || x > 57 || y < 22 || y > 57);
                    var inside = x > 21 && x < 58 && y > 21 && y < 58;
                    var c = border ? new byte[] { 0, 0, 255 } : inside ? bgr : new byte[] { 128, 128, 128 };
                    Array.Copy(c, 0, data, y * stride + x * 3, 3);
                }
            return new FaceTemplate(w, h, data, time, 0, stride);
        }

        private static JToken Call(IApiResourceResolver resolver, string path, Func<IRestResource, object> method, string filter = null, bool onlyMainSample = false)
        {
            Assert.True(resolver.TryGetResource(path, out var resource));
            var query = new Dictionary<string, string> { ["module"] = "light", ["dbid"] = "db1" };
            if (filter != null)
                query["filter"] = filter;
            if (onlyMainSample)
                query["onlymainsample"] = "true";
            resource.SetRequest(new RequestParameters(query), new RestUser("operator", new FacesModuleAccess(new[] { Light }, true)));
            return JToken.FromObject(method(resource));
        }

        private class ServerConfig : ICommonConfigController
        {
            private readonly CommonConfig _common;
            public ServerConfig(CommonConfig common) { _common = common; }
            public CommonConfig GetCommonConfig() => _common;
            public event Action ConfigOnServerChanged { add { } remove { } }
            public void OnConfigChangedCritical() { }
        }

        [Fact]
        public void RestPluginStoresGroupsAndFacesInTheFirebirdFaceDatabaseAndTheModuleRecognisesThem()
        {
            var registry = _registry;
            Assert.Contains(_log, l => l.StartsWith("Plug-in registered: Faces REST API plugin (dc20ee6a-bb78-49a1-8935-08ad2d4dd410"));
            var resolver = (IApiResourceResolver)registry.RequestHandlers.Single();

            // Before the server has set its session the API answers that it is not ready.
            Assert.True(resolver.TryGetResource("/api/faceconfig", out var early));
            Assert.Throws<RestUnknownException>(() => early.GetModulesConfigurations());

            // The server: a channel with the light face module; its module (behind the licence check:
            // no face licence here, so the host would not start it) started on a Firebird face database.
            Assert.Equal(false, (bool?)new FaceRecognitionModule().IsLicensed());
            var module = StartModule();
            // The running server's context (045's system configuration of its config; its command path, here straight to the module).
            Gardalor.PluginHosting.ServerPluginContext.Set(registry, new Gardalor.PluginHosting.ServerPluginContext(
                ServerSystem(), null, (channel, analyst, command) => module.ExecuteCommand(command)));

            var config = Call(resolver, "/api/faceconfig", r => r.GetModulesConfigurations());
            Assert.Equal(new[] { "light:True", "complete:False" }, config["faces_modules"].Select(m => (string)m["name"] + ":" + (bool)m["enabled"]));

            // A group and a person with one photo, through the REST API.
            var group = Call(resolver, "/api/faces-groups", r => r.CreateGroup(JsonConvert.SerializeObject(new { name = "Staff", color = "ff00ff00" })));
            var groupId = (Guid)group["id"];
            var person = Call(resolver, "/api/faces", r => r.AddFace(JsonConvert.SerializeObject(new
            {
                first_name = "John", second_name = "Smith", external_id = "E1", external_sys_id = "HR", face_images = new[] { Photo(Blue) }, groups = new[] { new { id = groupId } }
            })));
            var personId = (Guid)person["id"];
            Assert.Throws<RestParsingException>(() => Call(resolver, "/api/faces", r => r.AddFace(JsonConvert.SerializeObject(new
            {
                second_name = "Smith", external_id = "E1", external_sys_id = "HR", face_images = new[] { Photo(Blue) }
            }))));

            // Read back: list with fuzzy name filter, one face with its photo, the groups.
            var found = Call(resolver, "/api/faces", r => r.GetFaces(), "last_name='Smyth' AND required_ratio='70'");
            Assert.Equal(personId, (Guid)found["faces"].Single()["id"]);
            Assert.Empty(Call(resolver, "/api/faces", r => r.GetFaces(), "last_name='Jones'")["faces"]);
            var face = Call(resolver, "/api/faces/" + personId, r => r.GetFace());
            Assert.Equal(new[] { groupId }, face["groups"].Select(g => (Guid)g["id"]));
            Assert.Single(face["face_images"]);
            Assert.Contains("Staff", Call(resolver, "/api/faces-groups", r => r.GetGroups())["groups"].Select(g => (string)g["name"]));

            // They are rows of the face database on the Firebird server.
            var builder = new FbConnectionStringBuilder { DataSource = "127.0.0.1", Port = 3050, UserID = "SYSDBA", Password = FaceDatabase().Password, Database = Path.Combine(_sdk, "db1_faces.fdb"), Pooling = false };
            using (var db = new FbConnection(builder.ToString()))
            {
                db.Open();
                using (var cmd = new FbCommand("SELECT LASTNAME FROM PERSONS WHERE ID = @id", db))
                {
                    cmd.Parameters.Add("@id", FbDbType.Guid).Value = personId;
                    Assert.Equal("Smith", cmd.ExecuteScalar());
                }
                using (var cmd = new FbCommand("SELECT COUNT(*) FROM GROUPS WHERE NAME = 'Staff'", db))
                    Assert.Equal(1, Convert.ToInt32(cmd.ExecuteScalar()));
            }

            // A frame with the stored face is recognised as the person; another face is only detected.
            var t0 = DateTime.UtcNow;
            module.ProcessFrame(Frame(Blue, t0), new FrameInfo(), new TaskContext());
            module.ProcessFrame(Frame(Green, t0.AddSeconds(1)), new FrameInfo(), new TaskContext());
            List<FaceDetectedNotifyEvent> faces;
            lock (_events)
                faces = _events.OfType<FaceDetectedNotifyEvent>().ToList();
            Assert.Equal(2, faces.Count);
            Assert.True(faces[0].IsIdentified);
            Assert.Equal(personId, faces[0].FaceId);
            Assert.Equal("Smith", faces[0].LastName);
            Assert.False(faces[1].IsIdentified);
            Assert.Contains(_events, e => e is FaceRectsUpdatedEvent);
            Assert.DoesNotContain(_events, e => e is DebugTrajEvent);

            // Removing the person removes it from the database.
            Call(resolver, "/api/faces/" + personId, r => { r.DeleteFace(); return new object(); });
            Assert.Empty(Call(resolver, "/api/faces", r => r.GetFaces())["faces"]);

            // An external id already stored without an external system id is refused again for a group and for a person.
            Call(resolver, "/api/faces-groups", r => r.CreateGroup(JsonConvert.SerializeObject(new { name = "Night", external_id = "G1" })));
            Assert.Throws<RestParsingException>(() => Call(resolver, "/api/faces-groups", r => r.CreateGroup(JsonConvert.SerializeObject(new { name = "Day", external_id = "G1" }))));
            var brown = JsonConvert.SerializeObject(new { second_name = "Brown", external_id = "E2", face_images = new[] { Photo(Green) } });
            Call(resolver, "/api/faces", r => r.AddFace(brown));
            Assert.Throws<RestParsingException>(() => Call(resolver, "/api/faces", r => r.AddFace(brown)));

            // A person the server stored without photos is read with only its main sample: none.
            var grey = new FaceRecord { LastName = "Grey" };
            module.ExecuteCommand(new AddPersonCommand(grey, new FacePatterns(), new List<byte[]>()));
            Assert.Empty(Call(resolver, "/api/faces/" + grey.Id, r => r.GetFace(), onlyMainSample: true)["face_images"]);
        }

        private T Run<T>(FaceCommand command) where T : FaceCommandResult
        {
            var result = Assert.IsAssignableFrom<T>(_module.ExecuteCommand(command));
            Assert.False(result.IsCommandFail, result.ErrorMessage);
            return result;
        }

        private FacePatterns Patterns(byte[] bgr) => new FacePatterns { Array = { new FacePattern(new ImageCompressed24Bit { Data = Convert.FromBase64String(Photo(bgr)) }, default(FaceCompressedIndex)) } };

        [Fact]
        public void FaceCommandsKeepGroupsAndPersonsAndFindSimilarFaces()
        {
            StartModule();
            // The new database holds its two default groups.
            Assert.Equal(2, Run<GetGroupsCommandResult>(new GetGroupsCommand()).Groups.Length);
            var guests = new FaceGroup(Guid.NewGuid(), "", "Guests", 0x00ff00);
            Run<FaceCommandResult>(new AddGroupsCommand(new List<FaceGroup> { guests }));

            // Persons with their photos' indexes, one in the group.
            FaceRecord Add(string name, byte[] colour, params FaceGroup[] groups)
            {
                var patterns = Patterns(colour);
                var index = Run<FindFaceDataCommandResult>(new FindFaceDataCommand(patterns.Array[0])).FaceData.Index;
                var person = new FaceRecord { LastName = name, Groups = groups.ToList() };
                Run<FaceCommandResult>(new AddPersonCommand(person, patterns, new List<byte[]> { index }));
                return person;
            }
            var ann = Add("Ann", Blue, guests);
            var bob = Add("Bob", Green);
            ann.LastName = "Anna";
            var annPatterns = Run<GetFacePatternsCommandResult>(new GetFacePatternsCommand(new List<Guid> { ann.Id })).FacePatternsMap[ann.Id];
            Run<FaceCommandResult>(new UpdatePersonCommand(ann, annPatterns, new List<byte[]> { annPatterns.Array[0].BinaryIndex.Bytes }));

            var persons = Run<GetPersonsCommandResult>(new GetPersonsCommand()).Persons;
            Assert.Equal(new[] { "Anna", "Bob" }, persons.Values.Select(p => p.LastName).OrderBy(n => n));
            Assert.Equal(new[] { guests.Id }, persons[ann.Id].Groups.Select(g => g.Id));

            // Only Ann's face is like Ann's photo.
            var similar = Run<FindSimilarRecordsCommandResult>(new FindSimilarRecordsCommand(new[] { annPatterns.Array[0].BinaryIndex }, 90));
            Assert.Equal(new[] { ann.Id }, similar.SimilarRecordsIds);

            Run<FaceCommandResult>(new RemovePersonsCommand(new List<Guid> { ann.Id }));
            Run<FaceCommandResult>(new RemoveGroupsCommand(new List<Guid> { guests.Id }));
            Assert.Equal(new[] { bob.Id }, Run<GetPersonsCommandResult>(new GetPersonsCommand()).Persons.Keys);
            Assert.DoesNotContain(Run<GetGroupsCommandResult>(new GetGroupsCommand()).Groups, g => g.Id == guests.Id);

            // A backup is a copy of the database file beside it.
            Assert.True(DatabaseBackup.BackupDatabase(new GeneralSettings(), _module.Database));
            Assert.Single(Directory.GetFiles(_sdk, "db1_faces.fdb.*.backup"));
        }

        /// <summary>
        /// The archive's face events of one channel, searched as the archive does.
        /// </summary>
        private class FaceArchive : Gardalor.Common.IArchiveService
        {
            public readonly Guid Channel;
            public readonly List<FaceDetectedNotifyEvent> Events = new List<FaceDetectedNotifyEvent>();
            public bool Down;

            public FaceArchive(Guid channel)
            {
                Channel = channel;
            }

            private class Stored : IArchiveEvent
            {
                public Guid ChannelId { get; set; }
                public EventCategories EventCategory => EventCategories.Info;
                public RawEvent RawEvent { get; set; }
                public int Compare(object x, object y) => 0;
                public int CompareTo(object obj) => 0;
            }

            public System.ComponentModel.ISite Site { get; set; }
            public event EventHandler Disposed;
            public void Dispose() => Disposed?.Invoke(this, EventArgs.Empty);
            public List<Gardalor.Common.ChannelFilter> FindRecords(bool? isActive, bool includeHidden) => new List<Gardalor.Common.ChannelFilter>();
            public List<Gardalor.Archiving.RawChannelInfo> GetChannelInfos(Guid? channelId) => new List<Gardalor.Archiving.RawChannelInfo> { new Gardalor.Archiving.RawChannelInfo(Channel, "Entrance", "127.0.0.1") };

            public Gardalor.Archiving.FindSpecialEventsResult FindSpecialEvents(Gardalor.Common.FindSpecialEventsRequest r)
            {
                var found = Events.Where(e => r.SelectedEventTypeId == typeof(FaceDetectedNotifyEvent).GUID && (r.SelectedChannels == null || r.SelectedChannels.Items.Contains(Channel))
                    && (r.StartTime == null || e.EventTime >= r.StartTime) && (r.FinishTime == null || e.EventTime <= r.FinishTime));
                // A search from the end gives the newest first, as the archive's does.
                found = r.IsSearchFromBegin ? found.OrderBy(e => e.EventTime) : found.OrderByDescending(e => e.EventTime);
                return new Gardalor.Archiving.FindSpecialEventsResult(null, found.Skip(r.Offset).Take(r.Limit).Select(e => (IArchiveEvent)new Stored { ChannelId = Channel, RawEvent = e }).ToArray());
            }

            public Gardalor.Archiving.FindSpecialEventsResult FindSpecialEventsPaged(Gardalor.Common.FindSpecialEventsRequest r) => Down ? throw new TimeoutException() : FindSpecialEvents(r);

            public bool TryGetFrame(Guid channelId, DateTime time, out int width, out int height, out int format, out int stride, out byte[] data, out DateTime? frameTime, Gardalor.Archiving.ArchiveFrameSearchDirection direction)
            {
                width = height = format = stride = 0;
                data = null;
                frameTime = null;
                return false;
            }

            public System.Threading.Tasks.Task<Gardalor.Archiving.FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(Gardalor.Common.FindUnifiedLogEventsRequest request) => throw new NotSupportedException();
        }

        /// <summary>
        /// A thermal camera that reads 38 °C at one time and 36.6 °C otherwise.
        /// </summary>
        private class Thermal : TemperatureSensor
        {
            public DateTime Hot;

            public override double GetTemperature(DateTime timeUtc, System.Windows.Rect place) => timeUtc == Hot ? 38.0 : 36.6;
        }

        [Fact]
        public void ArchivedFaceEventsGiveTheFaceSearchAndTheScheduledReports()
        {
            var archive = new FaceArchive(_channel);
            var t0 = DateTime.UtcNow.AddMinutes(-10);
            // The debug switch: an FRDEBUG file in the server's folder (first line: the output folder) makes the module send its face trajectories.
            File.WriteAllText("FRDEBUG", Path.Combine(_sdk, "debug"));
            TestModule module;
            try { module = StartModule(archive, RemoteTaskBase.ServerRole.Main, new Thermal { Hot = t0 }); }
            finally { File.Delete("FRDEBUG"); }
            var patterns = Patterns(Blue);
            var index = Run<FindFaceDataCommandResult>(new FindFaceDataCommand(patterns.Array[0])).FaceData.Index;
            var shift = new FaceGroup(Guid.NewGuid(), "", "Night shift", 0x00ff00);
            Run<FaceCommandResult>(new AddGroupsCommand(new List<FaceGroup> { shift }));
            var person = new FaceRecord { FirstName = "John", LastName = "Smith", Groups = new List<FaceGroup> { shift } };
            Run<FaceCommandResult>(new AddPersonCommand(person, patterns, new List<byte[]> { index }));

            // The module's face events of two frames go to the archive; the first face is too warm (37.5 °C and up).
            module.ProcessFrame(Frame(Blue, t0), new FrameInfo(), new TaskContext());
            module.ProcessFrame(Frame(Green, t0.AddSeconds(1)), new FrameInfo(), new TaskContext());
            lock (_events)
                archive.Events.AddRange(_events.OfType<FaceDetectedNotifyEvent>());
            Assert.Equal(2, archive.Events.Count);
            Assert.Equal(38.0, archive.Events[0].TemperatureDegreesCelsius);
            lock (_events)
                Assert.Equal(38.0, _events.OfType<FaceHighTemperatureAlarm>().Single().TemperatureDegreesCelsius);
            lock (_events)
                Assert.Equal(2, _events.OfType<DebugTrajEvent>().Count());
            Assert.True(Directory.Exists(Path.Combine(_sdk, "debug")));

            // Find face: the archived events whose face is like the photo.
            var found = Run<FindFaceCommandResult>(new FindFaceCommand(index, 10, t0.AddMinutes(-1), t0.AddMinutes(1), false, new List<Guid> { _channel }, 90));
            Assert.Equal(new[] { t0 }, found.Faces.Select(f => f.RawEvent.EventTime));
            // One match a page: the next page, from where the first stopped, finds the later match.
            module.ProcessFrame(Frame(Blue, t0.AddSeconds(2)), new FrameInfo(), new TaskContext());
            lock (_events)
                archive.Events.Add(_events.OfType<FaceDetectedNotifyEvent>().Last());
            var first = Run<FindFaceCommandResult>(new FindFaceCommand(index, 1, t0.AddMinutes(-1), t0.AddMinutes(1), false, new List<Guid> { _channel }, 90));
            var next = Run<FindFaceCommandResult>(new FindFaceCommand(index, 1, first.LastIntervalStartUtc, first.LastIntervalEndUtc, false, new List<Guid> { _channel }, 90));
            Assert.Equal(new[] { t0, t0.AddSeconds(2) }, first.Faces.Concat(next.Faces).Select(f => f.RawEvent.EventTime));
            // Newest first: the first page has the later match, the next the earlier one.
            first = Run<FindFaceCommandResult>(new FindFaceCommand(index, 1, t0.AddMinutes(-1), t0.AddMinutes(1), true, new List<Guid> { _channel }, 90));
            next = Run<FindFaceCommandResult>(new FindFaceCommand(index, 1, first.LastIntervalStartUtc, first.LastIntervalEndUtc, true, new List<Guid> { _channel }, 90));
            Assert.Equal(new[] { t0.AddSeconds(2), t0 }, first.Faces.Concat(next.Faces).Select(f => f.RawEvent.EventTime));

            // The scheduled reports of the period: the HTML table and the CSV list the channel's faces.
            var settings = new FaceRecognitionScheduledReportSettings(false, new FaceGroup[0])
            {
                Period = new Gardalor.ScheduledReports.Common.ReportPeriod(t0.AddMinutes(5), TimeSpan.FromHours(1)),
                ChannelIds = new List<Guid> { _channel },
                Intervals = new List<Gardalor.Action_.TimeInterval> { new Gardalor.Action_.TimeInterval(DateTime.MinValue, DateTime.MinValue.AddDays(1).AddTicks(-1)) },
                ScheduledReportType = Gardalor.ScheduledReports.ScheduledReportType.Table
            };
            var html = Assert.IsType<Gardalor.ScheduledReports.ReportResults.HtmlTableReportResult>(module.GenerateReportAsync(settings, CancellationToken.None).Result);
            Assert.Contains("Smith", html.HtmlFormattedStrings.Single());
            settings.ScheduledReportType = Gardalor.ScheduledReports.ScheduledReportType.Csv;
            var csv = Assert.IsType<Gardalor.ScheduledReports.ReportResults.CsvReportResult>(module.GenerateReportAsync(settings, CancellationToken.None).Result);
            Assert.Equal("Entrance", csv.CsvReports.Single().CameraName);
            Assert.Contains("Smith", csv.CsvReports.Single().CsvString);

            // Only the recognised faces of a selected group whose name has a space.
            settings.ShowOnlyRecognizedFaces = true;
            settings.Groups.Add(shift);
            Assert.Contains("Smith", Assert.IsType<Gardalor.ScheduledReports.ReportResults.CsvReportResult>(module.GenerateReportAsync(settings, CancellationToken.None).Result).CsvReports.Single().CsvString);
            settings.ScheduledReportType = Gardalor.ScheduledReports.ScheduledReportType.Table;
            Assert.Contains("Smith", Assert.IsType<Gardalor.ScheduledReports.ReportResults.HtmlTableReportResult>(module.GenerateReportAsync(settings, CancellationToken.None).Result).HtmlFormattedStrings.Single());
        }

        [Fact]
        public void TheVisitorReportCountsTheArchivedFacesPerStepAndTheUniqueVisitorsOfTheSelectedGroups()
        {
            var archive = new FaceArchive(_channel);
            StartModule(archive);
            var guests = new FaceGroup(Guid.NewGuid(), "", "Guests", 0x00ff00);
            Run<FaceCommandResult>(new AddGroupsCommand(new List<FaceGroup> { guests }));
            var photo = Patterns(Blue);
            var annIndex = Run<FindFaceDataCommandResult>(new FindFaceDataCommand(photo.Array[0])).FaceData.Index;
            var ann = new FaceRecord { LastName = "Ann", Groups = new List<FaceGroup> { guests } };
            Run<FaceCommandResult>(new AddPersonCommand(ann, photo, new List<byte[]> { annIndex }));
            var strangerIndex = Run<FindFaceDataCommandResult>(new FindFaceDataCommand(Patterns(Green).Array[0])).FaceData.Index;
            // The report reads the persons' stored indexes, which the module's cache loads from the database when it starts.
            _module.Dispose();
            StartModule(archive);

            // The archive: Ann (recognised, a woman of 25) twice and a stranger (unknown, a man of 50) in the first hour, each once in the second.
            var t0 = new DateTime(2026, 3, 2, 10, 0, 0, DateTimeKind.Utc);
            FaceDetectedNotifyEvent Face(int minute, bool isAnn, FaceEmotion emotion) => new FaceDetectedNotifyEvent(t0.AddMinutes(minute),
                isAnn ? ann.Id : Guid.NewGuid(), "", isAnn, isAnn ? "Ann" : null, null, null, null, null, new System.Windows.Rect(0.1, 0.1, 0.2, 0.2),
                isAnn ? annIndex : strangerIndex, 0.9, isAnn ? 25 : 50, isAnn ? FaceGender.Female : FaceGender.Male, null, emotion, 0.8, Guid.NewGuid(), false, false);
            archive.Events.AddRange(new[] { Face(5, true, FaceEmotion.Happiness), Face(20, true, FaceEmotion.Happiness), Face(30, false, FaceEmotion.Sadness),
                Face(60, true, FaceEmotion.Neutral), Face(80, false, FaceEmotion.Sadness) });
            BuildVisitorReportCommand Command(params FaceGroup[] groups) => new BuildVisitorReportCommand(t0, t0.AddHours(2),
                new List<Guid> { _channel }, SelectedTimeStep.Hour, new Dictionary<SelectedAgeRangeUpperValue, bool>(), SelectedGender.Both,
                SelectedEmotion.Positive | SelectedEmotion.Neutral | SelectedEmotion.Negative, groups.ToList(), Guid.NewGuid(), false);
            BuildVisitorReportCommandResult Report(params FaceGroup[] groups) => Run<BuildVisitorReportCommandResult>(Command(groups));

            var all = Report();
            Assert.Equal(new[] { 3, 2 }, all.VisitorsCounts);
            Assert.Equal(new[] { 2, 2 }, all.UniqueVisitorsCounts);
            Assert.Equal(3, all.GenderCounts[FaceGender.Female]);
            Assert.Equal(1, all.UniqueGenderCounts[FaceGender.Male]);
            Assert.Equal(2, all.AgeCounts[SelectedAgeRangeUpperValue.Senior]);
            Assert.Equal(1, all.UniqueAgeCounts[SelectedAgeRangeUpperValue.Adult]);
            Assert.Equal(2, all.EmotionCounts[SelectedEmotion.Positive]);
            Assert.Equal(1, all.UniqueEmotionCounts[SelectedEmotion.Negative]);
            Assert.Equal(1.0, all.CurrentProgress);
            Assert.False(all.IsReportBuildingExecuting);

            // With the group selected only Ann's face counts.
            var guestsOnly = Report(guests);
            Assert.Equal(new[] { 2, 1 }, guestsOnly.VisitorsCounts);
            Assert.Equal(new[] { 1, 1 }, guestsOnly.UniqueVisitorsCounts);

            // With the archive out of reach the report says it failed.
            archive.Down = true;
            Assert.True(Assert.IsType<BuildVisitorReportCommandResult>(_module.ExecuteCommand(Command())).IsCommandFail);

            // A module whose face database can't be made answers the report with a failed report.
            _module.Dispose();
            StartModule(archive, folder: Path.Combine(_sdk, "missing"));
            Assert.True(Assert.IsType<BuildVisitorReportCommandResult>(_module.ExecuteCommand(Command())).IsModuleLoadingFail);
        }

        [Fact]
        public void AWorkerForwardsTheFacesItFindsAndTheMainServerRecognisesThem()
        {
            var main = StartModule();
            var patterns = Patterns(Blue);
            var index = Run<FindFaceDataCommandResult>(new FindFaceDataCommand(patterns.Array[0])).FaceData.Index;
            var person = new FaceRecord { LastName = "Smith" };
            Run<FaceCommandResult>(new AddPersonCommand(person, patterns, new List<byte[]> { index }));

            // The worker keeps no database: it sends the faces of a frame on, and nothing for a frame without faces.
            using (var worker = StartModule(null, RemoteTaskBase.ServerRole.Worker))
            {
                worker.ProcessFrame(Frame(Blue, DateTime.UtcNow), new FrameInfo(), new TaskContext());
                worker.ProcessFrame(new FaceTemplate(10, 10, new byte[300], DateTime.UtcNow, 0, 30), new FrameInfo(), new TaskContext());
            }
            FaceDetectedIndexiesNotifyEvent found;
            lock (_events)
                found = _events.OfType<FaceDetectedIndexiesNotifyEvent>().Single();
            Assert.Empty(_events.OfType<FaceDetectedNotifyEvent>());

            // The main server takes the worker's event and recognises the face.
            Assert.Null(main.ExecuteCommand(new Gardalor.Analysis.ProcessEventFromVideoAnalyticsServerCommand(found)));
            lock (_events)
                Assert.Equal(person.Id, _events.OfType<FaceDetectedNotifyEvent>().Single(e => e.IsIdentified).FaceId);
        }
    }
}