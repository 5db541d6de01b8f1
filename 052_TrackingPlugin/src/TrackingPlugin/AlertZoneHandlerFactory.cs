/*
 * Turns a channel's alert zone settings into handlers. Line-intersection zones get a line-cross
 * handler, long-time-zone-moving zones get a dwell handler, and every other type gets a polygon
 * zone handler.
 */
using System.Collections.Generic;
using CommonTools.Algorithms.Tracking;
using Tracking.Common;

namespace TrackingPlugin
{
  internal static class AlertZoneHandlerFactory
  {
    private static AlertZoneHandler CreateHandler(
      TrackingAlertZone settings,
      bool useAdvancedTracking)
    {
      switch (((AlertZone) settings).Type)
      {
        case AlertZoneType.LineIntersection:
          return new LineCrossAlertHandler(settings, useAdvancedTracking);
        case AlertZoneType.LongTimeZoneMoving:
          return new DwellAlertHandler(settings, useAdvancedTracking);
        default:
          return new ZoneAlertHandler(settings, useAdvancedTracking);
      }
    }

    public static List<AlertZoneHandler> CreateHandlers(
      TrackingChannelSettings aSettings,
      bool aUseAdvancedTracking)
    {
      List<AlertZoneHandler> handlers = new List<AlertZoneHandler>();
      foreach (TrackingAlertZone aAlert in aSettings.Alerts)
      {
        // Handler constructors throw ArgumentException on a wrong point count: lines need exactly
        // two points and polygons at least three. The exception is not caught here, so one
        // malformed zone stops the whole list from being built.
        AlertZoneHandler handler = CreateHandler(aAlert, aUseAdvancedTracking);
        if (handler != null)
          handlers.Add(handler);
      }
      return handlers;
    }
  }
}
