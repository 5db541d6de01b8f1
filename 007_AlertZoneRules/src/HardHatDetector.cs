/*
 * Per-channel video analyst that filters each frame's head detections and tracker trajectories by
 * size and zone mask, passes the detections to a tracking module, and keeps one PersonTrajectory
 * per tracked person. Initialize builds the settings, the tracking module and the event builder.
 * ProcessFrame then checks status, updates the trajectory list and sends visualization, rule and
 * fps events through RawEventCallback. Installation and setup failures are stored as flags and
 * turned into status events on later frames instead of processing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using AnalyseTools.NeuralNetworks.Invokers;
using CommonTools.Algorithms.Tracking;
using HardHatDetection.Common;
using HardHatDetection.Common.Events;
using HardHatDetection.Common.TrajectoryStates;

namespace AlertZoneRules
{
    [AnalystComponent]
    [LocalizedTitle("Plugins.HardHatDetection.DetectorTitle")]
    [Guid("AC4507D5-3F91-43B2-BD43-7832E7A984AD")]
    internal sealed class HardHatDetector : VideoAnalystWithPeriodicCalback
    {
        private HardHatChannelMonitor _trackingModule;
        private AlertEventBuilder _eventGenerator;
        /// <summary>
        /// Person trajectories kept between frames and matched to tracker ids through UniqueId; any
        /// entry whose id is not seen in a frame is removed at the end of UpdateTrajectories.
        /// </summary>
        private readonly List<PersonTrajectory> _trackes;
        private ChannelSpecificSettings _settings;
        private bool _isDisposed;
        private bool _isModuleNotInstalled;
        private bool _isNodeInitializeError;
        /// <summary>
        /// Frame time of the last fps event; it starts at DateTime.MinValue, so the first frame
        /// always sends one.
        /// </summary>
        private DateTime _lastTimeTrajectoryUpdated;

        public HardHatDetector()
        {
            _isDisposed = false;
            _trackes = new List<PersonTrajectory>();
        }

        public override Guid GetModuleGuid()
        {
            return Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3");
        }

        public override TimeSpan GetFrameInterval()
        {
            // About 30.3 ms between analysed frames, i.e. roughly 33 frames per second.
            return TimeSpan.FromMilliseconds(1000D / 33);
        }

        public override bool IsAlwaysActive()
        {
            return true;
        }

        public override void Initialize(Guid channelId, ChannelContext context, VideoAnalystSettings settings,
            VideoAnalystCallbackSubscriber callbackSubscriber)
        {
            // The analysis zone is set before the telephony check, so it is applied even on
            // servers that skip the rest of setup.
            base.SetAnalysisZone(settings.GeneralSettings.AnalysisZone);
            if (base.GetServerRole() == ServerRole.Telephony)
                return;
            try
            {
                var moduleFolder = HardHatNative.GetModuleFolder(HardHatDetectionGuid);
                var defaultModuleFolder = HardHatNative.GetDefaultModulesFolder();
                // A missing module folder does not throw; it sets a flag that CheckStatusCode
                // turns into a ModuleNotInstalledEvent on each frame.
                if (moduleFolder is null)
                {
                    AppLogger.GetCurrent()?.Error(
                        $"HardHat: Folder with module not found in {defaultModuleFolder}. The module might not haven been installed.");
                    _isModuleNotInstalled = true;
                    return;
                }

                var channelSpecificSettings = settings.ModuleSettings.ServerModuleSettings as ChannelSpecificSettings;
                _settings = channelSpecificSettings ?? ChannelSpecificSettings.GetDefaultSettings();
                _trackingModule = new HardHatChannelMonitor(context.GetFrameSize(), _settings);
                _eventGenerator = new AlertEventBuilder(_settings);
            }
            catch (Exception ex)
            {
                // Any setup failure is kept as a flag, so each later frame reports an
                // engine-not-initialized event instead of being processed.
                _isNodeInitializeError = true;
                AppLogger.GetCurrent()?.Error(ex, "HardHat: failed to initialize module");
            }
        }

        public override void Dispose()
        {
            if (_isDisposed)
                return;
            _trackingModule?.Dispose();
            _isDisposed = true;
        }

        public override void ProcessFrame(VideoFrame frame, FrameContext context, MediaSampleAnalyticsData data)
        {
            // Frames are skipped entirely when CheckStatusCode reports a blocking problem; it has
            // already sent the matching status event.
            if (!CheckStatusCode(data.GetAnalystStatusCode()))
                return;
            try
            {
                var moduleFrameAnalyticsData = (HardHatDetectionAnalyticsData) data;
                var detectionObjects = moduleFrameAnalyticsData.HeadDetections()
                    .Where(obj => GetDetectionObjectMeetsConditions(obj))
                    .ToList();
                // Lazily filtered: the zone test on each trajectory's last node runs only while
                // UpdateTrajectories enumerates it.
                var trajectories = moduleFrameAnalyticsData.Trajectories().Where(obj => FindObjectInZone(obj));

                var results = _trackingModule.ProcessFrame(frame, detectionObjects,
                    moduleFrameAnalyticsData.ObjectColors(),
                    moduleFrameAnalyticsData.HeadInfos());
                UpdateTrajectories(trajectories, results);
                CalculateFpsAndSendInformationEvents(frame.GetTime(), moduleFrameAnalyticsData.FramesPerSecond());
            }
            catch (Exception ex)
            {
                AppLogger.GetCurrent()?.Error(ex, "Failed to process safety gear");
            }
        }

        public override OutputDataContract PassThrough(Guid analystServicesId, RequestDataContract request,
            OutputDataContract response)
        {
            return response;
        }

        public override object GetModuleStatus()
        {
            if (!HardHatNative.IsModuleInstalled(HardHatDetectionGuid))
                return RequestStatus.ModuleNotInstalled;
            return CheckPersonDetectionModelFormat()
                ? RequestStatus.Ok
                : RequestStatus.IncorrectAnalyticsConfiguration;
        }

        private static bool CheckPersonDetectionModelFormat()
        {
            // Status is Ok only when the default model format's default device type is Ism;
            // otherwise the configuration is reported as incorrect.
            var firstModelFormat = new ModelSessionFactory(HardHatDetectionGuid, true).DefaultModelFormat()
                .DefaultUsageDeviceType();
            return firstModelFormat == AnalyseTools.NeuralNetworks.Invokers.DeviceQueue.DeviceType.Ism;
        }

        private bool CheckStatusCode(AnalystStatusCodes status)
        {
            // Checks run in priority order: not installed, then setup failure, then a GPU warning
            // that still lets the frame be processed.
            if (status.HasFlag(AnalystStatusCodes.NotInstalled) || _isModuleNotInstalled)
            {
                RawEventCallback.Invoke(new ModuleNotInstalledEvent(), false);
                return false;
            }

            if (_isNodeInitializeError || status.HasFlag(AnalystStatusCodes.InitializeFailed) ||
                !_trackingModule.IsInitialized)
            {
                RawEventCallback.Invoke(new NnEngineNotInitializedEvent(), false);
                return false;
            }

            if (_settings.UseAdvancedTracking && status.HasFlag(AnalystStatusCodes.GpuNotFound))
                RawEventCallback.Invoke(new GpuNotWorkingEvent(), false);

            return true;
        }

        private bool GetDetectionObjectMeetsConditions(DetectedObject objectInside)
        {
            var isObjectInBoundaries = IsObjectInBoundaries(objectInside);
            var isInsideSelectedZone = ZoneMaskHelper.IsInZone((Rect) objectInside, _settings.Zone.Map);

            return isObjectInBoundaries && isInsideSelectedZone;
        }

        private bool IsObjectInBoundaries(DetectedObject objectInside)
        {
            // Bounds are strict on both sides: with a minimum of 10x10 and a maximum of 100x100, a
            // box 10 or 100 wide is rejected and one 11 to 99 wide is accepted.
            if (_settings.MinObjectSize.Width < objectInside.Width())
                if (_settings.MinObjectSize.Height < objectInside.Height())
                    if (_settings.MaxObjectSize.Width > objectInside.Width())
                        if (_settings.MaxObjectSize.Height > objectInside.Height())
                            return true;
            return false;
        }

        private void UpdateTrajectories(IEnumerable<Trajectory> trajectories, IReadOnlyList<FrameDetection> packageDatas)
        {
            var foundTrajectories = new HashSet<Guid>();
            // Detections are matched to tracker nodes through the hash of their rectangle. Two
            // detections with equal rectangles give a duplicate key, so ToDictionary throws and
            // ProcessFrame logs it and drops the frame.
            var boxToData = packageDatas.ToDictionary(obj => ((Rect)obj.Data).GetHashCode());
            var idToTrajectory = _trackes.ToDictionary(traj => traj.UniqueId);
            foreach (var trajectory in trajectories)
            {
                // Uses the most recent node that carries detection data; Last throws if the
                // trajectory has none.
                var data = trajectory.Nodes.Last(node => node.Data is DetectionAndTrackingData).Data as
                    DetectionAndTrackingData;
                // Only trajectories whose latest detection is labelled person are kept. Skipped
                // ones are not marked as found, so their stored trajectory is removed below.
                if (data is null || data.RawLabel != "person")
                    continue;
                foundTrajectories.Add(trajectory.Id);
                if (idToTrajectory.ContainsKey(trajectory.Id))
                {
                    var packageTrajectory = idToTrajectory[trajectory.Id];
                    var boundingBoxHash = data.BoundingBoxHash;
                    if (boxToData.ContainsKey(boundingBoxHash))
                        packageTrajectory.AddItem(boxToData[boundingBoxHash]);

                    // A finished tracker trajectory moves its stored person trajectory to the last
                    // node, even when no detection matched this frame.
                    if (trajectory.IsFinished)
                        packageTrajectory.DoGhostMove(trajectory.Nodes.Last());
                }
                else
                {
                    var boundingBoxHash = data.BoundingBoxHash;
                    // A new person trajectory is created only when its latest node matches a
                    // detection from this frame, and it is seeded with that detection.
                    if (boxToData.ContainsKey(boundingBoxHash))
                    {
                        var trajectoryToAdd = new PersonTrajectory(trajectory.Id, boxToData[boundingBoxHash]);
                        _trackes.Add(trajectoryToAdd);
                        idToTrajectory.Add(trajectoryToAdd.UniqueId, trajectoryToAdd);
                    }
                }
            }

            // Drops every stored trajectory whose id was not among this frame's in-zone person
            // trajectories.
            _trackes.RemoveAll(traj => !foundTrajectories.Contains(traj.UniqueId));
        }

        private void CalculateFpsAndSendInformationEvents(DateTime time, double fps)
        {
            var needUpdate = false;
            // Fps events are throttled to one per more than 333 ms of frame time; visualization
            // and rule events are sent on every frame.
            if (time - _lastTimeTrajectoryUpdated > TimeSpan.FromMilliseconds(333))
            {
                _lastTimeTrajectoryUpdated = time;
                needUpdate = true;
            }

            var states = new List<TrajectoryState>();
            var zones = new List<AlertZone>();
            foreach (var trajectory in _trackes)
            {
                // States and zones are appended from the Values and Keys of the same collection,
                // so the two lists line up index by index as long as it enumerates both in the
                // same order.
                states.AddRange(trajectory.TrajectoryStates.Values);
                zones.AddRange(trajectory.TrajectoryStates.Keys.Select(info => info.AlertZone));
            }

            var trajectoryStateVisualizationEvent =
                new TrajectoryStateVisualizationEvent(states, zones);

            RawEventCallback.Invoke(trajectoryStateVisualizationEvent, false);
            foreach (var trajectory in _trackes)
            {
                var rawEvents = _eventGenerator.GenerateEvents(trajectory, time);
                foreach (var rawEvent in rawEvents)
                    RawEventCallback.Invoke(rawEvent, true);
            }

            // A negative fps skips the event, and anything below 10 fps is flagged as not proper,
            // e.g. 8.5 gives a flagged event.
            if (fps >= 0 && needUpdate)
            {
                var isNotProperFps = fps < 10;

                var fpsEvent = new FpsEvent(fps, isNotProperFps);
                RawEventCallback?.Invoke(fpsEvent, false);
            }
        }

        private static readonly Guid HardHatDetectionGuid = Guid.Parse("AC4507D5-3F91-43B2-BD43-7832E7A984AD");

        private bool FindObjectInZone(Trajectory trajectory)
        {
            var point = trajectory.Nodes.Last().ObjRect;
            return ZoneMaskHelper.IsInZone(point, _settings.Zone.Map);
        }
    }
}
