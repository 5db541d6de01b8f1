/*
 * Turns per-frame analytics results into search events for one channel. InitializeChannel reads
 * channel settings and, depending on the server role, creates the index builder, command handler,
 * trajectory tracker and archive storage. ProcessAnalysisFrame then filters each frame by
 * detection zone, builds object descriptions, filters them by size, and either forwards them as
 * one event or publishes them. Publishing raises one MotionObjectEvent per object, saves it when
 * storage is connected and, in Mosse mode, emits track segments for finished trajectories.
 * InitializeChannel must run first, since the other methods read the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using AnalysisTypes;
using CommonTools.Algorithms.Tracking;
using CommonTools.DetectionAndTracking;
using PluginContracts;
using ChannelAnalysts;
using InteractiveSearch.Common;
using InteractiveSearch.Common.Events;
using InteractiveSearch.Common.Events.StatusEvents;
using InteractiveSearch.Common.Indexes;
using InteractiveSearchHost.ServiceHost;
using ChannelInfo = Gardalor.Config.SecChannel;
using DetectionAndTrackingOptions = InteractiveSearch.Common.DetectionAndTrackingOptions;

namespace InteractiveSearchHost;

[Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D")]
[VideoAnalystName("Configurator.ChannelTab.InteractiveSearch")]
internal sealed class InteractiveSearchChannel : ChannelModuleBase
{
    /// <summary>
    /// Set once in InitializeChannel and used as the channel key when PublishObjects saves events
    /// to storage.
    /// </summary>
    private Guid channelId;
    /// <summary>
    /// commandHandler and indexBuilder are created on every role except ArchiveServer, and
    /// trajectoryTracker only when Mosse processing is also off. storage is created on every role
    /// except VideoAnalyticsServer. Each field stays null otherwise.
    /// </summary>
    private IndexingCommandHandler commandHandler;
    private TrajectoryTracker trajectoryTracker;
    private ObjectIndexBuilder indexBuilder;
    private RemoteStorage storage;
    /// <summary>
    /// When false, SendTrackElements also publishes every Mosse-created trajectory node as a
    /// separate motion object.
    /// </summary>
    private bool isIndexatorEnabled;
    private bool processWithMosse;
    private bool isRtpEnabled;
    /// <summary>
    /// Zone map taken from settings and hit-tested against each object rectangle in
    /// FilterByDetectionZone, unless isFullZone lets the whole test be skipped.
    /// </summary>
    private byte[,] detectionMask;
    private bool isFullZone;
    /// <summary>
    /// Lower and upper bounds passed to ObjectFilters.FilterObjects together with the source frame
    /// size of each frame.
    /// </summary>
    private Size minObjectSize;
    private Size maxObjectSize;

    public override Guid GetTypeId()
    {
        return Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3");
    }

    /// <summary>
    /// The host polls this channel every 500 ms.
    /// </summary>
    public override TimeSpan GetPollInterval()
    {
        return new TimeSpan(0, 0, 0, 0, 500);
    }

    public override bool IsRunnable()
    {
        return true;
    }

    public override void InitializeChannel(Guid id, ChannelRequest decodingSettings, ChannelContext analyticsSettings, SearchContext channelSettings)
    {
        base.SetObjectClasses(analyticsSettings.Analytics.ObjectClasses);
        channelId = id;
        // Null when there is no configuration or no channel with this id; enabled then evaluates
        // to false.
        ChannelInfo configurationSettings = decodingSettings.GetConfiguration()?.FindChannel(id);
        var ics = (AnalyticsSource)channelSettings;

        // Interactive search needs the channel flag and no file named DISABLETRACKELEMENT in the
        // current directory. Indexator mode additionally needs its own flag.
        var enabled = configurationSettings?.IsInteractiveSearchEnabled == true
                   && !File.Exists("DISABLETRACKELEMENT");
        isIndexatorEnabled = enabled && configurationSettings.IsIndexatorEnabled;

        processWithMosse = ics.GetDetectionAndTrackingOptions().HasFlag(DetectionAndTrackingOptions.ProcessVideoWithMosse);

        isRtpEnabled = ics.GetDetectionAndTrackingOptions().HasFlag(DetectionAndTrackingOptions.IsRTPEnabled);

        // Settings come from the channel configuration when it holds
        // InteractiveSearchChannelSettings. Otherwise they are built from the legacy channel
        // configuration if legacy search is on, or the defaults are used.
        var settings = analyticsSettings.ChannelConfiguration.Value as InteractiveSearchChannelSettings ??
                       (configurationSettings is { IsLegacyInteractiveSearchEnabled: true }
                           ? new InteractiveSearchChannelSettings(configurationSettings)
                           : InteractiveSearchChannelSettings.GetDefaultSettings());
        
        minObjectSize = new Size(settings.MinObjWidth, settings.MinObjHeight);
        maxObjectSize = new Size(settings.MaxObjWidth, settings.MaxObjHeight);

        // Sums every byte of the zone map. The sum is compared to the cell count below; a 2×2 map
        // of all 1s sums to 4, equals its length, and counts as a full zone.
        var resultValue = settings.DetectionZone.Map.Cast<byte>().Aggregate(0, (current, byteValue) => current + byteValue);


        // полное вхождение
        isFullZone = resultValue == settings.DetectionZone.Map.Length;
        detectionMask = settings.DetectionZone.Map;
        // Any failure here is logged and swallowed. Fields assigned before the failing step keep
        // their values and the rest stay null.
        try
        {
            PostgreSqlConnection builder;
            var databaseConfig = decodingSettings.GetConfiguration()?.GetDatabaseConfig(ArchiveDatabaseType.PostgreSql);
            // Falls back to the default PostgreSQL parameters when no database config exists or it
            // has no user name.
            if (databaseConfig == null || databaseConfig.User == string.Empty)
            {
                var defaultConfig = ArchiveConfig.GetDefaultPostgreSqlConfig();
                builder = PostgreSqlConnection.FromParameters(defaultConfig.Ip, defaultConfig.Port, defaultConfig.User, defaultConfig.Password);
            }
            else
            {
                builder = PostgreSqlConnection.FromParameters(databaseConfig.Ip, databaseConfig.Port, databaseConfig.User, databaseConfig.Password);
            }

            // Every role except ArchiveServer builds indexes; an ArchiveServer leaves indexBuilder
            // null, so ProcessAnalysisFrame returns at once.
            if (GetRole() != ServerRole.ArchiveServer)
            {
                DetectionClasses analystOptions = settings.DetectionClasses;
                indexBuilder = new ObjectIndexBuilder(analystOptions);
                commandHandler = new IndexingCommandHandler(ics, analyticsSettings.Analytics.PerspectiveSettings, settings.IsIndexing, id, analystOptions);

                // Для режимов, отличных от обработки видео через Mosse, создаём трекер траекторий.
                if (!processWithMosse)
                {
                    trajectoryTracker = new TrajectoryTracker();
                }
            }
            // Every role except VideoAnalyticsServer gets archive storage; on an analytics server,
            // PublishObjects only raises events.
            if (GetRole() != ServerRole.VideoAnalyticsServer)
            {
                storage = ServiceLocator.GetInstance().CreateStorage(id, builder, decodingSettings.LibraryPath());
            }
        }
        catch (Exception ex)
        {
            AppLogger.GetInstance()?.Error(ex, "Failed to initialize postgre and nets");
        }
    }

    /// <summary>
    /// Events forwarded from an analytics server are published here; every other command goes to
    /// commandHandler, or returns null with a warning when it was never created.
    /// </summary>
    public override object ProcessCommand(object cmd)
    {
        if (cmd is ProcessEventFromVideoAnalyticsServerCommand videoAnalyticsServerCommand)
        {
            HandleRawEvent(videoAnalyticsServerCommand.RawEvent);
            return null;
        }

        if (commandHandler != null) return commandHandler.Handle(cmd);
        AppLogger.GetInstance()?.Warning("Command processor was not initialized prior to command request");
        return null;
    }

    public override void ProcessAnalysisFrame(FrameBuffer param, ChannelSnapshot snapshot, FrameContext objectsInfo)
    {
        // A storing node (Nn) builds no indexes: its objects come from the indexer (ProcessCommand).
        if (indexBuilder == null) return;
        // Stops on NotInstalled or InitializeFailed, after the matching status event has been
        // raised.
        if (!this.CheckAnalyticsStatus(objectsInfo.GetAnalyticsStatus()))
        {
            return;
        }

        var measureHolder = (AnalysisFrame) objectsInfo;

        // In Mosse mode a frame is processed only when some trajectory has finished. Otherwise it
        // is processed when any detected or additional object exists. All other frames return
        // early.
        var hasMosse = processWithMosse && (measureHolder.GetCurrentTrajectories().Any(t => t.IsFinished) ||
                                            measureHolder.GetFinishedTrajectories().Any(t => t.IsFinished));
        var hasOption = !processWithMosse && (measureHolder.GetObjectsInfo().Count > 0 || measureHolder.GetAdditionalObjectsInfo().Count > 0);
        if (!(hasMosse || hasOption))
        {
            return;
        }
        // Returns the same frame when the zone is full, otherwise a copy keeping only objects that
        // hit the mask.
        var filtredResult = FilterByDetectionZone(measureHolder);

        List<IMotionObjectDescription> indexObjects;
        // Mosse mode builds descriptions directly from current trajectories. Other modes describe
        // the detections and pass them through trajectoryTracker, which exists exactly in that
        // mode.
        if (processWithMosse)
        {
            var mosseTrajectories = filtredResult.GetCurrentTrajectories();
            indexObjects = new List<IMotionObjectDescription>(indexBuilder.BuildFromTrajectories(mosseTrajectories));
        }
        else
        {
            var measureHolderObjectsInfo = indexBuilder.BuildDescriptions(filtredResult, param.GetFrameTime());

            indexObjects = trajectoryTracker.Track(measureHolderObjectsInfo, param.GetFrameTime());
        }

        // With RTP enabled, finished trajectories become extra descriptions; otherwise each
        // snapshot object is added with an empty index.
        IReadOnlyList<IMotionObjectDescription> where = isRtpEnabled
            ? indexBuilder.BuildFromTrajectories(filtredResult.GetFinishedTrajectories())
            : CreateEmptyDescriptions(snapshot, param.GetFrameTime());
        var resultMotionObjects = indexObjects.ToList();
        resultMotionObjects.AddRange(where);
        // Current trajectories come first, then finished ones; this combined list is what
        // PublishObjects scans for finished Mosse trajectories.
        var resultTrajectories = new List<Trajectory>(filtredResult.GetCurrentTrajectories());
        resultTrajectories.AddRange(filtredResult.GetFinishedTrajectories());
        var desiredObjectSize = new Size(param.GetSourceWidth(), param.GetSourceHeight());
        // The size filter uses the source frame dimensions and applies only to objects;
        // trajectories are passed on unchanged.
        resultMotionObjects = ObjectFilters.FilterObjects(resultMotionObjects, desiredObjectSize, minObjectSize, maxObjectSize);
        // An indexer forwards the filtered objects and trajectories as one event. Publishing
        // happens on the node that receives it through HandleRawEvent.
        if (GetRole() == ServerRole.VideoAnalyticsServer)
        {

            var indexEventNotifyEvent = new InteractiveSearchIndexesNotifyEvent(resultMotionObjects, resultTrajectories);
            this.EventRaised.Invoke(indexEventNotifyEvent, false);
        }
        else
        {
            this.PublishObjects(resultMotionObjects, resultTrajectories);
        }
    }

    public override ChannelSettings GetSettings(Guid id, ChannelSetup settings,
        ChannelSettings processFunc)
    {
        return processFunc;
    }

    public override void Dispose()
    {
    }

    public override object GetServiceInstance()
    {
        return ServiceFactory.Create(new Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D"));
    }

    /// <summary>
    /// Rebuilds the frame with only the in-zone objects and their per-object data. Colours,
    /// features, vehicle attributes, distances and extras are keyed by the detection itself and
    /// copied only when present.
    /// </summary>
    private AnalysisFrame FilterByDetectionZone(AnalysisFrame measureHolder)
    {
        if (isFullZone) return measureHolder;
        var objectsInfo = new List<DetectionItem>();
        var floatList = new List<Trajectory>();
        var dictionary = new Dictionary<DetectionItem, IReadOnlyList<ObjectColor>>();
        var objectDictionary = new Dictionary<DetectionItem, float[]>();
        var valueTupleDictionary = new Dictionary<DetectionItem, Tuple<ObjectColor, VehicleCategories>>();
        var distances = new Dictionary<DetectionItem, float[]>();
        var uintTupleDictionary = new Dictionary<DetectionItem, ObjectExtra>();
        for (var index = 0; index < measureHolder.GetObjectsInfo().Count; ++index)
        {
            var key = measureHolder.GetObjectsInfo()[index];

            if (!MaskHitTester.HitsMask((Rect)key, detectionMask))
            {
                continue;
            }

            objectsInfo.Add(key);
            // Current trajectories are paired with detections by list position. A detection whose
            // position is past the end of the trajectory list keeps no trajectory, which can shift
            // later pairings in the output.
            if (measureHolder.GetCurrentTrajectories().Count > index)
                floatList.Add(measureHolder.GetCurrentTrajectories()[index]);
            if (measureHolder.GetColors().ContainsKey(key))
                dictionary[key] = measureHolder.GetColors()[key];
            if (measureHolder.GetFeatures().ContainsKey(key))
                objectDictionary[key] = measureHolder.GetFeatures()[key];
            if (measureHolder.GetVehicleAttributes().ContainsKey(key))
                valueTupleDictionary[key] = measureHolder.GetVehicleAttributes()[key];
            if (measureHolder.GetDistances().ContainsKey(key))
                distances[key] = measureHolder.GetDistances()[key];
            if (measureHolder.GetExtras().ContainsKey(key))
                uintTupleDictionary[key] = measureHolder.GetExtras()[key];
        }

        var additionalObjectsInfo = new List<TrackedObject>();
        var trajectories = new List<Trajectory>();
        // Additional tracked objects are paired with finished trajectories by position, in the
        // same way as detections above.
        for (var index = 0; index < measureHolder.GetAdditionalObjectsInfo().Count; ++index)
        {
            var key = measureHolder.GetAdditionalObjectsInfo()[index];
            if (!MaskHitTester.HitsMask(key.ObjectRect(), detectionMask))
            {
                continue;
            }

            additionalObjectsInfo.Add(key);
            if (measureHolder.GetFinishedTrajectories().Count > index)
                trajectories.Add(measureHolder.GetFinishedTrajectories()[index]);
        }

        // Tracker class info and analytics status are carried over unchanged from the input frame.
        return new AnalysisFrame(objectsInfo, floatList, dictionary, objectDictionary, valueTupleDictionary, distances,
            uintTupleDictionary, additionalObjectsInfo, trajectories,
            measureHolder.GetTrackerClassesInfo(), measureHolder.GetAnalyticsStatus());
    }

    private void HandleRawEvent(RawEvent rawEvent)
    {
        // Ignores any raw event that is not an index notification.
        if (rawEvent is not InteractiveSearchIndexesNotifyEvent notifyEvent) return;
        PublishObjects(notifyEvent.IndexedObjects, notifyEvent.Trajectories);
    }

    /// <summary>
    /// Raises one MotionObjectEvent per description and, when storage is connected, saves each one
    /// before moving on. In Mosse mode it then emits track elements for every finished trajectory.
    /// </summary>
    private void PublishObjects(IReadOnlyList<IMotionObjectDescription> metaData, IEnumerable<Trajectory> trajectories)
    {
        foreach (var detectedObject in metaData)
        {
            var rect = detectedObject.ObjectRect;
            byte[] serialized = null;
            // An object without an index is published with class -1, subclass 0, and no serialized
            // index or embedding.
            var classId = -1;
            var subClassId = 0;

            float[] embedding=null;

            if (detectedObject.Index != null)
            {
                serialized = detectedObject.Index.Serialize();

                var objClass = detectedObject.Index.GetObjectClass();

                classId = (int)objClass;
                subClassId = detectedObject.Index.GetObjectSubClass();

                // Embeddings are read only for Human and Vehicle classes. The casts require the
                // index to be an McIndex wrapping a PersonIndex or VehicleIndex, and throw
                // otherwise.
                if (objClass == PossibleClasses.Human)
                {
                    embedding = ((PersonIndex)((McIndex)detectedObject.Index).ObjectIndex).Embedding;
                }
                if (objClass == PossibleClasses.Vehicle)
                {
                    embedding = ((VehicleIndex)((McIndex)detectedObject.Index).ObjectIndex).Embedding;
                }
            }

            var motionObjectEvent = new MotionObjectEvent(detectedObject.FrameTimeUtc,
                null,
                Guid.NewGuid(),
                detectedObject.Id,
                rect.Left,
                rect.Top,
                rect.Right,
                rect.Bottom,
                serialized,
                null,
                classId,
                subClassId,
                embedding);
            
            // The event is raised before the storage check, so subscribers receive it even on
            // roles without storage.
            EventRaised.Invoke(motionObjectEvent, false);

            if (storage == null || !storage.IsConnected())
                continue;
            
            // Blocks this frame's processing for up to 60 000 ms per object. If the save takes
            // longer, Wait returns false and the loop continues with the flush.
            Task.Run(async () => { await storage.SaveEventAsync(channelId, motionObjectEvent); })
                .Wait(60000);
            ServiceLocator.GetInstance().Flush();
        }

        // Track elements are emitted only in Mosse mode.
        if (!processWithMosse)
        {
            return;
        }

        foreach (var mosseTrajectory in from traj in trajectories where traj.IsFinished select traj)
            SendTrackElements(mosseTrajectory);
    }

    /// <summary>
    /// Flags are checked in order: NotInstalled wins over InitializeFailed, so only one stopping
    /// event is raised. GpuNotFound raises its event but still lets processing continue.
    /// </summary>
    private bool CheckAnalyticsStatus(AnalystStatusCodes analyticsStatus)
    {
        if (analyticsStatus.HasFlag(AnalystStatusCodes.NotInstalled))
        {
            EventRaised.Invoke(new ModuleNotInstalledEvent(), false);
            return false;
        }

        if (analyticsStatus.HasFlag(AnalystStatusCodes.InitializeFailed))
        {
            EventRaised.Invoke(new NnEngineNotInitializedEvent(), false);
            return false;
        }

        if (analyticsStatus.HasFlag(AnalystStatusCodes.GpuNotFound))
        {
            EventRaised.Invoke(new GpuNotWorkingEvent(), false);
        }

        return true;
    }

    /// <summary>
    /// Publishes only the nodes the Mosse tracker created, all under the trajectory id, with class
    /// -1 and no index.
    /// </summary>
    private void PublishMosseNodes(Trajectory trajectory)
    {
        foreach (var trajectoryNode in trajectory.Nodes)
        {
            if (!trajectoryNode.CreatedByMosse) continue;
            var motionObjectEvent = new MotionObjectEvent(trajectoryNode.Time, null, Guid.NewGuid(), trajectory.Id,
                trajectoryNode.ObjRect.Left, trajectoryNode.ObjRect.Top, trajectoryNode.ObjRect.Right,
                trajectoryNode.ObjRect.Bottom, null, null, -1, 0, null);
            EventRaised.Invoke(motionObjectEvent, false);
        }
    }

    private void SendTrackElements(Trajectory mosseTrajectory)
    {
        // Thins the trajectory first, with a region threshold of 0.01, so fewer nodes produce
        // events.
        mosseTrajectory = mosseTrajectory.GetThinnedOutTrajectoryByPreviousPointRegion(0.01);
        if (!isIndexatorEnabled) PublishMosseNodes(mosseTrajectory);
        // Emits one segment per pair of consecutive nodes: 5 nodes give 4 events, while 0 or 1
        // node gives none.
        for (var index = 0; index < mosseTrajectory.Nodes.Count - 1; ++index)
        {
            var trackElementEvent = new TrackElementEvent
            {
                ID = mosseTrajectory.Id
            };
            var node1 = mosseTrajectory.Nodes[index];
            var node2 = mosseTrajectory.Nodes[index + 1];
            trackElementEvent.FirstTime = node1.Time.Ticks;
            trackElementEvent.EventTime = node1.Time;
            trackElementEvent.XLib = ToLibCoordinate(node1.ObjRect.X);
            trackElementEvent.YLib = ToLibCoordinate(node1.ObjRect.Y);
            trackElementEvent.WLib = ToLibCoordinate(node1.ObjRect.Width);
            trackElementEvent.HLib = ToLibCoordinate(node1.ObjRect.Height);
            trackElementEvent.XNextLib = ToLibCoordinate(node2.ObjRect.X);
            trackElementEvent.YNextLib = ToLibCoordinate(node2.ObjRect.Y);
            trackElementEvent.WNextLib = ToLibCoordinate(node2.ObjRect.Width);
            trackElementEvent.HNextLib = ToLibCoordinate(node2.ObjRect.Height);
            EventRaised?.Invoke(trackElementEvent, false);
        }
    }

    /// <summary>
    /// Scales by 65000 and clamps before truncating to ushort: 0.5 gives 32500, 1.2 gives 65000,
    /// and -0.1 gives 0.
    /// </summary>
    private static ushort ToLibCoordinate(double value)
    {
        return (ushort)Math.Min(Math.Max(value * 65000.0, 0.0), 65000.0);
    }

    /// <summary>
    /// Wraps each snapshot object in a description with an empty index and the frame time; a null
    /// snapshot yields an empty list.
    /// </summary>
    private static IReadOnlyList<IMotionObjectDescription> CreateEmptyDescriptions(ChannelSnapshot holder,
        DateTime           time)
    {
        var source = new List<IMotionObjectDescription>();
        if (holder != null)
        {
            source.AddRange(holder.Objects.Select(a =>
                (IMotionObjectDescription) new ObjectDescription(a.ObjectRect(),
                    new McIndex(new EmptyIndex()),
                    time,
                    a.Key)));
        }

        return source;
    }
}
