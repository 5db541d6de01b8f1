/*
 * Raises an alert when a trajectory's recent movement crosses the configured two-point line,
 * optionally in only one direction. The constructor fixes the line endpoints and a direction mode.
 * ProcessTrajectory filters by alert timing, detection class and stuck status. It then scans
 * backward through node pairs two apart to find the most recent crossing and the sign of that
 * crossing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.RealTimeFrameProviding;
using CommonTools.Algorithms.Tracking;
using Tracking.Common;
using Tracking.Server.Utils;

namespace TrackingPlugin
{
  /// <summary>
  /// Determines whether trajectories crossed the line that specified during configuration directly on the client or not
  /// </summary>
  internal class LineCrossAlertHandler : AlertZoneHandler
  {
    private readonly Point _startP;
    private readonly Point _endP;
    private readonly RequestMode _mode;

    public LineCrossAlertHandler(TrackingAlertZone settings, bool useAdvancedTracking)
      : base(settings, useAdvancedTracking)
    {
      if (((AlertZone) settings).Points.Count != 2)
        throw new ArgumentException("settings.Points.Count != 2");
      this._startP = this.Settings().Points[0];
      this._endP = this.Settings().Points[1];
      if (this.Settings().Direction == AlertZoneDirection.Both)
      {
        this._mode = RequestMode.LineCrossBoth;
      }
      else
      {
        // DirectionOne maps to LineCrossDir1; any other single direction maps to LineCrossDir2.
        if (this.Settings().Direction == AlertZoneDirection.DirectionOne)
          this._mode = RequestMode.LineCrossDir1;
        else
          this._mode = RequestMode.LineCrossDir2;
      }
    }

    public override IReadOnlyList<RawEvent> ProcessTrajectory(
      Trajectory trajectory)
    {
      List<RawEvent> alerts = new List<RawEvent>();
      // Skips trajectories whose newest node is not later than the last alert, so a crossing
      // already reported is not reported again on later frames. The stamp belongs to this zone's
      // handler, so it applies to every trajectory passed to it.
      if (trajectory.Nodes.Last<TrajectoryNode>().Time <= this.lastAlertTime || 
          !this.TryGetDetectionClass(trajectory, out DetectionClasses mainClass, out int subClass) ||
          this.IsTrajectoryStuck(trajectory))
        return alerts;
      int nodeIdx;
      int detectionResult = this.FindLineCrossing(trajectory, out nodeIdx);
      if (detectionResult == 0)
        return alerts;
      // A positive crossing result counts as direction one and a negative result as direction two;
      // in Both mode either sign passes.
      bool num = this._mode == RequestMode.LineCrossDir1 && detectionResult > 0;
      bool flag = this._mode == RequestMode.LineCrossDir2 && detectionResult < 0;
      if (this._mode != RequestMode.LineCrossBoth && !num && !flag)
        return alerts;
      TrajectoryNode node = trajectory.Nodes[nodeIdx];
      // Uses a strict greater-than against minDwellTime, which is five seconds by default. For
      // example, a last alert at 10.0 s and a crossing at 15.0 s give a difference of exactly 5 s,
      // so the alert is raised without an image.
      bool saveImage = node.Time - this.lastAlertTime > this.minDwellTime;
      RawEvent rawEvent = this.CreateAlertEvent(node, trajectory.Id, saveImage, mainClass, subClass);
      alerts.Add(rawEvent);
      this.lastAlertTime = node.Time;
      return alerts;
    }

    private int FindLineCrossing(Trajectory trajectory, out int nodeIdx)
    {
      int num = 0;
      nodeIdx = 0;
      if (trajectory.Nodes.Count <= 2)
        return 0;
      // Steps back two nodes at a time from the newest, testing the segment from node n-2 to node
      // n. With 6 nodes it tests 3–5 and then 1–3, so the starting parity depends on the node
      // count. Fewer than three nodes return 0.
      for (int nIdx = trajectory.Nodes.Count - 1; nIdx >= 2; nIdx -= 2)
      {
        Point objPoint = trajectory.Nodes[nIdx].ObjPoint;
        num = PluginTools.PolygonMath.CrossingDirection(trajectory.Nodes[nIdx - 2].ObjPoint, objPoint, this._startP, this._endP);
        if (num != 0)
        {
          nodeIdx = nIdx;
          break;
        }
      }
      return num;
    }
  }
}
