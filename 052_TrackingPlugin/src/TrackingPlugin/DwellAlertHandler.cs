using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.RealTimeFrameProviding;
using CommonTools.Algorithms.Tracking;
using Tracking.Common;

namespace TrackingPlugin
{
  /// <summary>
  /// Logic is trajectories are created for all objects and removed when object leave a frame, 
  /// so if object appears in the zone we don't want to show an alert
  /// Track is considered to be “lost”, if alert type is “lost object” and object stays in zone for longer than the configured time
  /// </summary>
  internal class DwellAlertHandler : ZoneAlertHandler
  {
    private readonly TimeSpan _dwellTime;
    private readonly Timer _resetTimer;
    private bool _isObjectInZone;
    private DateTime _enterTime;

    public DwellAlertHandler(
      TrackingAlertZone aSettings,
      bool useAdvancedTracking)
      : base(aSettings, useAdvancedTracking)
    {
      // Time is in seconds; it is also the minimum gap between alerts that save an image.
      this._dwellTime = TimeSpan.FromSeconds((double) aSettings.Time);
      this.minDwellTime = this._dwellTime;
      // If no trajectory is seen inside the zone for 5 s, the timer clears the stay, so short gaps
      // in tracking keep the entry time.
      this._resetTimer = new Timer(5000.0)
      {
        AutoReset = false
      };
      this._resetTimer.Elapsed += new ElapsedEventHandler(this.OnResetTimerElapsed);
      // Starts outside the zone with no entry time.
      this.Reset();
    }

    public override IReadOnlyList<RawEvent> ProcessTrajectory(Trajectory trajectory)
    {
      List<RawEvent> alerts = new List<RawEvent>();
      if (!this.TryGetDetectionClass(trajectory, out DetectionClasses mainClass, out int subClass))
        return alerts;
      TrajectoryNode node1 = trajectory.Nodes.Last<TrajectoryNode>();
      bool flag = this.IsNodeInside(node1);
      if (flag)
      {
        // Stop then Start restarts the one-shot 5 s countdown on each node inside.
        this._resetTimer.Stop();
        this._resetTimer.Start();
        // State is per handler, not per trajectory: the first object inside sets the entry time
        // for every later one.
        if (!this._isObjectInZone)
        {
          this._isObjectInZone = true;
          this._enterTime = node1.Time;
        }
      }
      // No alert until the stay reaches the dwell time, e.g. 10 s after the recorded entry.
      if (!this._isObjectInZone || node1.Time - this._enterTime < this._dwellTime)
        return alerts;
      // Once the dwell time is reached, an alert is raised on every frame the object is inside;
      // only image saving is throttled.
      if (flag)
      {
        bool saveImage = node1.Time - this.lastAlertTime >= this.minDwellTime;
        if (saveImage)
          this.lastAlertTime = node1.Time;
        RawEvent rawEvent = this.CreateAlertEvent(node1, trajectory.Id, saveImage, mainClass, subClass);
        alerts.Add(rawEvent);
      }
      return alerts;
    }

    private void OnResetTimerElapsed(object aSender, ElapsedEventArgs aEventArgs)
    {
      // Runs on a timer thread, so it can change the zone state between trajectory calls.
      this.Reset();
    }

    private void Reset()
    {
      this._isObjectInZone = false;
      this._enterTime = DateTime.MinValue;
    }
  }
}
