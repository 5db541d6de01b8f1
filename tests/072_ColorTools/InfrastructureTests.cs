using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ColorTools;
using CommonTools;
using CommonTools.DataQueue;
using CommonTools.ScheduledReports;
using Gardalor;
using Gardalor.Action_;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.Common;
using Gardalor.ScheduledReports.ReportResults;
using Xunit;

namespace Tests.ColorToolsPart
{
    public class InfrastructureTests
    {
        [Fact]
        public void DataQueue_DropsAndDisposesOldestAndRaisesOverloadFlags()
        {
            var queue = new DataQueue<Item>(2, "072-group");
            var items = Enumerable.Range(0, 3).Select(i => new Item()).ToList();
            items.ForEach(queue.Enqueue);
            Assert.True(items[0].Disposed);
            Assert.True(queue.Overload && DataQueueBase<Item>.GroupOverloadFlags["072-group"]);
            Assert.Equal(1, queue.ShrinkedCnt);
            Assert.Equal(items.Skip(1), queue.DequeueAll());
            Assert.Null(queue.Dequeue());

            var bounded = new DataQueue<Item>(10, 1, null);
            bounded.Enqueue(new Item());
            bounded.Enqueue(new Item());
            Assert.Equal(1, bounded.EnqueuedCnt);
            bounded.Dispose();
            Assert.Null(bounded.DequeueAll());
        }

        [Fact]
        public void Binders_AllowListedTypesAndRejectOthers()
        {
            var safe = new SafeTypeBinder(null);
            var points = new List<Point> { new Point(1, 2) };
            using (var stream = new MemoryStream())
            {
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, points);
                stream.Position = 0;
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = safe };
                Assert.Equal(points, (List<Point>)formatter.Deserialize(stream));
            }
            Assert.Throws<InsecureTypeDetectedException>(() => safe.BindToType(typeof(FileInfo).Assembly.FullName, typeof(FileInfo).FullName));
            Assert.Throws<InsecureTypeDetectedException>(() => safe.BindToType(typeof(List<>).Assembly.FullName, "System.Collections.Generic.List`1[[System.IO.FileInfo, " + typeof(FileInfo).Assembly.FullName + "]]"));

            var windows = new WindowsTypeBinder();
            windows.BindToName(typeof(Point), out var assemblyName, out var typeName);
            Assert.Equal("WindowsBase, Version=4.0.0.0, Culture=neutral", assemblyName);
            Assert.Equal(typeof(Point), windows.BindToType(assemblyName, typeName));
        }

        [Fact]
        public void ReplicationEngine_CopiesRemoteRecordsAndDeletesLocalOnes()
        {
            var t = new DateTime(2026, 3, 1, 12, 0, 0);
            Record a = new Record(t.AddHours(1)), b = new Record(t.AddHours(2)), c = new Record(t.AddHours(3)), d = new Record(t);
            var remote = new MemoryStore(a, b, c);
            var local = new MemoryStore(new Record(a.Key, a.Time), d);
            Source localSource = new Source(), remoteSource = new Source();
            var provider = new Provider { Stores = { [localSource] = local, [remoteSource] = remote } };
            var log = new Log();
            var engine = new ReplicationEngine(provider, localSource, remoteSource, log, Guid.NewGuid());
            var completed = new ManualResetEventSlim();
            engine.AddCompletedHandler(completed.Set);
            engine.Start();
            var passed = completed.Wait(20000);
            List<string> passLog;
            lock (log.Lines) passLog = log.Lines.ToList();
            Assert.True(passed, string.Join("\n", passLog));
            engine.Reset();

            // the engine's next pass may still be running: read the store under its lock
            List<Record> copied;
            lock (local.Records) copied = local.Records.ToList();
            Assert.Equal(new[] { a.Key, b.Key, c.Key }, copied.OrderBy(r => r.Time).Select(r => r.Key));
            Assert.DoesNotContain(passLog, l => l.StartsWith("ERROR"));

            // A store that fails while both sources run ends the pass as failed.
            local.Broken = true;
            var failed = new ManualResetEventSlim();
            engine.AddFailedHandler(failed.Set);
            engine.Start();
            Assert.True(failed.Wait(20000));
            engine.Reset();
            lock (log.Lines) Assert.Contains(log.Lines, l => l.StartsWith("ERROR [plates]: Error while collect repositories info"));
        }

        [Fact]
        public void ReportTexts_SummariseSettingsAndResultsNameTheirType()
        {
            var channel = Guid.NewGuid();
            var settings = new Settings
            {
                Period = new ReportPeriod(new DateTime(2026, 3, 3, 0, 0, 0, DateTimeKind.Utc), TimeSpan.FromDays(2)),
                Intervals = new List<TimeInterval>
                {
                    new TimeInterval(DateTime.MinValue.AddHours(8), DateTime.MinValue.AddHours(12)),
                    new TimeInterval(DateTime.MinValue.AddHours(11), DateTime.MinValue.AddHours(13)),
                }
            };
            var text = ReportTextFormatter.BuildTextSummary(settings, "Visitors", new Archive(channel), channel);
            Assert.StartsWith("Visitors" + Environment.NewLine + "For the last 2 days Channel Gate", text);
            Assert.EndsWith("Available intervals: 08:00-13:00", text);
            Assert.Contains("<b>Visitors.</b>", ReportTextFormatter.BuildHtmlSummary(settings, "Visitors"));
            Assert.Equal(PeriodType.Hour, PeriodHelper.GetPeriodType(TimeSpan.FromHours(36)));
            Assert.Equal(36u, PeriodHelper.GetPeriodCount(TimeSpan.FromHours(36)));

            Assert.Equal(new[] { ScheduledReportType.Csv, ScheduledReportType.Xlsx, ScheduledReportType.Table, ScheduledReportType.Chart },
                new IScheduledReportResult[]
                {
                    new CsvReportResult(new List<CsvReport> { new CsvReport("Gate", "a;b") }, text), new XlsxReportResult(new List<byte[]>(), text),
                    new HtmlTableReportResult(null, text), new ChartReportResult(null, text)
                }.Select(r => r.ReportType).ToArray());
        }

        [Fact]
        public void Helpers_QueryArchiveAndCheckAddressesNamesAndPolygons()
        {
            var channel = Guid.NewGuid();
            var archive = new Archive(channel);
            var frame = archive.FindVideoFrameAsync(channel, new DateTime(2026, 1, 1)).Result;
            Assert.Equal(new[] { 2, 1, 8, 5 }, new[] { frame.Width, frame.Height, frame.Stride, frame.Format });
            Assert.Null(archive.FindVideoFrameAsync(Guid.NewGuid(), DateTime.UtcNow).Result);
            Assert.Same(archive.Events, archive.FindSpecialEventsAsync(null).Result);

            Assert.True(EmailValidator.AreValidEmails("ops@example.com; a.b@mail.example.org, x@[10.0.0.1]"));
            Assert.False(EmailValidator.AreValidEmails("ops@example.com; nobody@"));
            Assert.Equal("ab", FileNameHelper.RemoveInvalidFileNameChars("a/b"));
            Assert.True(FileNameHelper.ContainsUnsafeCharacters("report*1"));
            var square = new[] { new Point(0, 0), new Point(4, 0), new Point(4, 4), new Point(0, 4) };
            Assert.True(GeometryHelper.IsPointInPolygon(new Point(2, 2), square));
            Assert.False(GeometryHelper.IsPointInPolygon(new Point(5, 2), square));
        }

        private sealed class Item : IReferencedData
        {
            public bool Disposed;
            public IReferencedData CreateReferencedCopy() => this;
            public void Dispose() => Disposed = true;
        }

        private sealed class Record : ITimestampSource
        {
            public Record(DateTime time) : this(new RecordKey(Guid.NewGuid(), Guid.NewGuid()), time) { }
            public Record(RecordKey key, DateTime time) { Key = key; Time = time; }
            public RecordKey Key { get; }
            public DateTime Time { get; }
            public IEntityKey GetTimestamp() => Key;
            public DateTime GetCurrentTime() => Time;
        }

        private sealed class MemoryStore : IRecordStore
        {
            public readonly List<Record> Records;
            public MemoryStore(params Record[] records) { Records = records.ToList(); }
            public bool Broken;
            public DateTime LastUpdated() => Broken ? throw new IOException("disk gone") : Records.Count == 0 ? DateTime.MinValue : Records.Max(r => r.Time);
            public int GetRecordsCount() => Records.Count;
            public IEnumerable<IEntityKey> ReadRecords() => Records.Select(r => (IEntityKey)r.Key).ToList();
            public void SaveRecords(IEnumerable<ITimestampSource> records) { lock (Records) Records.AddRange(records.Cast<Record>()); }
            public void UpdateRecords(IEnumerable<ITimestampSource> records)
            {
                lock (Records)
                    foreach (Record record in records)
                        Records[Records.FindIndex(r => r.Key.Equals(record.Key))] = record;
            }
            public void DeleteRecords(IEnumerable<IEntityKey> records) { lock (Records) Records.RemoveAll(r => records.Contains(r.Key)); }
            public int CountSince(DateTime since) => Records.Count(r => r.Time >= since);
            public IEnumerable<ITimestampSource> QueryRecords(DateTime dateTime, int offset, int count) =>
                Records.Where(r => r.Time >= dateTime).OrderBy(r => r.Time).Skip(offset).Take(count).ToList();
        }

        private sealed class Source : IFrameSource
        {
            public bool IsRunning() => true;
            public bool Resume() => true;
            public void Pause() { }
            public void Dispose() { }
        }

        private sealed class Provider : IStoreProvider
        {
            public readonly Dictionary<IFrameSource, IRecordStore> Stores = new Dictionary<IFrameSource, IRecordStore>();
            public IEnumerable<RepositoryInfo> GetItems() => new[] { new RepositoryInfo("plates", 1) };
            public IRecordStore OpenStore(string name, IFrameSource frameSource) => Stores[frameSource];
        }

        private sealed class Log : SerializationMarkers.ILogger
        {
            public readonly List<string> Lines = new List<string>();
            public void LogInfo(string message) { lock (Lines) Lines.Add(message); }
            public void LogDebug(string message) { lock (Lines) Lines.Add(message); }
            public void LogError(string message) { lock (Lines) Lines.Add("ERROR " + message); }
            public void LogException(Exception exception, string message) { lock (Lines) Lines.Add("ERROR " + message + ": " + exception); }
        }

        private sealed class Settings : IScheduledReportSettings
        {
            public ReportPeriod Period { get; set; }
            public ScheduledReportType ScheduledReportType { get; set; }
            public List<TimeInterval> Intervals { get; set; }
            public List<Guid> ChannelIds { get; set; }
            public bool IsValid() => true;
            public bool Equals(IScheduledReportSettings other) => ReferenceEquals(this, other);
        }

        /// <summary>An archive holding one 2x1 frame (stride 8, format 5) of one channel.</summary>
        private sealed class Archive : IArchiveService
        {
            private readonly Guid channel;
            public readonly FindSpecialEventsResult Events = new FindSpecialEventsResult();
            public Archive(Guid channel) { this.channel = channel; }
            public List<RawChannelInfo> GetChannelInfos(Guid? channelId) => new List<RawChannelInfo> { new RawChannelInfo(channel, "Gate", "127.0.0.1") };
            public FindSpecialEventsResult FindSpecialEvents(FindSpecialEventsRequest request) => Events;
            public bool TryGetFrame(Guid channelId, DateTime time, out int width, out int height, out int format, out int stride, out byte[] data, out DateTime? frameTime, ArchiveFrameSearchDirection direction = ArchiveFrameSearchDirection.Near)
            {
                bool found = channelId == channel;
                width = found ? 2 : 0; height = found ? 1 : 0; format = found ? 5 : 0; stride = found ? 8 : 0;
                data = found ? new byte[8] : null; frameTime = found ? time : (DateTime?)null;
                return found;
            }
            public List<ChannelFilter> FindRecords(bool? isActive, bool includeHidden) => throw new NotSupportedException();
            public FindSpecialEventsResult FindSpecialEventsPaged(FindSpecialEventsRequest request) => throw new NotSupportedException();
            public Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(FindUnifiedLogEventsRequest request) => throw new NotSupportedException();
            public void Dispose() { }
        }
    }
}
