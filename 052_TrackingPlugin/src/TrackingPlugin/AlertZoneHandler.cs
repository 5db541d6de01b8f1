using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.RealTimeFrameProviding;
using CommonTools.Algorithms.Tracking;
using Tracking.Common;
using Tracking.Common.Events;

namespace TrackingPlugin
{
  /// <summary>
  /// gettings trajectories at the input of this tracker, checks for their compliance with some conditions, and generates alerts based on it . For one alert zone there is its own tracker
  /// </summary>
  internal abstract class AlertZoneHandler
  {
    /// <summary>
    /// Starts at DateTime.MinValue so the first alert always saves an image.
    /// </summary>
    protected DateTime lastAlertTime;
    /// <summary>
    /// the importance of this is that it is created for each alert separately, 
    /// and a unique zone id is assigned to it so that when the alert is searched, it is clear for which tracker and for which zone it is
    /// </summary>
    private readonly Guid _zoneId;
    /// <summary>
    /// classes and subclasses that can trigger the alert. if there are no, then the zone has no set classes. and all that hit it go through
    /// </summary>
    private readonly HashSet<string> _detectionNames;

    public abstract IReadOnlyList<RawEvent> ProcessTrajectory(
      Trajectory trajectory);

    /// <summary>
    /// how much time must pass since the last saved alert before a new alert with a saved image is generated
    /// </summary>
    protected TimeSpan minDwellTime = TimeSpan.FromSeconds(5.0);
    private readonly AlertZone _zone;

    protected AlertZoneHandler(TrackingAlertZone settings, bool useAdvancedTracking)
    {
      this._zone = settings;
      this._zoneId = Settings().ZoneId;
      this.lastAlertTime = DateTime.MinValue;
      // Without advanced tracking the set is empty, so every class is accepted.
      this._detectionNames = useAdvancedTracking ? NeuralDetection.DetectionLabels.GetLabels(settings.DetectionClasses, settings.DetectionSubClasses) : new HashSet<string>();
    }

    [SpecialName]
    private bool HasNoDetectionClasses()
    {
      return this._detectionNames.Count == 0;
    }

    [SpecialName]
    protected AlertZone Settings()
    {
      return this._zone;
    }

    protected bool TryGetDetectionClass(
      Trajectory trajectory,
      out DetectionClasses mainClass,
      out int subClass)
    {
      if (this.HasNoDetectionClasses())
      {
        mainClass = DetectionClasses.Nothing;
        subClass = 0;
        // With no configured classes any trajectory is accepted and reported with class None.
        return true;
      }
      string str = (Trajectory.GetLastNodeCreatedFromDetection(trajectory).Data as DetectionAndTrackingData)?.RawLabel ?? string.Empty;
      Tuple<PossibleClasses, int> tuple = NeuralDetection.DetectionLabels.GetClass(str);
      mainClass = NeuralDetection.DetectionLabels.ToDetectionClass(tuple.Item1);
      subClass = tuple.Item2;
      // The class is decoded even when the label is rejected; callers use the outputs only on
      // true.
      return this._detectionNames.Contains(str);
    }

    protected bool IsTrajectoryStuck(Trajectory trajectory)
    {
      // Without configured classes a trajectory never counts as stuck, so handlers that skip
      // stuck trajectories never skip it.
      if (this.HasNoDetectionClasses())
        return false;
      return trajectory.StuckStatus == StuckStatus.Stuck;
    }

    protected RawEvent CreateAlertEvent(
      TrajectoryNode node,
      Guid trajectoryId,
      bool saveImage,
      DetectionClasses mainClass,
      int subClass)
    {
      TrackAlertEvent alert = saveImage ? new TrackAlertSaveableEvent() : new TrackAlertEvent();
      alert.AlertID = Guid.NewGuid();
      alert.TrajectoryId = trajectoryId;
      alert.AlertZoneID = this._zoneId;
      alert.AlertSettings = this.Settings();
      alert.AlertType = this.Settings().Type;
      ((RawEvent) alert).Comment = this.Settings().Name;
      ((RawEvent) alert).EventTime = node.Time;
      alert.AlertTime = node.Time.Ticks;
      alert.DetectionClass = mainClass;
      alert.DetectionSubClass = subClass;
      System.Windows.Rect objRect = node.ObjRect;
      // The box is clipped to the unit frame: a left edge of -0.1 with width 0.3 becomes X 0 and
      // width 0.2.
      double x = objRect.X;
      if (x < 0.0)
      {
        objRect.Width += x;
        objRect.X = 0.0;
      }
      double y = objRect.Y;
      if (y < 0.0)
      {
        objRect.Height += y;
        objRect.Y = 0.0;
      }
      double num1 = objRect.X + objRect.Width;
      if (num1 > 1.0)
        objRect.Width -= num1 - 1.0;
      double num2 = objRect.Y + objRect.Height;
      if (num2 > 1.0)
        objRect.Height -= num2 - 1.0;
      alert.XLib = AlertZoneHandler.ToLibCoordinate(objRect.X);
      alert.YLib = AlertZoneHandler.ToLibCoordinate(objRect.Y);
      alert.WLib = AlertZoneHandler.ToLibCoordinate(objRect.Width);
      alert.HLib = AlertZoneHandler.ToLibCoordinate(objRect.Height);
      return alert;
    }

    private static ushort ToLibCoordinate(double coord)
    {
      // Normalized 0..1 maps to 0..65000 and is clamped, e.g. 0.5 becomes 32500.
      return (ushort) Math.Min(Math.Max(coord * 65000.0, 0.0), 65000.0);
    }
  }
}
