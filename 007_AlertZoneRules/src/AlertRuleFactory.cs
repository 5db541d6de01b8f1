/*
 * Turns each alert zone configured for a channel into a rule object, and checks a person's tracked
 * trajectory against that rule. CreateRules makes a line rule for line-intersection zones and a
 * polygon rule for every other zone. The line rule searches recent trajectory segments for a
 * crossing and decides on an alarm from the crossing's sign and the zone's direction. The polygon
 * rule checks only the newest detection, and both rules pass the detection's box and time to
 * CreateEvent.
 */
using System;
using System.Collections.Generic;
using CommonTools.Algorithms.Tracking;
using System.Linq;
using HardHatDetection.Common;

namespace AlertZoneRules
{
    //генератор классов, использующихся для детекции объекта в тревожной зоне

    internal static class AlertRuleFactory
    {
        private static SafetyGearRuleBase CreateRule(AlertInfo alertInfo)
        {
            SafetyGearRuleBase rule;
            if (alertInfo.AlertZone.Type == AlertZoneType.LineIntersection)
            {
                rule = new LineAlertRule(alertInfo);
            }
            else
            {
                rule = new PolygonAlertRule(alertInfo);
            }

            return rule;
        }

        public static List<SafetyGearRuleBase> CreateRules(ChannelSpecificSettings settings)
        {
            // Rules keep the order of AlertInfos, but an ArgumentException from any constructor
            // propagates out, so no rules are returned at all.
            return settings.AlertInfos.Select(CreateRule).Where(rule => rule != null).ToList();
        }
    }

    internal class LineAlertRule : SafetyGearRuleBase
    {
        private readonly System.Windows.Point lineStart;

        private readonly System.Windows.Point lineEnd;

        private readonly AlertZoneDirection direction;

        public LineAlertRule(AlertInfo alertInfo)
             : base(alertInfo)
        {
            // Exactly two points define the line: the first is its start and the second is its
            // end.
            if (alertInfo.AlertZone.Points.Count != 2)
            {
                throw new ArgumentException("settings.Points.Count != 2");
            }

            lineStart = AlertInfo.AlertZone.Points[0];
            lineEnd = AlertInfo.AlertZone.Points[1];
            direction = AlertInfo.AlertZone.Direction;
        }

        public override IReadOnlyList<Gardalor.RealTimeFrameProviding.RawEvent> EvaluateEvents(PersonTrajectory trajectory, DateTime time)
        {
            var events = new List<Gardalor.RealTimeFrameProviding.RawEvent>();
            var crossing = FindCrossing(trajectory, out var crossingIndex);
            var detection = trajectory.HelpersList[crossingIndex];
            var bounds = (System.Windows.Rect)detection.Data;
            // Because && binds tighter than ||, alarm is set by any crossing when the direction is
            // Both, or by a positive crossing for DirectionOne, or by a negative crossing for
            // DirectionSecond.
            var crossedAToB = direction == AlertZoneDirection.DirectionOne && crossing > 0;
            var crossedBToA = direction == AlertZoneDirection.DirectionSecond && crossing < 0;
            var alarm = direction == AlertZoneDirection.Both && crossing != 0 || crossedAToB || crossedBToA;
            // CreateEvent runs whether or not alarm is set. When no crossing was found, crossing
            // is 0 and the box comes from detection 0.
            var alertEvents = CreateEvent(bounds, trajectory, detection.Time, alarm);
            events.AddRange(alertEvents);
            return events;
        }

        private int FindCrossing(PersonTrajectory trajectory, out int crossingIndex)
        {
            var crossing = 0;
            crossingIndex = 0;
            if (trajectory.HelpersList.Count <= 1)
            {
                return 0;
            }

            // Segments are tested newest first, at most twenty of them: with 25 detections, first
            // is 5, so segments 23→24 down to 4→5 are checked.
            for (int first = Math.Max(1, trajectory.HelpersList.Count - 20), index = trajectory.HelpersList.Count - 1; index >= first; index--)
            {
                var current = trajectory.HelpersList[index].Center;
                crossing = PluginTools.PolygonMath.CrossingDirection(trajectory.HelpersList[index - 1].Center, current, lineStart, lineEnd);
                if (crossing != 0)
                {
                    // The index points at the earlier detection of the crossing segment.
                    crossingIndex = index - 1;
                    break;
                }
            }

            return crossing;
        }
    }

    internal class PolygonAlertRule : SafetyGearRuleBase
    {
        public PolygonAlertRule(AlertInfo alertInfo)
             : base(alertInfo)
        {
            if (alertInfo.AlertZone.Points.Count < 3)
            {
                throw new ArgumentException("settings.Points.Count < 3");
            }
        }

        public override IReadOnlyList<Gardalor.RealTimeFrameProviding.RawEvent> EvaluateEvents(PersonTrajectory trajectory, DateTime time)
        {
            var events = new List<Gardalor.RealTimeFrameProviding.RawEvent>();
            var lastDetection = trajectory.HelpersList.Last();
            // Only the latest centre is tested, so earlier points of the path do not matter.
            var inside = PluginTools.PolygonMath.IsInsidePolygon(lastDetection.Center, AlertInfo.AlertZone.Points);
            if (!inside)
            {
                // Once the person is outside the polygon, any state stored on the trajectory under
                // this AlertInfo is dropped and no events are produced.
                if (trajectory.TrajectoryStates.ContainsKey(AlertInfo))
                {
                    trajectory.TrajectoryStates.Remove(AlertInfo);
                }

                return events;
            }

            var alertEvents = CreateEvent((System.Windows.Rect)lastDetection.Data, trajectory, lastDetection.Time, inside);
            events.AddRange(alertEvents);
            return events;
        }
    }
}
