/*
 * Keeps one handler for each configured alert zone, built once by the factory. GetEvents passes
 * each trajectory through every handler in list order and joins their events into one list.
 */
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;
using CommonTools.Algorithms.Tracking;
using Tracking.Common;

namespace TrackingPlugin
{
  internal class AlertZoneDispatcher
  {
    private readonly List<AlertZoneHandler> _handlers;

    public AlertZoneDispatcher(TrackingChannelSettings settings, bool useAdvancedTracking)
    {
      _handlers = AlertZoneHandlerFactory.CreateHandlers(settings, useAdvancedTracking);
    }

    public IEnumerable<RawEvent> GetEvents(Trajectory traj)
    {
      var alerts = new List<RawEvent>();
      foreach (var tracker in this._handlers)
      {
        var newAlerts = tracker.ProcessTrajectory(traj);
        alerts.AddRange(newAlerts);
      }

      return alerts;
    }
  }
}
