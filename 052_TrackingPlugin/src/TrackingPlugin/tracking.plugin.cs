/*
 * Registers the tracking analyst and, for each channel, turns the tracker's trajectories into
 * events. ConfigureChannel must run first: it loads settings or defaults, builds the alert
 * dispatcher and, with advanced tracking, collects the union of all zones' detection labels.
 * ProcessTrajectories checks the analyst status and picks detected or motion trajectories.
 * HandleTrajectories then filters them by size, zone map and label before raising thinned track
 * events, alert events and throttled FPS events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.RealTimeFrameProviding;
using AnalyseTools.NeuralNetworks.Invokers;
using CommonTools.Algorithms.Tracking;
using GUISDK;
using Tracking.Common;
using Tracking.Common.Events;
using Tracking.Common.Events.StatusEvents;

namespace TrackingPlugin
{
  [Guid("72C46AA5-D44C-44D6-9FCF-45AB8F568274")]
  internal class TrackingServerPlugin : PluginContracts.IPluginDescriptor
  {
    public Guid Id => new Guid("72C46AA5-D44C-44D6-9FCF-45AB8F568274");
    public string Name => "Tracking.Server";
    public string Manufacturer => "Example Vendor Ltd";
    public void Initialize(PluginContracts.IPluginRegistrar api)
    {
      Tracking.Server.Host.TrackingModuleHost.Initialize(api);
      api.RegisterAnalystType(typeof(TrackerPlugin));
    }
  }

  [Guid("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0")]
  [Tracking.Server.Host.TrackingAnalystAttribute]
  [PluginContracts.AnalystNameKeyAttribute("Tracker.Plugins.TrackerPluginName")]
  [PluginContracts.ChannelAnalystAttribute]
  internal class TrackerPlugin : PluginContracts.TrajectoryAnalystBase
  {
    private DateTime _prevFps;
    private TrackingChannelSettings _settings;
    private AlertZoneDispatcher _alertFactory;
    private HashSet<string> _allDetectionNames;
    private bool _useAdvancedTracking;

    private PluginContracts.VideoAnalyst EventSource => (PluginContracts.VideoAnalyst) this;

    [SpecialName]
    public override Guid GetModuleId()
    {
      return Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3");
    }

    [SpecialName]
    public override VAPixelFormat GetPixelFormat()
    {
      return VAPixelFormat.BGRA32;
    }

    [SpecialName]
    public override bool ShouldProcessEveryFrame()
    {
      return true;
    }

    [SpecialName]
    public override bool IsExclusive()
    {
      return false;
    }

    [SpecialName]
    public override TimeSpan GetFrameInterval()
    {
      // 1000/33 ms is about 30.3 ms between frames, roughly 33 frames per second.
      return TimeSpan.FromMilliseconds(1000.0 / 33.0);
    }

    public override void ConfigureChannel(
      Guid framesSourceId,
      PluginContracts.AnalystHost config,
      PluginContracts.AnalystInitialisation typedConfig,
      PluginContracts.AnalystContainer container)
    {
      try
      {
        TrackingChannelSettings trackingChannelSettings = typedConfig.StoredSettings.Settings as TrackingChannelSettings;
        // A missing stored settings object, or one of another type, falls back to the defaults.
        _settings = trackingChannelSettings ?? TrackingChannelSettings.GetDefaultSettings();
        _useAdvancedTracking = _settings.UseAdvancedTracking;
        _alertFactory = new AlertZoneDispatcher(_settings, _useAdvancedTracking);
        // Without advanced tracking the label set stays unassigned; HandleTrajectories reads it
        // only when advanced tracking is on.
        if (!_useAdvancedTracking)
          return;
        _allDetectionNames = new HashSet<string>();
        foreach (TrackingAlertZone alert in _settings.Alerts)
        {
          HashSet<string> strSet = NeuralDetection.DetectionLabels.GetLabels(alert.DetectionClasses, alert.DetectionSubClasses);
          _allDetectionNames.UnionWith(strSet);
        }
      }
      catch (Exception ex)
      {
        Tracking.Server.Host.TrackingModuleHost.GetLog()?.f9y57Vlv7Ml(ex, "Failed to initialize tracking");
      }
    }

    public override void ProcessTrajectories(
      PluginContracts.TimedFrame channel,
      PluginContracts.FrameProcessor tracker,
      PluginContracts.TrackingOutput output)
    {
      try
      {
        // A not-installed or failed-initialization status raises a status event and skips the
        // frame. A missing GPU only raises an event and processing continues.
        if (!CheckAnalystStatus(output.GetStatus()))
          return;
        ChannelAnalysts.DetectionTrackingOutput trackingOutput = (ChannelAnalysts.DetectionTrackingOutput) output;
        // Advanced tracking uses detection-based trajectories, otherwise motion trajectories; the
        // cast expects the output to be a DetectionTrackingOutput.
        IReadOnlyList<Trajectory> source = _useAdvancedTracking ? trackingOutput.GetDetectedTrajectories() : trackingOutput.GetMotionTrajectories();
        HandleTrajectories(channel.bVgJBiyYhJW(), source, output.GetFps());
      }
      catch (Exception ex)
      {
        Tracking.Server.Host.TrackingModuleHost.GetLog()?.f9y57Vlv7Ml(ex, "Failed to process tracking");
      }
    }

    private void HandleTrajectories(DateTime time, IReadOnlyList<Trajectory> trajectories, double fps)
    {
      bool flag = false;
      // Track-resolve and FPS events go out at most once per 500 ms of frame time. Frames at 0.0,
      // 0.3 and 0.6 s set the flag on the first and third only, because _prevFps starts at the
      // minimum date.
      if (time - _prevFps > TimeSpan.FromMilliseconds(500.0))
      {
        _prevFps = time;
        flag = true;
      }
      foreach (Trajectory trajectory in trajectories)
      {
        // Both tests use the newest node's box, and the size bounds are strict on both the minimum
        // and maximum side.
        bool detectionSize = TracjectorySizeFitsDetectionSize(trajectory, _settings.MinObjectSize, _settings.MaxObjectSize);
        bool trajectoryFitZone = IsTrajectoryPointFitZone(trajectory, _settings.Zone);
        if (detectionSize && trajectoryFitZone)
        {
          if (_useAdvancedTracking)
          {
            string rawLabel = (Trajectory.GetLastNodeCreatedFromDetection(trajectory).Data as DetectionAndTrackingData)?.RawLabel ?? "";
            // A trajectory whose label is in no zone's class list is skipped entirely, for track
            // events as well as alerts.
            if (!_allDetectionNames.Contains(rawLabel))
              continue;
          }
          if (flag)
          {
            // The trajectory is thinned by previous-point region with 0.01 and then thinned again.
            // If fewer than two nodes remain, continue also skips this trajectory's alerts for the
            // frame.
            Trajectory forNewTrajectory = trajectory.GetThinnedOutTrajectoryByPreviousPointRegion(0.01).GetThinnedOutTrajectory();
            if (forNewTrajectory.Nodes.Count < 2)
              continue;
            TrackResolveEvent e = new TrackResolveEvent(forNewTrajectory);
            EventSource.RaiseAnalystEvent?.Invoke(e, false);
          }
          // Alerts are checked on every frame, not only on throttled ones.
          if (trajectory.Nodes.Count >= 2)
          {
            foreach (RawEvent e in _alertFactory.GetEvents(trajectory))
              EventSource.RaiseAnalystEvent?.Invoke(e, true);
          }
        }
      }
      // FPS is reported only on throttled frames with a non-negative rate, and is flagged as an
      // alert below 10.
      if (!(fps >= 0.0 && flag))
        return;
      bool isAlert = fps < 10.0;
      FpsEvent e1 = new FpsEvent(fps, isAlert);
      EventSource.RaiseAnalystEvent?.Invoke(e1, false);
    }

    public override void Dispose()
    {
    }

    public override object GetHealthStatus()
    {
      // Returns 1 when the neural network module is not installed, 2 when the selected device is
      // not a GPU, and 0 otherwise.
      if (!NeuralDetection.NeuralNetworkModules.IsInstalled(NeuralNetworkId))
        return 1;
      return !IsGpuDeviceUsed() ? 2 : 0;
    }

    private bool CheckAnalystStatus(AnalystStatusCodes state)
    {
      if (state.HasFlag(AnalystStatusCodes.NotInstalled))
      {
        EventSource.RaiseAnalystEvent.Invoke(new ModuleNotInstalledEvent(), false);
        return false;
      }
      if (state.HasFlag(AnalystStatusCodes.InitializeFailed))
      {
        EventSource.RaiseAnalystEvent.Invoke(new NnEngineNotInitializedEvent(), false);
        return false;
      }
      // Reads the settings flag rather than _useAdvancedTracking; ConfigureChannel sets both from
      // the same value.
      if (_settings.UseAdvancedTracking && state.HasFlag(AnalystStatusCodes.GpuNotFound))
        EventSource.RaiseAnalystEvent.Invoke(new GpuNotWorkingEvent(), false);
      return true;
    }

    private static bool IsGpuDeviceUsed()
    {
      return new NeuralDetection.NetworkDeviceSelector(NeuralNetworkId, true).GetDevice().GetDeviceType() ==
        AnalyseTools.NeuralNetworks.Invokers.DeviceQueue.DeviceType.GPU;
    }

    /// <summary>
    /// Maps the centre of the newest box into the zone mask grid, clamped to its bounds. A centre x
    /// of 0.5 on a 100-wide map gives column 50, and 1.2 clamps to 99.
    /// </summary>
    private static bool IsTrajectoryPointFitZone(Trajectory trajectory, ZoneBase zone)
    {
      System.Windows.Rect objRect = trajectory.Nodes.Last<TrajectoryNode>().ObjRect;
      int num1 = (int) ((objRect.X + objRect.Width / 2.0) * zone.MapWidth);
      int x = Math.Max(0, Math.Min(num1, zone.MapWidth - 1));
      int num2 = (int) ((objRect.Y + objRect.Height / 2.0) * zone.MapHeight);
      int y = Math.Max(0, Math.Min(num2, zone.MapHeight - 1));
      return zone.Map[y, x] > 0;
    }

    private static bool TracjectorySizeFitsDetectionSize(
      Trajectory trajectory,
      System.Windows.Rect minObjectSize,
      System.Windows.Rect maxObjectSize)
    {
      System.Windows.Rect objRect = trajectory.Nodes.Last<TrajectoryNode>().ObjRect;
      bool flag1 = objRect.Width > minObjectSize.Width && objRect.Height > minObjectSize.Height;
      bool flag2 = objRect.Width < maxObjectSize.Width && objRect.Height < maxObjectSize.Height;
      return flag1 && flag2;
    }

    /// <summary>
    /// Matches the analyst's Guid attribute; used to query module installation and device
    /// selection.
    /// </summary>
    private static readonly Guid NeuralNetworkId = Guid.Parse("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0");
  }
}
