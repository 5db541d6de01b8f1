/*
 * Wraps the face-mask tracker as a per-channel event detector. The constructor checks that the
 * module folder exists, Configure then builds the tracker and an FPS counter for the channel, and
 * ProcessFrame runs each frame through the tracker. Each frame's trajectories become a
 * visualization event, optional debug paths and one alert per alarming trajectory, all sent
 * through OnEventReady. Per-frame timing flows into the FPS counter, which raises a low-FPS event
 * back through OnFps once per minute.
 */
using IPluginInfo = PluginContracts.IPluginDescriptor;
using IPluginHost = PluginContracts.IPluginRegistrar;
using PluginContracts;
using Frame = Gardalor.Common.FrameData;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using FrameProcessing;
using HostServices;
using MaskDetection.Common;
using MaskDetection.Common.Events;
using ModuleHost;

namespace FaceMaskDetection
{
    [DisplayName("Plugins.MaskDetection.DetectorTitle")]
    [Guid("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444")]
    sealed class MaskDetectionPlugin : EventDetectorBase
    {
        /// <summary>
        /// Frame cadence requested from the host, at most five frames per second.
        /// </summary>
        public override TimeSpan UpdateInterval => TimeSpan.FromMilliseconds(200);

        /// <summary>
        /// Same value as the class's Guid attribute; used to locate the installed module folder and
        /// its handle.
        /// </summary>
        private static readonly Guid ModGui = Guid.Parse("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444");

        private FaceMaskDetector _detector;
        private MaskDetectionSettings _settings;
        /// <summary>
        /// Set only when the module folder is missing; every other method then short-circuits, so
        /// the stopwatch, detector and counter stay null.
        /// </summary>
        private readonly bool _noInstall;
        private readonly bool _debugMode;
        private readonly Stopwatch _sw;
        private FpsCounter _stat;

        public MaskDetectionPlugin()
        {
            // The early return here skips creating the stopwatch and reading debug flags.
            if (ModelLocator.FindModuleDirectory(ModGui) is null)
            {
                var dir = ModelLocator.GetSearchDirectory();
                Logger.GetDefault()?.DeveloperLog($"Mask: Folder with module not found in {dir}. The module might not haven been installed.");
                _noInstall = true;
                return;
            }
            _sw = new Stopwatch();
            // Only the on/off flag is used; the save folder from the marker file is ignored here,
            // though reading it still creates that folder.
            if (DebugFlags.ReadDebugConfig().Item1)
            {
                _debugMode = true;
            }
        }

        public override void Configure(Guid channelId, FrameSource source, DetectorConfiguration info)
        {
            if (_noInstall)
                return;
            // Settings of another type, or none, fall back to the defaults.
            var settings = info.Parameters.Settings as MaskDetectionSettings;
            _settings = settings ?? MaskDetectionSettings.GetDefaultSettings();
            _detector = new FaceMaskDetector(channelId, _settings, source);
            _stat = new FpsCounter(channelId, DateTime.UtcNow);
            // Subscribed here and removed in Dispose, so the counter's minute reports reach OnFps
            // only while the detector lives.
            _stat.FpsUpdated += OnFps;
        }

        public override void Dispose()
        {
            if (_stat != null)
            {
                _stat.FpsUpdated -= OnFps;
            }
            _detector?.Dispose();
        }

        /// <summary>
        /// Requires Configure to have run; otherwise _detector is null and IsReady throws.
        /// </summary>
        public override void ProcessFrame(Frame frame, FrameContext context, ProcessingState state)
        {
            // Reported on every frame, so the host keeps seeing the missing-module state instead
            // of a silent detector.
            if (_noInstall)
            {
                OnEventReady.Invoke(new ModuleNotInstalled(), false);
                return;
            }
            if (!_detector.IsReady())
            {
                OnEventReady.Invoke(new NnEngineNotInitializedEvent(), false);
                return;
            }
            // Times tracking plus event emission; the measured span feeds the per-minute
            // min/avg/max log.
            _sw.Start();
            try
            {
                // Any exception from tracking or event handling is logged at debug level and
                // swallowed, so one bad frame never stops the channel.
                var trajectories = _detector.Track(frame);
                ProcessTrajectories(trajectories);
            }
            catch (Exception ex)
            {
                Logger.GetDefault()?.Debug(ex, "Exception in mask detection");
            }
            finally
            {
                _sw.Stop();
                // Recorded in finally so failed frames still count; the frame's own timestamp, not
                // wall time, drives the 60-second statistics window.
                _stat.RecordFrame(frame.GetTimestamp(), _sw.Elapsed.TotalMilliseconds);
                _sw.Reset();
            }
        }

        public override ProcessingOptions TransformOptions(Guid channelId, SourceInfo info, ProcessingOptions options) => options;

        public override object GetModuleHandle() => ModelLocator.GetModule(ModGui);

        /// <summary>
        /// Sends visualization first, then debug data, then alerts; only alerts pass true as the
        /// second argument.
        /// </summary>
        private void ProcessTrajectories(IReadOnlyList<Trajectory> trajectories)
        {
            // States are taken once and reused for both the visualization event and alarm
            // selection.
            var states = trajectories.Select(traj => traj.GetState()).ToList();

            var visEvent = new MaskDetectionVisualizationEvent(states);
            OnEventReady.Invoke(visEvent, false);

            if (_debugMode)
            {
                var debugTrajs = new List<TrajectoryDebugData>();
                foreach (var trajectory in trajectories)
                {
                    var path = new List<Point>();
                    var status = new List<TrajectoryNodeDebugStatus>();
                    foreach (var node in trajectory.GetDetections())
                    {
                        // Each debug path point is a detection box centre, e.g. box X=0.2,
                        // Width=0.1 gives x=0.25.
                        path.Add(new Point(node.box.X + node.box.Width / 2, node.box.Y + node.box.Height / 2));
                        var nodeStatus = node.resultType;
                        status.Add(new TrajectoryNodeDebugStatus(nodeStatus, string.Empty, false, false));
                    }
                    var debugTrajData = new TrajectoryDebugData(path, status, trajectory.GetId());
                    debugTrajs.Add(debugTrajData);
                }

                var debugEvent = new MaskDetectionDebugTrajEvent(debugTrajs);
                OnEventReady.Invoke(debugEvent, false);
            }

            // One alert per alarming trajectory per frame, stamped with its last node's time
            // rather than processing time.
            foreach (var state in states.Where(state => state.Alarm))
            {
                var alarmEvent = new MaskDetectionAlertEvent(state.LastNodeRect)
                {
                    EventTime = state.LastNodeTime
                };
                OnEventReady.Invoke(alarmEvent, true);
            }
        }

        private void OnFps(double fps)
        {
            // The flag marks throughput under 2 FPS; e.g. 90 frames in 60 s gives 1.5 and sets it.
            var evt = new FpsEvent(fps, fps < 2);
            OnEventReady.Invoke(evt, false);
        }
    }

    /// <summary>
    /// Separate plugin descriptor with its own Guid, distinct from the detector's.
    /// </summary>
    [Guid("B673FB04-222F-4ED7-AE67-1CBDEBABB702")]
    sealed class MaskDetectionPluginInfo : IPluginInfo
    {
        public Guid Id => new Guid("B673FB04-222F-4ED7-AE67-1CBDEBABB702");

        public string Name => "MaskDetection.Server";

        public string Manufacturer => "Northwind Analytics Ltd";

        public void Initialize(IPluginHost macroscopHelper)
        {
            // The logger is initialised before registration so the detector's constructor can
            // already log.
            Logger.Init(macroscopHelper);

            // register detectors
            macroscopHelper.RegisterDetector(typeof(MaskDetectionPlugin));
        }
    }
}
