/*
 * Extends AlertZone with a time value and the detection classes and subclasses the zone reacts to,
 * all fixed at construction. The two short constructors set time to 30 and differ only in whether
 * the class filters are supplied; the JSON constructor restores every value, including the base
 * zone's id, name, points and direction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Analysis.VideoAnalysts;
using CommonTools.Algorithms.Tracking;
using Newtonsoft.Json;

namespace Tracking.Common
{
    [Serializable]
    [IsZkAttribute]
    public class TrackingAlertZone : AlertZone
    {
        private readonly int _time;
        private readonly DetectionClasses _detectionClasses;
        private readonly DetectionSubClasses _detectionSubClasses;

        /// <summary>
        /// Defaults to the Person and Vehicle classes and a fixed subclass set;
        /// TrackingChannelSettings repeats that subclass set literally, so changing one leaves the
        /// other as it is.
        /// </summary>
        public TrackingAlertZone(AlertZoneType type) : base(type)
        {
            _time = 30;
            _detectionClasses = DetectionClasses.Person | DetectionClasses.Vehicle;
            _detectionSubClasses = DetectionSubClasses.Person | DetectionSubClasses.Face | DetectionSubClasses.Car | DetectionSubClasses.Motion | DetectionSubClasses.Suspicious_Bag | DetectionSubClasses.Пожар | DetectionSubClasses.Дым;
        }

        public TrackingAlertZone(AlertZoneType type, DetectionClasses detectionClasses, DetectionSubClasses detectionSubClasses) : base(type)
        {
            _time = 30;
            _detectionClasses = detectionClasses;
            _detectionSubClasses = detectionSubClasses;
        }

        /// <summary>
        /// Newtonsoft.Json calls this constructor when deserializing, matching its parameters to
        /// JSON property names, because the readonly fields have no setters to fill.
        /// </summary>
        [JsonConstructor]
        public TrackingAlertZone(Guid zoneId, string name, AlertZoneType type, List<Point> points, AlertZoneDirection direction, int time, DetectionClasses detectionClasses, DetectionSubClasses detectionSubClasses)
            : base(zoneId, name, type, points, direction)
        {
            _time = time;
            _detectionClasses = detectionClasses;
            _detectionSubClasses = detectionSubClasses;
        }

        public int Time => _time;

        public DetectionClasses DetectionClasses => _detectionClasses;

        public DetectionSubClasses DetectionSubClasses => _detectionSubClasses;
    }
}
