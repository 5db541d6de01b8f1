// Written for 039: the channel-analyst hosting contract the interactive search channel is
// written against, on the server's analyst contract (029 RealTimeFrameProviderPlugin, run by 045's
// AnalystFeeder): the channel's setup is the analyst setting's object, each fed frame becomes an analysed
// frame, EventRaised goes to the server's event flow. Only the members 039 calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using AnalysisTypes;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using MelteRo.Providing;

namespace ChannelAnalysts
{
    /// <summary>A BGR24 picture of a frame (stride 0 = tightly packed) with its time and its source size.</summary>
    public class FrameBuffer
    {
        private readonly int _width, _height, _stride, _bitsPerPixel;
        private readonly byte[] _data;
        private readonly DateTime _time;

        public FrameBuffer(int width, int height, byte[] data, DateTime time, int bitsPerPixel, int stride)
        {
            _width = width;
            _height = height;
            _data = data;
            _time = time;
            _bitsPerPixel = bitsPerPixel;
            _stride = stride > 0 ? stride : width * bitsPerPixel / 8;
        }

        public int GetWidth() => _width;

        public int GetHeight() => _height;

        public int GetSourceWidth() => _width;

        public int GetSourceHeight() => _height;

        public int GetStride() => _stride;

        public byte[] GetData() => _data;

        public DateTime GetTimestamp() => _time;

        public DateTime GetFrameTime() => _time;

        /// <summary>A picture a client sends (find commands) as the frame it is.</summary>
        public static implicit operator FrameBuffer(SerializationMarkers.PixelImage image) =>
            new FrameBuffer(image.Width, image.Height, image.Data, image.Timestamp, image.BitsPerPixel, image.Stride);
    }

    public static class FrameCropper
    {
        /// <summary>The part of the picture inside rect (0..1 of the picture), at least one pixel.</summary>
        public static FrameBuffer Crop(FrameBuffer frame, Rect rect)
        {
            int bpp = 3;
            int x = Math.Max(0, Math.Min(frame.GetWidth() - 1, (int)(rect.X * frame.GetWidth())));
            int y = Math.Max(0, Math.Min(frame.GetHeight() - 1, (int)(rect.Y * frame.GetHeight())));
            int w = Math.Max(1, Math.Min(frame.GetWidth() - x, (int)Math.Round(rect.Width * frame.GetWidth())));
            int h = Math.Max(1, Math.Min(frame.GetHeight() - y, (int)Math.Round(rect.Height * frame.GetHeight())));
            var data = new byte[w * h * bpp];
            for (int row = 0; row < h; row++)
                Buffer.BlockCopy(frame.GetData(), (y + row) * frame.GetStride() + x * bpp, data, row * w * bpp, w * bpp);
            return new FrameBuffer(w, h, data, frame.GetTimestamp(), 24, 0);
        }
    }

    /// <summary>What the analysis says of a frame: the analytics status (the objects are in AnalysisFrame).</summary>
    public class FrameContext
    {
        private readonly AnalystStatusCodes _status;

        public FrameContext(AnalystStatusCodes status)
        {
            _status = status;
        }

        public AnalystStatusCodes GetAnalyticsStatus() => _status;
    }

    /// <summary>The objects shown on the channel now.</summary>
    public class ChannelSnapshot
    {
        public ChannelSnapshot(IEnumerable<TrackedObject> objects)
        {
            Objects = objects?.ToList() ?? new List<TrackedObject>();
        }

        public List<TrackedObject> Objects { get; }
    }

    /// <summary>The server's configuration as a channel analyst reads it: its channels and its object database.</summary>
    public class ChannelConfiguration
    {
        private readonly IEnumerable<SecChannel> _channels;
        private readonly ArchiveConfig.ArchivePostgreSqlConfig _database;

        public ChannelConfiguration(IEnumerable<SecChannel> channels, ArchiveConfig.ArchivePostgreSqlConfig database)
        {
            _channels = channels ?? new SecChannel[0];
            _database = database;
        }

        public SecChannel FindChannel(Guid id) => _channels.FirstOrDefault(c => c.Id == id);

        /// <summary>The PostgreSQL the objects are kept in; null when the server names none.</summary>
        public ArchiveConfig.ArchivePostgreSqlConfig GetDatabaseConfig(ArchiveDatabaseType type) => _database;
    }

    /// <summary>The server side of a channel's start: its configuration and the folder of the server's libraries.</summary>
    public class ChannelRequest
    {
        private readonly ChannelConfiguration _configuration;
        private readonly string _libraryPath;

        public ChannelRequest(ChannelConfiguration configuration, string libraryPath)
        {
            _configuration = configuration;
            _libraryPath = libraryPath ?? AppDomain.CurrentDomain.BaseDirectory;
        }

        public ChannelConfiguration GetConfiguration() => _configuration;

        public string LibraryPath() => _libraryPath;
    }

    /// <summary>The channel's analytics settings: object classes, the perspective of its picture, the archive it records to.</summary>
    public class ChannelAnalytics
    {
        public DetectionClasses ObjectClasses;

        public BasePerspectiveInitialiseSettings PerspectiveSettings;

        public object ArchiveProvider;
    }

    /// <summary>A channel's settings for one analyst: the value the configurator stored for it.</summary>
    public class ChannelConfigurationValue
    {
        public object Value;
    }

    public class ChannelContext
    {
        public ChannelAnalytics Analytics = new ChannelAnalytics();

        public ChannelConfigurationValue ChannelConfiguration = new ChannelConfigurationValue();

        /// <summary>The role of this server in a split (indexer / storing node) installation.</summary>
        public ServerRole Role;
    }

    /// <summary>The channel's analytics engine (AnalysisTypes.AnalyticsSource).</summary>
    public abstract class SearchContext
    {
    }

    /// <summary>
    /// The analytics of a channel without an engine: its moving objects only (no detection, no features or colours).
    /// </summary>
    public class MovingObjectsSource : AnalysisTypes.AnalyticsSource
    {
        public override InteractiveSearch.Common.DetectionAndTrackingOptions GetDetectionAndTrackingOptions() => InteractiveSearch.Common.DetectionAndTrackingOptions.Nothing;

        public override CommonTools.DetectionAndTracking.DetectionAndTrackingOptions GetTrackingOptions() => CommonTools.DetectionAndTracking.DetectionAndTrackingOptions.TrackingMotionObjects;

        public override IEnumerable<AnalysisTypes.DetectionItem> Detect(FrameBuffer frame) => new AnalysisTypes.DetectionItem[0];

        public override float[] GetPersonFeatures(FrameBuffer crop) => null;

        public override float[] GetVehicleFeatures(FrameBuffer crop) => null;

        public override IEnumerable<ObjectColor> GetPersonColors(FrameBuffer crop) => new ObjectColor[0];

        public override Tuple<ObjectColor, VehicleCategories> GetVehicleColorAndCategory(FrameBuffer crop, VehicleCategories category) => null;
    }

    /// <summary>What the server hands a channel analyst at its start (the analyst setting's object).</summary>
    public class ChannelSetup
    {
        public ChannelRequest Request;

        public ChannelContext Context;

        public SearchContext Search;

        /// <summary>The channel's picture the analysis of each fed frame is made on; null for boxes only.</summary>
        public Func<DateTime, FrameBuffer> Picture;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class VideoAnalystNameAttribute : Attribute
    {
        public VideoAnalystNameAttribute(string textKey)
        {
            TextKey = textKey;
        }

        public string TextKey { get; }
    }

    /// <summary>The service objects clients reach a channel analyst by, one per analyst type id.</summary>
    public static class ServiceFactory
    {
        private static readonly Dictionary<Guid, object> Services = new Dictionary<Guid, object>();

        public static object Create(Guid typeId)
        {
            lock (Services)
            {
                if (!Services.TryGetValue(typeId, out var service))
                    Services[typeId] = service = new AnalystService(typeId);
                return service;
            }
        }

        public sealed class AnalystService
        {
            public AnalystService(Guid typeId)
            {
                TypeId = typeId;
            }

            public Guid TypeId { get; }
        }
    }

    /// <summary>
    /// A channel analyst: the server creates one per channel whose settings name it, starts it with the
    /// channel's setup (InitializeChannel), gives it each frame (ProcessAnalysisFrame) and the commands sent
    /// to it (ProcessCommand: the plug-in commands of the request layer, through the server's analyst session);
    /// what it raises goes to the server's event flow.
    /// </summary>
    public abstract class ChannelModuleBase : RealTimeFrameProviderPlugin, IPluginCommandHandler, ISystemConfigurationConsumer, IFramePictureConsumer, IArchiveConsumer
    {
        public object HandleCommand(object command) => ProcessCommand(command);

        private DetectionClasses _objectClasses;
        private ServerRole _role;
        private ChannelSetup _setup;
        private Guid _channelId;
        private IEnumerable<SecChannel> _serverChannels;
        private long _moduleOutputTaken;
        private bool _moduleGivesResults;
        private PluginContracts.ImageFrame _picture;

        /// <summary>The decoded picture of the frame the server gives next.</summary>
        public void UsePicture(PluginContracts.ImageFrame picture) => _picture = picture;

        /// <summary>The server's channels (their config), which a channel started with its stored settings reads.</summary>
        public void UseSystemConfiguration(Gardalor.Common.ISystemConfiguration configuration) =>
            _serverChannels = configuration?.GetChannels()?.OfType<SecChannel>().ToList();

        /// <summary>The server's archive: the object store searches its frames (the store's cleanup).</summary>
        public void UseArchive(Gardalor.Common.IArchiveService archive) => InteractiveSearchHost.ServiceHost.ServiceLocator.GetInstance().UseArchive(archive);

        public abstract Guid GetTypeId();

        public abstract TimeSpan GetPollInterval();

        public abstract bool IsRunnable();

        public abstract void InitializeChannel(Guid id, ChannelRequest decodingSettings, ChannelContext analyticsSettings, SearchContext channelSettings);

        public abstract object ProcessCommand(object cmd);

        public abstract void ProcessAnalysisFrame(FrameBuffer param, ChannelSnapshot snapshot, FrameContext objectsInfo);

        public abstract ChannelSettings GetSettings(Guid id, ChannelSetup settings, ChannelSettings processFunc);

        public abstract object GetServiceInstance();

        /// <summary>Raises an event into the server's event flow (alarm or not).</summary>
        protected GenerateEventDelegateProxy EventRaised => new GenerateEventDelegateProxy(this);

        protected void SetObjectClasses(DetectionClasses classes) => _objectClasses = classes;

        protected DetectionClasses GetObjectClasses() => _objectClasses;

        protected ServerRole GetRole() => _role;

        public override bool IsAsynchronous() => false;

        public override void StartSession(Guid provider, EventsDeclaration e, DataProvidingStartingParameters p)
        {
            // The server hands the channel's stored settings (their bytes in the channel's config): the channel's
            // own settings, with the server's channels (when it gave its configuration), the server's PostgreSQL
            // (the default one) and no analytics engine (moving objects only).
            _channelId = p.Parameters.ChannelId;
            var settings = p.Parameters.Settings is byte[] bytes ? Gardalor.Util.SerializationHelper.Deserialize(bytes) : p.Parameters.Settings;
            _setup = settings as ChannelSetup ?? new ChannelSetup
            {
                Request = new ChannelRequest(new ChannelConfiguration(_serverChannels, null), null),
                Context = new ChannelContext { ChannelConfiguration = { Value = settings } },
                Search = new MovingObjectsSource()
            };
            _setup.Context = _setup.Context ?? new ChannelContext();
            _role = _setup.Context.Role;
            InitializeChannel(p.Parameters.ChannelId, _setup.Request, _setup.Context, _setup.Search);
        }

        /// <summary>
        /// A frame fed with the boxes of its moving objects: analysed from the newest result of the detection
        /// and tracking module the channel names (GetTypeId; 075 publishes it in AnalystModuleOutputs when it
        /// runs on the channel; while it gives results, a frame without a new one is skipped), else each box
        /// becomes a detection without class (a moving object); on the channel's picture when the setup gives one,
        /// else on the decoded picture the server gave.
        /// </summary>
        public override void ProcessFrame(FrameEvent frameEvent, FrameData frame, ProducedEvents producedEvents)
        {
            var time = frameEvent.GetTime();
            var given = _picture;
            _picture = null;
            var picture = _setup?.Picture?.Invoke(time)
                ?? (given != null ? new FrameBuffer(given.yWRJBfJAlO0(), given.fieJBZUDgb3(), given.R0yJBAGeUJZ(), time, 24, given.vnVJB0quWTK()) : null)
                ?? new FrameBuffer(0, 0, new byte[0], time, 24, 0);
            var moduleId = GetTypeId();
            // the module works on its result's trajectories while it makes the next one
            lock (PluginContracts.AnalystModuleOutputs.Gate(_channelId, moduleId))
            {
                if (PluginContracts.AnalystModuleOutputs.TryTakeNewer(_channelId, moduleId, ref _moduleOutputTaken, out var output))
                {
                    var module = output == null ? null : DetectionModuleFrames.ToAnalysisFrame(output);
                    _moduleGivesResults = module != null;
                    if (module != null)
                    {
                        ProcessAnalysisFrame(picture, null, module);
                        return;
                    }
                }
                else if (_moduleGivesResults)
                    return;
            }
            var detections = frame.Items.Select(i => new DetectionItem(i.CalcFinalBoundingRect(), -1, string.Empty)).ToList();
            var analysed = new AnalysisFrame(detections, null, null, null, null, null, null, null, null, null, AnalystStatusCodes.Ok);
            ProcessAnalysisFrame(picture, null, analysed);
        }

        public override OutputData PassThroughOutput(Guid frameProvider, DataObtainingParameters data, OutputData outputData) => outputData;

        public sealed class GenerateEventDelegateProxy
        {
            private readonly ChannelModuleBase _owner;

            internal GenerateEventDelegateProxy(ChannelModuleBase owner)
            {
                _owner = owner;
            }

            public void Invoke(RawEvent rawEvent, bool alarm) => _owner.EventProduced?.Invoke(rawEvent, alarm);
        }
    }

    /// <summary>
    /// The detection and tracking module's result (075 DetectionAndTrackingBaseData) as an analysed frame: its
    /// boxes are the detections (class by label), with their person colours, vehicle colour and category and
    /// appearance features (person and vehicle), its trajectories the current ones, and its status. Kept apart,
    /// with no 075 type in a signature or a generated class, so that 075's assembly is loaded only when the module
    /// runs on the channel (the server's plug-in loader scans each plug-in's types).
    /// </summary>
    internal static class DetectionModuleFrames
    {
        public static AnalysisFrame ToAnalysisFrame(object output)
        {
            var data = output as DetectionTrackingBaseAnalyst.DetectionAndTrackingBaseData;
            if (data == null)
                return null;
            var items = new List<DetectionItem>();
            var colours = new Dictionary<DetectionItem, IReadOnlyList<ObjectColor>>();
            var features = new Dictionary<DetectionItem, float[]>();
            var vehicles = new Dictionary<DetectionItem, Tuple<ObjectColor, VehicleCategories>>();
            if (data.Boxes != null)
                foreach (var box in data.Boxes)
                {
                    var item = new DetectionItem(box, ClassId(box.Label), box.Label);
                    items.Add(item);
                    if (data.HumanColors != null && data.HumanColors.TryGetValue(box, out var humanColours))
                        colours[item] = humanColours;
                    if (data.HumanEmbeddings != null && data.HumanEmbeddings.TryGetValue(box, out var humanFeatures))
                        features[item] = humanFeatures;
                    if (data.VehicleEmbeddings != null && data.VehicleEmbeddings.TryGetValue(box, out var vehicleFeatures))
                        features[item] = vehicleFeatures;
                    if (data.VehicleAttribs != null && data.VehicleAttribs.TryGetValue(box, out var vehicle))
                        vehicles[item] = vehicle;
                }
            var trajectories = data.Trajectories == null ? null : new List<CommonTools.Algorithms.Tracking.Trajectory>(data.Trajectories);
            return new AnalysisFrame(items, trajectories, colours, features, vehicles, null, null, null, null, null, data.BaseAnalystStatus);
        }

        private static int ClassId(string label)
        {
            switch (ClassMapper.ParseRawLabel(label).Item1)
            {
                case PossibleClasses.Human: return 0;
                case PossibleClasses.Vehicle: return 1;
                case PossibleClasses.Misc: return 2;
                default: return -1;
            }
        }
    }
}
