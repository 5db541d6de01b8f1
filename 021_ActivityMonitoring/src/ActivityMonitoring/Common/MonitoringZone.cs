using System;
using System.Windows;
using GUISDK;
using ZoneNames = SdkResources.Texts.ZoneNames;
#pragma warning disable 618

namespace ActivityMonitoring.Common
{

    /// <summary>
    /// Monitoring zone. Implements activity measuring.
    /// </summary>
    [Archiving2.Reporting]
    [Serializable]
    public class MonitoringZone : ZoneBase
    {
        /// <summary>
        /// Creates Monitoring zone.
        /// </summary>
        public MonitoringZone()
        {
           Name = ZoneNames.DefaultZoneName() + @" 1";
            // Unlike the InactiveTime setter, this assignment does not clamp, but the default
            // already lies within MinInactiveTime..MaxInactiveTime.
            _timeSpan = DefaultInactiveTime;
            Activity = 0.5;
            _activityState = ActivityMonitoring.Common.Activity.Active;
            Alpha = 0.001;
        }

        /// <summary>
        /// Creates Monitoring Zone.
        /// </summary>
        /// <param name="map">pixels map.</param>
        /// <param name="zoneName">zone name.</param>
        /// <param name="nonActiveTime">inactivity interval.</param>
        public MonitoringZone(byte[,] map, string zoneName, TimeSpan nonActiveTime)
            : base(map)
        {
            Name = zoneName;
            // Goes through the property so an out-of-range interval is clamped to 0..8 hours.
            InactiveTime = nonActiveTime;
            Activity = 0.5;
            _activityState = ActivityMonitoring.Common.Activity.Active;
            Alpha = 0.001;
        }


        /// <summary>
        /// Max inactivity interval.
        /// </summary>
        public static readonly TimeSpan MaxInactiveTime = new TimeSpan(8, 0, 0);
        /// <summary>
        /// Min inactivity interval.
        /// </summary>
        public static readonly TimeSpan MinInactiveTime = new TimeSpan(0, 0, 0);
        /// <summary>
        /// Default inactivity interval.
        /// </summary>
        public static readonly TimeSpan DefaultInactiveTime = new TimeSpan(0, 1, 0);

        /// <summary>
        /// Backing field for InactiveTime; it always holds a value within
        /// MinInactiveTime..MaxInactiveTime.
        /// </summary>
        private TimeSpan _timeSpan;
        private Rect _zoneRect;

        /// <summary>
        /// Monitoring Zone Square.
        /// </summary>
        public double ZoneArea = 0;
        /// <summary>
        /// Zone activity rate.
        /// </summary>
        public double Activity = 0;

        /// <summary>
        /// SystemTime of last motion.
        /// </summary>
        [NonSerialized]
        private DateTime _lastMotionTime;

        /// <summary>
        /// SystemTime of last motion.
        /// </summary>
        public DateTime LastMotionTime
        {
            get { return _lastMotionTime; }
            set { _lastMotionTime = value; }
        }

        /// <summary>
        /// Inactivity time interval.
        /// </summary>
        public TimeSpan InactiveTime
        {
            get { return _timeSpan; }
            // Values outside the range are clamped, never rejected: 9 hours is stored as 8 hours,
            // and a negative span is stored as zero.
            set { _timeSpan = SetVal(value, MinInactiveTime, MaxInactiveTime); }
        }

        /// <summary>
        /// Activity state (Active/Inactive).
        /// </summary>
        private Activity _activityState;

        /// <summary>
        /// Activity state (Active/Inactive).
        /// </summary>
        public Activity ActivityState
        {
            get
            {
                return _activityState;
            }
            set
            {
                _activityState = value;
            }
        }

        /// <summary>
        /// Active (not black) pixels envelope frame. Changed after InitZone() call.
        /// </summary>
        public Rect ZoneRect
        {
            get { return _zoneRect; }
            set { _zoneRect = value; }
        }

        /// <summary>
        /// Alpha parameter for Activity calculation.
        /// </summary>
        public double Alpha;

        /// <summary>
        /// Initialize monitoring zone.
        /// </summary>
        /// <param name="width">image width.</param>
        /// <param name="height">image height.</param>
        public void InitZone(int width, int height)
        {
            // The pixel map must be built before the envelope and area are computed, because both
            // are read from it.
            InitPixelMap(width, height);
            GetEnvelopeFrameAndArea(out _zoneRect, out ZoneArea);
            // MinValue marks that no motion has been seen since the zone was initialized.
            LastMotionTime = DateTime.MinValue;
        }

        /// <summary>
        /// Get timeSpan value checked for min and max.
        /// </summary>
        /// <param name="proposalVal">proposal value.</param>
        /// <param name="minVal">minimal value.</param>
        /// <param name="maxVal">maximum value.</param>
        /// <returns>proposalVal if it is in interval [minVal; maxVal], maxVal if proposalVal is bigger, minVal if proposalVal is less.</returns>
        private static TimeSpan SetVal(TimeSpan proposalVal, TimeSpan minVal, TimeSpan maxVal)
        {
            // The maximum is checked first, so if minVal were greater than maxVal the result would
            // be maxVal.
            if (proposalVal > maxVal) return maxVal;
            return proposalVal < minVal ? minVal : proposalVal;
        }

        /// <summary>
        /// Get envelope frame and ZoneArea
        /// </summary>
        private void GetEnvelopeFrameAndArea(out Rect envelopeFrame, out double area)
        {
            // The minimums start one past the last index so the first marked pixel replaces them;
            // if a minimum still holds that value, no pixel was marked.
            int minX = pixelMap.GetLength(1);
            int minY = pixelMap.GetLength(0);
            int maxX = 0;
            int maxY = 0;
            area = 0;

            for (int y = 0; y < pixelMap.GetLength(0); ++y)
            {
                for (int x = 0; x < pixelMap.GetLength(1); ++x)
                {
                    if (pixelMap[y, x] > 0)
                    {
                        if (minX > x) minX = x;
                        if (minY > y) minY = y;
                        if (maxX < x) maxX = x;
                        if (maxY < y) maxY = y;
                        ++area;
                    }
                }
            }

            // With no marked pixels the frame falls back to the whole image, from 0,0 to 1,1, and
            // the area stays 0.
            if (minX == pixelMap.GetLength(1)) minX = 0;
            if (minY == pixelMap.GetLength(0)) minY = 0;
            // Only zero is treated as "not found", so a zone whose marked pixels all lie in column
            // 0 or row 0 also stretches to the full width or height.
            if (maxX == 0) maxX = pixelMap.GetLength(1);
            if (maxY == 0) maxY = pixelMap.GetLength(0);

            // The result is normalized to image size; for a 100x50 map with marks from x=10..60
            // and y=5..25, the frame is 0.1, 0.1, 0.5, 0.4.
            envelopeFrame = new Rect((double)minX / pixelMap.GetLength(1),
                (double)minY / pixelMap.GetLength(0),
                (double)(maxX - minX) / pixelMap.GetLength(1),
                (double)(maxY - minY) / pixelMap.GetLength(0));
        }
    }
}
