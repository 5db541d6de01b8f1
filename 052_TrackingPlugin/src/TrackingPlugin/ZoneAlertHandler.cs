/*
 * Alerts on each trajectory whose newest point lies inside the configured polygon, after class and
 * stuck filtering. The dwell handler derives from this class and reuses IsNodeInside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.RealTimeFrameProviding;
using CommonTools.Algorithms.Tracking;
using Tracking.Common;

namespace TrackingPlugin
{
  internal class ZoneAlertHandler : AlertZoneHandler
  {
    public ZoneAlertHandler(TrackingAlertZone settings, bool useAdvancedTracking)
      : base(settings, useAdvancedTracking)
    {
      if (((AlertZone) settings).Points.Count < 3)
        throw new ArgumentException("settings.Points.Count < 3");
    }

    public override IReadOnlyList<RawEvent> ProcessTrajectory(Trajectory trajectory)
    {
      List<RawEvent> alerts = new List<RawEvent>();
      if (!this.TryGetDetectionClass(trajectory, out DetectionClasses mainClass, out int subClass) || this.IsTrajectoryStuck(trajectory))
        return alerts;
      TrajectoryNode node = trajectory.Nodes.Last<TrajectoryNode>();
      if (!this.IsNodeInside(node))
        return alerts;
      // Every frame inside the zone yields an alert, but at most one per minDwellTime saves an
      // image. With the 5 s default, alerts at 0 s, 2 s and 5 s save images only at 0 s and 5 s.
      bool saveImage = node.Time - this.lastAlertTime >= this.minDwellTime;
      if (saveImage)
        this.lastAlertTime = node.Time;
      RawEvent rawEvent = this.CreateAlertEvent(node, trajectory.Id, saveImage, mainClass, subClass);
      alerts.Add(rawEvent);
      return alerts;
    }

    protected bool IsNodeInside(TrajectoryNode node)
    {
      return PluginTools.PolygonMath.IsInsidePolygon(node.ObjPoint, (IReadOnlyList<System.Windows.Point>) this.Settings().Points);
    }
  }
}
