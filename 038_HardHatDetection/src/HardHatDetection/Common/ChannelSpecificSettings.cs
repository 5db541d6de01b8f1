/*
 * Per-channel detector settings: alert rules, the smallest and largest accepted object rectangles,
 * a detection zone and an advanced-tracking switch. Factory methods build a default set or upgrade
 * old-format settings, and GetDetectionAndTrackingOptions turns the stored values into the flag
 * set used for detection and tracking.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using CommonTools.Algorithms.Tracking;
using CommonTools.DetectionAndTracking;
using GUISDK;
using Point = System.Windows.Point;

namespace HardHatDetection.Common
{
    [Serializable]
    public sealed class ChannelSpecificSettings
    {
        private readonly List<AlertInfo> _alertInfos;
        private readonly Rect _minObjectSize;
        private readonly Rect _maxObjectSize;
        private readonly ZoneBase _zone;
        private readonly bool _useAdvancedTracking;

        public ChannelSpecificSettings(
            List<AlertInfo> alertInfos,
            Rect minObjectSize,
            Rect maxObjectSize,
            ZoneBase zone,
            bool useAdvancedTracking)
        {
            _alertInfos = alertInfos;
            _minObjectSize = minObjectSize;
            _maxObjectSize = maxObjectSize;
            _zone = zone;
            _useAdvancedTracking = useAdvancedTracking;
        }

        /// <summary>
        /// Rect is a struct and is copied, but the alert list and zone are references, so the new
        /// object shares them with the source.
        /// </summary>
        public ChannelSpecificSettings(ChannelSpecificSettings from)
        {
            _alertInfos = from.AlertInfos;
            _minObjectSize = from.MinObjectSize;
            _maxObjectSize = from.MaxObjectSize;
            _zone = from.Zone;
            _useAdvancedTracking = from.UseAdvancedTracking;
        }

        public List<AlertInfo> AlertInfos => _alertInfos;
        public Rect MinObjectSize => _minObjectSize;
        public Rect MaxObjectSize => _maxObjectSize;
        public ZoneBase Zone => _zone;
        public bool UseAdvancedTracking => _useAdvancedTracking;

        /// <summary>
        /// Builds one default alert rule, fixed size bounds and an empty ZoneBase; advanced
        /// tracking starts off.
        /// </summary>
        public static ChannelSpecificSettings GetDefaultSettings()
        {
            var defaultAlertZone = GetDefaultAlertInfo();
            var alertZones = new List<AlertInfo> { defaultAlertZone };
            var minObjectSize = new Rect(0.1f, 0.1f, 0.05f, 0.05f);
            var maxObjectSize = new Rect(0.2f, 0.2f, 0.7f, 0.7f);
            var zone = new ZoneBase();

            return new ChannelSpecificSettings(alertZones, minObjectSize, maxObjectSize, zone, false);
        }

        /// <summary>
        /// Each call draws a new Guid, so two default rules never share a zone id; the rule checks
        /// hard hats only, over a polygon on the four corners of the unit square, with white as its
        /// only colour.
        /// </summary>
        private static AlertInfo GetDefaultAlertInfo()
        {
            var id = Guid.NewGuid();
            var name = Localization.UnifiedLogKeys.AlarmEventInfoTypeName();
            var points = new List<Point>
            {
                new Point(0, 0),
                new Point(1, 0),
                new Point(1, 1),
                new Point(0, 1)
            };
            var alertZone = new AlertZone(id, name, AlertZoneType.MovingInZone, points, AlertZoneDirection.Both);

            List<Color> clothesColors = new List<Color>() { Color.White };
            AlertInfo alertInfo = new AlertInfo(true, false, false, clothesColors, alertZone);

            return alertInfo;
        }

        /// <summary>
        /// A null input yields full defaults; otherwise the old sizes and zone carry over, while
        /// the alert list is reset to one fresh default rule and advanced tracking to false.
        /// </summary>
        internal static ChannelSpecificSettings ConvertFromOldSettings(ObsoleteChannelSettings oldSettings)
        {
            if (oldSettings == null)
                return GetDefaultSettings();

            return new ChannelSpecificSettings(
                new List<AlertInfo>() { GetDefaultAlertInfo() },
                oldSettings.MinObjectSize,
                oldSettings.MaxObjectSize,
                oldSettings.Zone,
                false);
        }

        public DetectionAndTrackingOptions GetDetectionAndTrackingOptions
        {
            get
            {
                // Full-frame and small-rect skipping are always set. Example: advanced off and one
                // rule with DetectClothesColor gives FullFrame | BasicTracking | SkipSmallRects |
                // TrackingMaps; with an empty rule list Any is false and TrackingMaps stays off.
                var options = DetectionAndTrackingOptions.FullFrame;
                options |= UseAdvancedTracking ? DetectionAndTrackingOptions.AdvancedTracking : DetectionAndTrackingOptions.BasicTracking;
                options |= DetectionAndTrackingOptions.SkipSmallRects;

                if (AlertInfos.Any(alertInfo => alertInfo.DetectClothesColor))
                {
                    options |= DetectionAndTrackingOptions.TrackingMaps;
                }

                return options;
            }
        }
    }
}
