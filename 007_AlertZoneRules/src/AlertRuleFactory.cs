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
        /// <summary>
        /// Line (Stroke) zones become LineAlertRule; every other zone type is treated as a polygon.
        /// A zone with the wrong point count throws from its constructor.
        /// </summary>
        private static SafetyGearRuleBase CreateRule(AlertInfo alertInfo)
        {
            SafetyGearRuleBase rule;
            if (alertInfo.AlertZone.Type == AlertZoneType.Stroke)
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
            // The null filter never removes anything, since CreateRule always returns a new rule
            // or throws. One bad zone aborts the whole channel.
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
            if (alertInfo.AlertZone.Points.Count != 2)
            {
                throw new ArgumentException("settings.Points.Count != 2");
            }

            lineStart = BKdZo6NhkZm().AlertZone.Points[0];
            lineEnd = BKdZo6NhkZm().AlertZone.Points[1];
            direction = BKdZo6NhkZm().AlertZone.Direction;
        }

        public override IReadOnlyList<Gardalor.RealTimeFrameProviding.RawEvent> EvaluateEvents(Trajectory2 trajectory, DateTime time)
        {
            var events = new List<Gardalor.RealTimeFrameProviding.RawEvent>();
            var crossing = FindCrossing(trajectory, out var crossingIndex);
            var detection = trajectory.ktCZlKaaYqJ()[crossingIndex];
            var bounds = (System.Windows.Rect)detection.i0XZoVosqCt();
            // The sign of the crossing gives its side: positive counts as A to B, negative as B to
            // A.
            var crossedAToB = direction == AlertZoneDirection.AToB && crossing > 0;
            var crossedBToA = direction == AlertZoneDirection.BToA && crossing < 0;
            // Events are built even when alarm is false, so a non-crossing frame is still passed
            // on with alarm off.
            var alarm = direction == AlertZoneDirection.Any && crossing != 0 || crossedAToB || crossedBToA;
            var alertEvents = RnUZoLgRIG2(bounds, trajectory, detection.MJeZohEPtiQ(), alarm);
            events.AddRange(alertEvents);
            return events;
        }

        private int FindCrossing(Trajectory2 trajectory, out int crossingIndex)
        {
            var crossing = 0;
            crossingIndex = 0;
            // With fewer than two points there is no segment to test, so there is no crossing.
            if (trajectory.ktCZlKaaYqJ().Count <= 1)
            {
                return 0;
            }

            // Only the last 20 steps are scanned, newest first, so the most recent crossing wins.
            // With 50 detections, index runs 49 down to 30, pairing each point with the one before
            // it.
            for (int first = Math.Max(1, trajectory.ktCZlKaaYqJ().Count - 20), index = trajectory.ktCZlKaaYqJ().Count - 1; index >= first; index--)
            {
                var current = trajectory.ktCZlKaaYqJ()[index].wy7Zo412IXf();
                crossing = FPuwtrlniVJtOi8EbWOB.HVdREXoPN4gqrgxkH7ov.sdroP8k5768(trajectory.ktCZlKaaYqJ()[index - 1].wy7Zo412IXf(), current, lineStart, lineEnd);
                if (crossing != 0)
                {
                    // Holds the earlier point of the crossing pair. It stays 0 when nothing
                    // crossed, so the first detection is reported then.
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

        public override IReadOnlyList<Gardalor.RealTimeFrameProviding.RawEvent> EvaluateEvents(Trajectory2 trajectory, DateTime time)
        {
            var events = new List<Gardalor.RealTimeFrameProviding.RawEvent>();
            var lastDetection = trajectory.ktCZlKaaYqJ().Last();
            var inside = FPuwtrlniVJtOi8EbWOB.HVdREXoPN4gqrgxkH7ov.yJfoPKRyXep(lastDetection.wy7Zo412IXf(), BKdZo6NhkZm().AlertZone.Points);
            // Once the person is outside, the trajectory's entry for this zone is dropped so the
            // next entry starts fresh, and no events are returned.
            if (!inside)
            {
                if (trajectory.d3NZlnWKxK3().ContainsKey(BKdZo6NhkZm()))
                {
                    trajectory.d3NZlnWKxK3().Remove(BKdZo6NhkZm());
                }

                return events;
            }

            var alertEvents = RnUZoLgRIG2((System.Windows.Rect)lastDetection.i0XZoVosqCt(), trajectory, lastDetection.MJeZohEPtiQ(), inside);
            events.AddRange(alertEvents);
            return events;
        }
    }
}
