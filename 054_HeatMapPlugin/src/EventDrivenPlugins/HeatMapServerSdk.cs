using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using PluginContracts;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using HeatMapCaching;
using MelteRo.Providing;
using HeatMaps.Logic;

// What 054 calls from its host: the event-driven analyst base on the server's analyst
// contract (029 RealTimeFrameProviderPlugin, which 045's AnalystFeeder runs), the motion frame it
// hands on, the host context, and the heat-map logic the plug-in calls (over 030's report side).
namespace EventDrivenPlugins
{
    /// <summary>
    /// Marks the plug-in's per-channel worker type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class PluginEntryAttribute : Attribute
    {
    }

    /// <summary>
    /// The localisation key of a worker's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string nameKey)
        {
            NameKey = nameKey;
        }

        public string NameKey { get; }
    }

    /// <summary>
    /// What the server gives a worker besides its settings: the system configuration (channels,
    /// plans, plug-in settings), the libraries (archive) and this server's role.
    /// </summary>
    public interface IHandlerContext
    {
        ISystemConfiguration GetConfiguration();

        LibInterface GetLibInterface();

        ServerRole GetServerRole();
    }

    public class HandlerContext : IHandlerContext
    {
        private readonly ISystemConfiguration _configuration;
        private readonly LibInterface _library;
        private readonly ServerRole _role;

        public HandlerContext(ISystemConfiguration configuration, LibInterface library, ServerRole role)
        {
            _configuration = configuration;
            _library = library;
            _role = role;
        }

        public ISystemConfiguration GetConfiguration() => _configuration;

        public LibInterface GetLibInterface() => _library;

        public ServerRole GetServerRole() => _role;
    }

    /// <summary>
    /// The server's libraries a worker reads through: the archive (events, frames).
    /// </summary>
    public class LibInterface
    {
        public LibInterface(IArchiveService archive)
        {
            Archive = archive;
        }

        public IArchiveService Archive { get; }
    }

    /// <summary>
    /// A plug-in's settings for a channel: the plug-in's general settings and the channel's own.
    /// </summary>
    public class FullPluginSettings
    {
        public object GeneralSettings;

        public object ChannelSpecificSettings;
    }

    /// <summary>
    /// Where the settings being passed through come from (the settings editor's context).
    /// </summary>
    public class PluginSettingsContext
    {
    }

    /// <summary>
    /// The preset a channel's worker runs with: its named parameters.
    /// </summary>
    public class PluginPreset
    {
        public Dictionary<string, string> Parameters = new Dictionary<string, string>();
    }

    /// <summary>
    /// A channel's resolved worker setup: its preset and its settings.
    /// </summary>
    public class PresetCommonDomainResult
    {
        public PluginPreset Preset = new PluginPreset();

        public FullPluginSettings Settings = new FullPluginSettings();
    }

    /// <summary>
    /// A frame's size, picture, time and rate as the worker gets them.
    /// </summary>
    public class FrameParams
    {
        private readonly DateTime _timeStamp;

        public FrameParams(int width, int height, object image, DateTime timeStamp, double frameRate, int index)
        {
            Width = width;
            Height = height;
            Image = image;
            _timeStamp = timeStamp;
            FrameRate = frameRate;
            Index = index;
        }

        public int Width { get; }

        public int Height { get; }

        public object Image { get; }

        public double FrameRate { get; }

        public int Index { get; }

        public DateTime GetTimeStamp() => _timeStamp;
    }

    /// <summary>
    /// A per-channel worker driven by the channel's frames and by commands, on the server's analyst
    /// contract: the server starts it with the channel's settings (a PresetCommonDomainResult,
    /// FullPluginSettings or the channel's own settings object) and feeds it the channel's frames;
    /// the moving objects' boxes of a frame become its motion grid (GridColumns x GridRows cells,
    /// each cell a box covers holds that object's number). Events go out through the server's
    /// event flow. The server gives it its system configuration and archive before the session
    /// starts, and hands it the plug-in commands clients send to it on the channel.
    /// </summary>
    public abstract class EventDrivenPluginCommonBase : RealTimeFrameProviderPlugin, IPluginCommandHandler, ISystemConfigurationConsumer, IArchiveConsumer
    {
        public const int GridColumns = 40;
        public const int GridRows = 30;

        /// <summary>
        /// The host's context for all workers (configuration, libraries, role): none and Solo unless a
        /// host sets it. The server gives each worker its system configuration and archive (UseSystemConfiguration, UseArchive).
        /// </summary>
        public static IHandlerContext HostContext = new HandlerContext(null, null, ServerRole.Solo);

        private ISystemConfiguration configuration;

        private LibInterface library;

        private Dictionary<string, string> parameters = new Dictionary<string, string>();

        protected Guid ChannelId { get; private set; }

        public override bool IsAsynchronous() => false;

        public override void StartSession(Guid provider, EventsDeclaration e, DataProvidingStartingParameters p)
        {
            ChannelId = p.Parameters.ChannelId;
            // the server's configuration and archive, where it gave them, else the host's; the host's role
            var context = configuration == null && library == null ? HostContext
                : new HandlerContext(configuration ?? HostContext.GetConfiguration(), library ?? HostContext.GetLibInterface(), HostContext.GetServerRole());
            OnChannelSettingsChanged(ChannelId, context, ToResult(p.Parameters.Settings));
        }

        public void UseSystemConfiguration(ISystemConfiguration systemConfiguration)
        {
            configuration = systemConfiguration;
        }

        public void UseArchive(IArchiveService archive)
        {
            library = new LibInterface(archive);
        }

        public override void ProcessFrame(FrameEvent frameEvent, MelteRo.Providing.FrameData frame, ProducedEvents producedEvents)
        {
            var map = new short[GridRows, GridColumns];
            short number = 0;
            foreach (var item in frame.Items)
            {
                number++;
                var box = item.CalcFinalBoundingRect();
                var left = Math.Max(0, (int)Math.Floor(box.Left * GridColumns));
                var right = Math.Min(GridColumns, (int)Math.Ceiling(box.Right * GridColumns));
                var top = Math.Max(0, (int)Math.Floor(box.Top * GridRows));
                var bottom = Math.Min(GridRows, (int)Math.Ceiling(box.Bottom * GridRows));
                for (var y = top; y < bottom; y++)
                    for (var x = left; x < right; x++)
                        map[y, x] = number;
            }

            ProcessFrame(new FrameParams(GridColumns, GridRows, null, frameEvent.GetTime(), 0, 0), new MotionFrame(map, null), new FrameSource());
        }

        public override OutputData PassThroughOutput(Guid frameProvider, DataObtainingParameters data, OutputData outputData) => outputData;

        public virtual bool IsAlwaysEnabled() => false;

        public abstract void OnChannelSettingsChanged(Guid channelId, IHandlerContext context, PresetCommonDomainResult result);

        public abstract void ProcessFrame(FrameParams frameParams, MotionFrame frame, FrameSource source);

        public virtual object HandleCommand(object command) => null;

        public virtual FullPluginSettings PassThroughSettings(Guid channelId, PluginSettingsContext context, FullPluginSettings settings) => settings;

        protected void SetParameters(Dictionary<string, string> value)
        {
            parameters = value ?? new Dictionary<string, string>();
        }

        protected Dictionary<string, string> GetParameters() => parameters;

        protected ServerRole GetServerRole() => HostContext.GetServerRole();

        /// <summary>
        /// Raises an event into the server's event flow; an event without a time gets the present one.
        /// </summary>
        protected void RawEventReady(RawEvent rawEvent, bool isAlarm)
        {
            if (rawEvent.EventTime == default(DateTime))
                rawEvent.EventTime = DateTime.UtcNow;
            EventProduced?.Invoke(rawEvent, isAlarm);
        }

        private static PresetCommonDomainResult ToResult(object settings)
        {
            // the server's channel config keeps the settings object serialised
            if (settings is byte[] bytes)
                settings = Gardalor.Util.SerializationHelper.Deserialize(bytes);
            if (settings is PresetCommonDomainResult result)
                return result;
            return new PresetCommonDomainResult { Settings = settings as FullPluginSettings ?? new FullPluginSettings { ChannelSpecificSettings = settings } };
        }
    }
}

namespace HeatMaps.Server
{
    /// <summary>
    /// Marks a settings type the settings editor shows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class PIvZFiJVCxbvBblq5HLdAttribute : Attribute
    {
    }
}

namespace HeatMaps.Logic
{
    /// <summary>
    /// The source a frame came from (its picture, when there is one).
    /// </summary>
    public class FrameSource
    {
        public object zYQJhn4i6NE;
    }

    /// <summary>
    /// A frame's motion on the motion grid: per cell the moving object's number (0 = no motion),
    /// and as the frame processor's mask (1 where something moves).
    /// </summary>
    public class MotionFrame : FrameProcessor
    {
        public MotionFrame(short[,] motionObjectMap, List<ProcessorRegion> regions)
            : base(motionObjectMap.GetLength(1), motionObjectMap.GetLength(0), ToMask(motionObjectMap), regions ?? new List<ProcessorRegion>())
        {
            MotionObjectMap = motionObjectMap;
        }

        public short[,] MotionObjectMap { get; }

        public int GetWidth() => ColumnCount();

        public int GetHeight() => RowCount();

        private static byte[,] ToMask(short[,] map)
        {
            var mask = new byte[map.GetLength(0), map.GetLength(1)];
            for (var y = 0; y < map.GetLength(0); y++)
                for (var x = 0; x < map.GetLength(1); x++)
                    mask[y, x] = (byte)(map[y, x] != 0 ? 1 : 0);
            return mask;
        }
    }

    /// <summary>
    /// How long a channel's on-screen heat map takes to fade, in minutes.
    /// </summary>
    public enum HeatMapDecayTime
    {
        Five = 5,
        Ten = 10,
        Thirty = 30,
        Sixty = 60
    }

    /// <summary>
    /// A channel's heat-map settings.
    /// </summary>
    [Serializable]
    public class HeatMapChannelSpecificSettings
    {
        public HeatMapDecayTime DecayTime { get; set; } = HeatMapDecayTime.Five;

        public bool IsSaveHMData { get; set; }

        public bool NeedToShowHeatMap { get; set; }
    }

    /// <summary>
    /// The heat-map log (the server's log under "HeatMap").
    /// </summary>
    public class Logger
    {
        private static readonly Logger Instance = new Logger();
        private readonly Abstractions.ComponentLogger _log = AppServices.Logger.GetLogger("HeatMap");

        public static Logger GetInstance() => Instance;

        public void Error(Exception exception, string message) => _log.Error(exception, message);

        public void Warning(string message) => _log.Warn(message);
    }

    /// <summary>
    /// Deflate compression of the motion maps sent between servers.
    /// </summary>
    public static class BytesCompressor
    {
        public static byte[] Compress(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var deflate = new DeflateStream(output, CompressionMode.Compress))
                    deflate.Write(data, 0, data.Length);
                return output.ToArray();
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            using (var input = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }
    }

    /// <summary>
    /// A heat-map render request: the channels and the time range, as 030's report config.
    /// </summary>
    public class HeatMapRequest
    {
        private HeatMapRequest(HeatMapConfig config)
        {
            Config = config;
        }

        public HeatMapConfig Config { get; }

        public static HeatMapRequest Create(EventDrivenPlugins.LibInterface library, ISystemConfiguration configuration, List<Guid> channels, DateTime from, DateTime to)
        {
            return new HeatMapRequest(HeatMapConfig.CreateFromChannel(library.Archive, configuration, channels, from, to));
        }
    }

    /// <summary>
    /// Renders the heat maps of a request's channels from the archive (030's report cache).
    /// </summary>
    public class HeatMapDrawer : IDisposable
    {
        private readonly HeatMapCache _cache;

        public HeatMapDrawer(EventDrivenPlugins.LibInterface library, ISystemConfiguration configuration, m7PtxAxH3O98Jrwsbct.ArchiveIntervalReader intervals)
        {
            _cache = new HeatMapCache(library.Archive, intervals, configuration);
        }

        public void Load(HeatMapRequest request) => _cache.StartRender(request.Config);

        /// <summary>
        /// A copy of the channel's heat map (the caller disposes it), or null.
        /// </summary>
        public Bitmap DrawChannel(Guid channelId)
        {
            var bitmap = _cache.GetBitmap(channelId);
            return bitmap == null ? null : new Bitmap(bitmap);
        }

        public void Dispose() => _cache.Dispose();
    }

    /// <summary>
    /// Heat maps on floor plans (030's plan overlay).
    /// </summary>
    public static class HeatMapRenderer
    {
        public static List<Guid> GetPlanChannels(IFloorPlan plan, List<Guid> channels) => HeatCardBuilder.FilterCameraChannels(plan, channels);

        public static Bitmap DrawOnPlan(IFloorPlan plan, Dictionary<Guid, Bitmap> bitmaps) => HeatCardBuilder.BuildPlanOverlay(plan, bitmaps);

        public static void DisposeBitmaps(List<Bitmap> bitmaps) => HeatCardBuilder.DisposeBitmaps(bitmaps);
    }
}
