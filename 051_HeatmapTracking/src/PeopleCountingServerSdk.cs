// What 051 calls from its host: the plug-in descriptor and host (029's contract under the
// names 051 calls), the report-generating analysis module base on the 029 analyst contract and the
// pipeline types it passes (frame with its time, the frame processor's regions, settings), the
// channel host's archive and configuration reader, the tracker the single-people counter runs,
// the CSV saving helpers (over 049's file namer and CSV header), the scheduled report (049's
// service and capability), logs, the gray frame resizer and a few small names.
global using PluginInfoBase = PluginContracts.IPluginDescriptor;
global using PluginHost = PluginContracts.IPluginRegistrar;
global using AddLocalizationKeyAttribute = PluginContracts.AnalystNameKeyAttribute;
global using ConfigGardalorModuleAttribute = PluginContracts.ChannelAnalystAttribute;
global using FrameSource = PluginContracts.FrameProcessor;
global using ArchiveSearcher = Gardalor.Common.IArchiveService;
global using ArchiveQuery = Gardalor.Common.FindSpecialEventsRequest;
global using ArchiveSession = PluginContracts.IPluginsConfigReader;
global using ChannelHandle = Gardalor.Common.INamedEntity;
global using Detection = NeuralInference.Detection;
global using DateTimeFlowStatistics = CydaTra.Stat.DateTimeFlowStatistics;
global using AnalysisEngine;
global using PluginContracts;
global using ShortSize = Analysis.Bricks.Interop.ShortSize;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Abstractions;
using AppServices;
using CommonTools.Algorithms.Tracking;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Archiving;
using Gardalor.ScheduledReports;
using PeopleCounting.Common;
using PeopleCountingPlugin;


namespace HeatmapTracking
{
    /// <summary>
    /// A channel frame as the analysis module gets it: the picture (24-bit, or 8-bit gray after
    /// FrameResizer) with the frame's time.
    /// </summary>
    public class AnalysisContext : ImageFrame
    {
        private readonly DateTime _time;
        private readonly PixelFormat _format;

        public AnalysisContext(int width, int height, int stride, byte[] data, DateTime time, PixelFormat format = PixelFormat.Format24bppRgb)
            : base(width, height, stride, data)
        {
            _time = time;
            _format = format;
        }

        public AnalysisContext(ImageFrame frame, DateTime time)
            : this(frame.yWRJBfJAlO0(), frame.fieJBZUDgb3(), frame.vnVJB0quWTK(), frame.R0yJBAGeUJZ(), time)
        {
        }

        public DateTime GetFrameTime() => _time;

        public DateTime GetTimestamp() => _time;

        public DateTime bVgJBiyYhJW() => _time;

        public int GetWidth() => yWRJBfJAlO0();

        public int GetHeight() => fieJBZUDgb3();

        public int GetStride() => vnVJB0quWTK();

        public byte[] GetData() => R0yJBAGeUJZ();

        public PixelFormat GetPixelFormat() => _format;
    }

    /// <summary>
    /// The output a module may draw into for a frame.
    /// </summary>
    public class FrameOutput : AnalystOutput
    {
    }

    /// <summary>
    /// Where the module runs: a main server counts, a node only forwards its raw counts.
    /// </summary>
    public enum ServerRole
    {
        Server,
        Node
    }

    /// <summary>
    /// The module's run specification: the process it runs in and the server's role.
    /// </summary>
    public class ModuleSpecifications
    {
        public int ProcessId = Process.GetCurrentProcess().Id;
        public ServerRole Role = ServerRole.Server;
    }

    /// <summary>
    /// The channel's stored analyst settings (channel settings; general settings when stored).
    /// </summary>
    public class SettingsProvider
    {
        public object ChannelSettings;
        public object GeneralSettings;
    }

    /// <summary>
    /// An analysis area of the channel, on its grid: columns (vbwJ7eGwduP) and rows (svdJ7ZK5Adh).
    /// </summary>
    public class AnalysisArea
    {
        private readonly int _columns;
        private readonly int _rows;

        public AnalysisArea(int columns, int rows)
        {
            _columns = columns;
            _rows = rows;
        }

        public int vbwJ7eGwduP() => _columns;

        public int svdJ7ZK5Adh() => _rows;
    }

    public class ChannelAnalysisAreas
    {
        public List<AnalysisArea> Areas = new List<AnalysisArea>();
    }

    /// <summary>
    /// What a module is configured with: its run specification, the channel's stored settings and
    /// its analysis areas. The host names no areas, so the whole frame on the counter's 160x120
    /// analysis grid is the one area.
    /// </summary>
    public class FrameContext
    {
        public FrameContext(AnalystInitialisation initialisation)
        {
            SettingsProvider.ChannelSettings = initialisation?.StoredSettings.Settings;
            bgNJV8U245m.Areas.Add(new AnalysisArea(160, 120));
        }

        public ModuleSpecifications ModuleSpecifications { get; } = new ModuleSpecifications();

        public SettingsProvider SettingsProvider { get; } = new SettingsProvider();

        public readonly ChannelAnalysisAreas bgNJV8U245m = new ChannelAnalysisAreas();
    }

    /// <summary>
    /// The channel host's services for a module: the archive it searches and the configuration
    /// reader (channel names). None unless set (ChannelHostArchive.SetArchive); the server gives the archive through 029's host.
    /// </summary>
    public class ReportContext
    {
        private readonly AnalystHost _host;

        public ReportContext(AnalystHost host)
        {
            _host = host;
        }

        public ArchiveSearcher GetArchiveSearcher() => _host.GetArchive();

        public ArchiveSession GetDatabase() => _host.GetConfigurationReader();

        /// <summary>
        /// The channel host itself (given to the tracker).
        /// </summary>
        public AnalystHost CrD57UxqY24() => _host;
    }

    public static class ChannelHostArchive
    {
        private class Services
        {
            public ArchiveSearcher Archive;
            public ArchiveSession Configuration;
        }

        private static readonly ConditionalWeakTable<AnalystHost, Services> All = new ConditionalWeakTable<AnalystHost, Services>();

        public static void SetArchive(this AnalystHost host, ArchiveSearcher archive, ArchiveSession configuration)
        {
            var services = All.GetValue(host, h => new Services());
            services.Archive = archive;
            services.Configuration = configuration;
        }

        /// <summary>The archive set here, else the one the server gives the channel host (029 ChannelHostConfiguration.SetArchive).</summary>
        public static ArchiveSearcher GetArchive(this AnalystHost host) => host == null ? null : All.GetValue(host, h => new Services()).Archive ?? host.GetArchiveService();

        /// <summary>The reader set here, else the channels of the system configuration the server gives the channel host.</summary>
        public static ArchiveSession GetConfigurationReader(this AnalystHost host) => host == null ? null
            : All.GetValue(host, h => new Services()).Configuration ?? (host.GetSystemConfiguration() is Gardalor.Common.ISystemConfiguration system ? new SystemChannels(system) : null);

        /// <summary>The channels of the server's system configuration (029 ISystemConfiguration.FindChannel) as the module reads them.</summary>
        private sealed class SystemChannels : ArchiveSession
        {
            private readonly Gardalor.Common.ISystemConfiguration _system;

            public SystemChannels(Gardalor.Common.ISystemConfiguration system) => _system = system;

            public ChannelHandle FindChannel(Guid channelId) => _system.FindChannel(channelId);
        }
    }

    /// <summary>
    /// The settings a client applies to the module's channel.
    /// </summary>
    public class SettingsRequest
    {
    }

    public class SettingsResult
    {
        public object ChannelSettings;
    }

    /// <summary>
    /// The people counter's settings common to all channels: the counter reset and the counting zones.
    /// </summary>
    [Serializable]
    public class GeneralSettings
    {
        public CntResetPeriodType CountingPeriodType { get; set; }
        public DateTime ZeroCountingTime { get; set; } = DateTime.Today;
        public List<PeopleCountingZone> CountingZones { get; set; } = new List<PeopleCountingZone>();
    }

    /// <summary>
    /// The length of a counting period (0 = counters are never reset).
    /// </summary>
    public class CntResetPeriod
    {
        public CntResetPeriod(CntResetPeriodType type)
        {
            switch (type)
            {
                case CntResetPeriodType.T12hour: Period = TimeSpan.FromHours(12); break;
                case CntResetPeriodType.T24hour: Period = TimeSpan.FromDays(1); break;
                case CntResetPeriodType.Week: Period = TimeSpan.FromDays(7); break;
                default: Period = TimeSpan.Zero; break;
            }
        }

        public TimeSpan Period { get; }
    }

    /// <summary>
    /// A video analysis module that keeps data for reports, on the 029 analyst contract: the host's
    /// initialisation configures it for the channel, each frame comes with its time (the time it
    /// reaches the module when the host gives none) and the frame processor's regions, its events
    /// go out through the host's handler.
    /// </summary>
    public abstract class ReportPluginBase : VideoAnalyst
    {
        protected Gardalor.Action_.GenerateEventDelegate eventHandler;
        private ServerRole _role;
        private int _processId;

        protected ReportPluginBase()
        {
            eventHandler = (e, alarm) => RaiseAnalystEvent?.Invoke(e, alarm);
        }

        protected void InitBaseModule(int processId)
        {
            _processId = processId;
        }

        protected ServerRole GetServerRole() => _role;

        public abstract bool UsesFlowCounter();

        public abstract TimeSpan GetFrameInterval();

        public abstract bool IsReportable();

        public abstract void Configure(Guid channelGuid, ReportContext reportContext, FrameContext frameContext);

        public abstract void ProcessFrame(AnalysisContext analysisContext, FrameSource frameSource, FrameOutput frameOutput);

        public abstract object HandleCommand(object par);

        public abstract SettingsResult ApplySettings(Guid channelGuid, SettingsRequest request, SettingsResult settings);

        public override void Initialise(Guid id, AnalystHost host, AnalystInitialisation initialisation)
        {
            var frameContext = new FrameContext(initialisation);
            _role = frameContext.ModuleSpecifications.Role;
            Configure(id, new ReportContext(host), frameContext);
        }

        public override void ProcessFrame(ImageFrame frame, FrameProcessor processor, AnalystOutput output) =>
            ProcessFrame(frame as AnalysisContext ?? new AnalysisContext(frame, DateTime.UtcNow), processor, output as FrameOutput ?? new FrameOutput());

        public override AnalystOutputConfiguration ConfigureOutput(Guid id, AnalystOutputRequest request, AnalystOutputConfiguration output) => output;
    }

    /// <summary>
    /// Registrations the server module makes besides its analyst: the events it raises that 049's
    /// descriptor does not register (a node's raw counts for the server, the counted people's size).
    /// </summary>
    public static class PluginRegistrar
    {
        public static readonly EventRegistration PeopleCountingAMChangeBehaviour =
            new EventRegistration(typeof(PeopleCountedNotifyEvent), typeof(PeopleCountingClusterSizeEvent));

        public class EventRegistration
        {
            private readonly Type[] _eventTypes;

            public EventRegistration(params Type[] eventTypes)
            {
                _eventTypes = eventTypes;
            }

            public void RegisterOn(PluginHost host)
            {
                foreach (var type in _eventTypes)
                    host.RegisterEventType(type);
            }
        }
    }

    /// <summary>
    /// The module's log (the server's "PeopleCounting" log).
    /// </summary>
    public class AppLog
    {
        private static readonly AppLog Instance = new AppLog();
        private readonly ComponentLogger _log = Logger.GetLogger("PeopleCounting");

        public static AppLog GetInstance() => Instance;

        public static AppLog GetCurrent() => Instance;

        public void Error(Exception e, string message) => _log.Error(e, message);

        public void HandleError(Exception e, string message) => _log.Error(e, message);

        public void WriteWarningMessage(string message) => _log.Warn(message);

        public void WriteDebugMessage(string message)
        {
            if (Logger.IsDebugEnabled())
                _log.Info(message);
        }
    }

    /// <summary>
    /// Frame-rate reports of a channel, written to the log of its name.
    /// </summary>
    public class ReportWriter
    {
        private readonly ComponentLogger _log;

        public ReportWriter(string name)
        {
            _log = Logger.GetLogger(name);
        }

        public void ReportPerfomance(string text) => _log.Info(text);
    }

    public static class ReportWriterFactory
    {
        public static ReportWriter Create(string name) => new ReportWriter(name);
    }

    /// <summary>
    /// Turns a channel picture (24-bit BGR, or 8-bit gray) into an 8-bit gray picture of the given
    /// size: each target pixel is the luma of the source pixel under its centre.
    /// </summary>
    internal class FrameResizer
    {
        private static readonly FrameResizer Instance = new FrameResizer();

        public static FrameResizer GetInstance() => Instance;

        public AnalysisContext Resize(AnalysisContext frame, Size size, Gardalor.IppScaleQuality quality)
        {
            var source = frame.GetData();
            var gray = frame.GetPixelFormat() == PixelFormat.Format8bppIndexed;
            var result = new byte[size.Width * size.Height];
            for (var y = 0; y < size.Height; y++)
            {
                var sy = (int)((y + 0.5) * frame.GetHeight() / size.Height);
                for (var x = 0; x < size.Width; x++)
                {
                    var sx = (int)((x + 0.5) * frame.GetWidth() / size.Width);
                    var offset = sy * frame.GetStride() + (gray ? sx : 3 * sx);
                    result[y * size.Width + x] = gray
                        ? source[offset]
                        : (byte)m7PtxAxH3O98Jrwsbct.LumaConverter.ToLuma(source[offset + 2], source[offset + 1], source[offset], 0);
                }
            }
            return new AnalysisContext(size.Width, size.Height, size.Width, result, frame.GetFrameTime(), PixelFormat.Format8bppIndexed);
        }
    }

    public static class PointConverter
    {
        /// <summary>
        /// A point in frame fractions as pixels of a picture of the given size.
        /// </summary>
        public static ShortPoint Denormalize(FloatPoint point, int width, int height) =>
            new ShortPoint { X = (short)(point.X * width), Y = (short)(point.Y * height) };
    }

    /// <summary>
    /// Builds the searches of the archive over a list of channels.
    /// </summary>
    public static class ArchiveFilters
    {
        public static Gardalor.SelectedItemsStrict<Guid> FromItems(List<Guid> channelIds) => Gardalor.SelectedItemsStrict<Guid>.CreateStrictSelective(channelIds);

        public static Gardalor.SelectedItemsStrict<Guid> TmrJBNycErW(List<Guid> channelIds) => FromItems(channelIds);
    }

    public static class ArchiveSearcherExtensions
    {
        public static FindSpecialEventsResult FindEvents(this ArchiveSearcher searcher, ArchiveQuery query) => searcher.FindSpecialEvents(query);

        public static FindSpecialEventsResult Lpx5b3xTBem(this ArchiveSearcher searcher, ArchiveQuery query) => searcher.FindSpecialEvents(query);
    }

    /// <summary>
    /// 049's scheduled report service for the module (the channel's id names the report).
    /// </summary>
    public class ReportServiceFactory
    {
        public static ReportServiceFactory Create() => new ReportServiceFactory();

        public Task<IScheduledReportResult> GenerateReportAsync(IScheduledReportSettings settings, ArchiveSearcher archive, Guid channelId, CancellationToken ct) =>
            ScheduledReportService.GetInstance().RunReportAsync(settings, archive, channelId, ct);
    }

    /// <summary>
    /// 049's report capability under the name 051 calls.
    /// </summary>
    public class ReportCapability : ScheduledReportCapability
    {
    }

    /// <summary>
    /// The counts of one saved period (or the counters they are the difference of): people in, out,
    /// their balance, and the time.
    /// </summary>
    public struct CountSnapshot
    {
        public DateTime Timestamp;
        public long InCount;
        public long OutCount;
        public long Balance;
    }

    /// <summary>
    /// The rows of the counts CSV files: 049's header (time, in, out, balance as the variant
    /// shows them) and a row per period; files are named after the channel.
    /// </summary>
    public class CountsCsvWriter
    {
        private readonly CounterCsvWriter _header;
        private readonly PeopleCountingVariant _variant;

        public CountsCsvWriter(Guid channelId, PeopleCountingVariant variant, ArchiveSession session)
        {
            _header = new CounterCsvWriter(channelId, variant, session);
            _variant = variant;
        }

        public string GetFileNamePrefix() => _header.GetChannelName();

        public void WriteHeader(StringBuilder sb) => _header.AppendHeader(sb);

        public void WriteRows(StringBuilder sb, List<CountSnapshot> rows)
        {
            foreach (var row in rows)
            {
                sb.Append(row.Timestamp.ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture)).Append(';');
                if (_variant != PeopleCountingVariant.OutOnly)
                    sb.Append(row.InCount).Append(';');
                if (_variant != PeopleCountingVariant.InOnly)
                    sb.Append(row.OutCount).Append(';');
                if (_variant == PeopleCountingVariant.InOut)
                    sb.Append(row.Balance).Append(';');
                sb.Append(Environment.NewLine);
            }
        }
    }

    /// <summary>
    /// 049's counts file namer under the names 051 calls: the file of a period (an existing one
    /// when the folder has it), a new file for the next period, and whether a period has passed.
    /// </summary>
    public class CountFileRotator : ReportFileNamer
    {
        public CountFileRotator(PeopleCountingReportPeriodDuration period, string prefix, string folder)
            : base(period, prefix, folder)
        {
        }

        public string GetCurrentFileName(DateTime time) => GetFilePathForTime(time);

        public string GetNextFileName(DateTime time) => BuildNewFilePath(time);

        public static bool IsPeriodElapsed(DateTime now, DateTime last, PeopleCountingReportPeriodDuration period) => IsNewPeriod(last, now, period);
    }

    /// <summary>
    /// The tracker the single-people counter runs: each frame's detections (boxes in frame
    /// fractions) extend the nearest track whose last box centre is within a box size of
    /// theirs; the others start tracks. A track not extended for MaxMissedFrames frames is finished
    /// and handed out once by TakeFinishedTrajectories. GetRunningTrajectories gives the running tracks.
    /// </summary>
    public class TrackerEngine
    {
        public const int MaxMissedFrames = 5;

        private readonly List<Trajectory> _running = new List<Trajectory>();
        private readonly List<Trajectory> _finished = new List<Trajectory>();

        public TrackerEngine(bool useMosse, AnalystHost host, int minX, int minY)
        {
        }

        public void ProcessDetections(AnalysisContext frame, List<Detection> detections, object options)
        {
            var time = frame.GetFrameTime();
            var free = detections.Select(d => (System.Windows.Rect)d).ToList();
            foreach (var track in _running.ToList())
            {
                var last = track.Nodes[track.Nodes.Count - 1].ObjRect;
                var centre = new System.Windows.Point(last.X + last.Width / 2, last.Y + last.Height / 2);
                var reach = Math.Max(last.Width, last.Height);
                var nearest = free.OrderBy(r => Distance(r, centre)).Cast<System.Windows.Rect?>().FirstOrDefault();
                if (nearest.HasValue && Distance(nearest.Value, centre) <= reach)
                {
                    track.AddNode(new TrajectoryNode(nearest.Value, time, new TrackerObjectData(), false), false);
                    free.Remove(nearest.Value);
                    continue;
                }
                track.AddNode(null, true);
                if (track.FramesWithoutUpdate < MaxMissedFrames)
                    continue;
                track.IsFinished = true;
                _running.Remove(track);
                _finished.Add(track);
            }
            foreach (var rect in free)
            {
                var track = new Trajectory(Guid.NewGuid());
                track.AddNode(new TrajectoryNode(rect, time, new TrackerObjectData(), false), false);
                _running.Add(track);
            }
        }

        private static double Distance(System.Windows.Rect r, System.Windows.Point p) =>
            Math.Sqrt(Math.Pow(r.X + r.Width / 2 - p.X, 2) + Math.Pow(r.Y + r.Height / 2 - p.Y, 2));

        public IEnumerable<Trajectory> GetRunningTrajectories() => _running.ToList();

        public IEnumerable<Trajectory> TakeFinishedTrajectories()
        {
            var finished = _finished.ToList();
            _finished.Clear();
            return finished;
        }
    }
}

namespace PluginContracts
{
    internal static class FrameProcessorRegions
    {
        /// <summary>
        /// The number of regions found.
        /// </summary>
        public static int RegionCount(this FrameProcessor processor) => processor.Regions.Count;

        /// <summary>
        /// The region's box in grid cells.
        /// </summary>
        public static System.Windows.Rect GetCellBox(this ProcessorRegion region) =>
            new System.Windows.Rect(region.GetLeft(), region.GetTop(), region.GetRight() - region.GetLeft() + 1, region.GetBottom() - region.GetTop() + 1);
    }
}

namespace m7PtxAxH3O98Jrwsbct
{
    internal static class LumaConverter
    {
        /// <summary>
        /// The luma (BT.601) of a pixel.
        /// </summary>
        public static int ToLuma(int r, int g, int b, int a) => (299 * r + 587 * g + 114 * b) / 1000;
    }
}

namespace PluginTools
{
    internal static class LineCrossingDetector
    {
        /// <summary>
        /// Whether the move from a to b crosses (or reaches or leaves) the line from start to end: 0
        /// when it does not, 1 when it goes from the line's right towards its left (seen from start to
        /// end, y down), -1 the other way; the flow counter's first direction (flow towards the line's
        /// right is positive) is then the same walk. A move onto the line and the move off it on the
        /// other side both report the crossing (the caller counts such a pair once).
        /// </summary>
        public static int VectorMergingWithLine(System.Windows.Point a, System.Windows.Point b, System.Windows.Point start, System.Windows.Point end)
        {
            double Side(System.Windows.Point p) => (end.X - start.X) * (p.Y - start.Y) - (end.Y - start.Y) * (p.X - start.X);
            double Cross(System.Windows.Point p, System.Windows.Point q, System.Windows.Point r) => (q.X - p.X) * (r.Y - p.Y) - (q.Y - p.Y) * (r.X - p.X);
            var sideA = Side(a);
            var sideB = Side(b);
            if (Math.Sign(sideA) == Math.Sign(sideB))
                return 0;
            var crossStart = Math.Sign(Cross(a, b, start));
            if (crossStart != 0 && crossStart == Math.Sign(Cross(a, b, end)))
                return 0;
            return sideA - sideB > 0 ? 1 : -1;
        }
    }
}

namespace Tracking.Server
{
    internal static class Utils
    {
        /// <summary>
        /// Which net crossing of the counting line is an entry: length = the first direction,
        /// width = the second.
        /// </summary>
        public enum RequestMode
        {
            length,
            width
        }
    }
}

namespace Gardalor
{
    internal enum IppScaleQuality
    {
        Fast,
        Quality
    }
}

namespace ImageTools
{
    internal static class ImageUtils
    {
        /// <summary>
        /// A 24-bit bitmap of the picture (bytesPerPixel 1 = gray, 3 = BGR) with extraRows white
        /// rows below it.
        /// </summary>
        public static Bitmap ConvertAccordingBitmapFormat(int width, int height, byte[] data, int bytesPerPixel, int extraRows)
        {
            var bitmap = new Bitmap(width, height + extraRows, PixelFormat.Format24bppRgb);
            for (var y = 0; y < height + extraRows; y++)
                for (var x = 0; x < width; x++)
                {
                    if (y >= height)
                    {
                        bitmap.SetPixel(x, y, Color.White);
                        continue;
                    }
                    var offset = (y * width + x) * bytesPerPixel;
                    bitmap.SetPixel(x, y, bytesPerPixel == 1
                        ? Color.FromArgb(data[offset], data[offset], data[offset])
                        : Color.FromArgb(data[offset + 2], data[offset + 1], data[offset]));
                }
            return bitmap;
        }
    }
}
