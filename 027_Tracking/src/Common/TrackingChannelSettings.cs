/*
 * Per-channel tracking configuration: alert zones, minimum and maximum object rectangles, a GUISDK
 * zone grid and an advanced-tracking switch. GetDefaultSettings builds a fresh configuration,
 * while ConvertFromOldSettings turns a legacy ChannelSettings into this type, as
 * LegacySettingsSerializer does on load. The detection options the channel requests depend on
 * UseAdvancedTracking alone.
 */
using System;
using System.Collections.Generic;
using CommonTools;
using CommonTools.Algorithms.Tracking;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Analysis.VideoAnalysts;
using CommonTools.DetectionAndTracking;
using System.Linq.Expressions;
using Alrelin.IntDet;
using System.Windows;

namespace Tracking.Common
{
    [Serializable]
    [IsZkAttribute]
    public class TrackingChannelSettings : ChannelSettingsBase, ColorTools.IDetectionOptionsProvider
    {
        private readonly Rect _minObjectSize;
        private readonly Rect _maxObjectSize;
        private readonly List<TrackingAlertZone> _alertList;
        private readonly GUISDK.ZoneBase _zone;
        private readonly bool _useAdvancedTracking;

        public TrackingChannelSettings(List<TrackingAlertZone> alertList, Rect minObjectSize, Rect maxObjectSize, GUISDK.ZoneBase zone, bool useAdvancedTracking)
        {
            _alertList = alertList;
            _minObjectSize = minObjectSize;
            _maxObjectSize = maxObjectSize;
            _zone = zone;
            _useAdvancedTracking = useAdvancedTracking;
        }

        /// <summary>
        /// Produces one MovingInZone zone with time 30 and the Person and Vehicle classes, with
        /// advanced tracking off.
        /// </summary>
        public static TrackingChannelSettings GetDefaultSettings()
        {
            var alertList = new List<TrackingAlertZone>();
            alertList.Add(new TrackingAlertZone(AlertZoneType.MovingInZone));

            Rect minObjectSize = new Rect(0.1f, 0.1f, 0.05f, 0.05f);
            Rect maxObjectSize = new Rect(0.2f, 0.2f, 0.7f, 0.7f);
            GUISDK.ZoneBase zoneBase = new GUISDK.ZoneBase(40, 30);

            return new TrackingChannelSettings(alertList, minObjectSize, maxObjectSize, zoneBase, false);
        }

        /// <summary>
        /// Only the alerts, object classes and UseAdvancedTracking come from the old settings; the
        /// size rectangles and zone grid are always reset to the same values GetDefaultSettings
        /// uses.
        /// </summary>
        static public TrackingChannelSettings ConvertFromOldSettings(ChannelSettings oldSettings)
        {
            Rect minObjectSize = new Rect(0.1f, 0.1f, 0.05f, 0.05f);
            Rect maxObjectSize = new Rect(0.2f, 0.2f, 0.7f, 0.7f);
            GUISDK.ZoneBase zoneBase = new GUISDK.ZoneBase(40, 30);

            var alertList = new List<TrackingAlertZone>();
            foreach (AlertSettings alertSettings in oldSettings.Alerts)
            {
                // Type and direction are converted by numeric cast, so each legacy enum value maps
                // to the target member with the same number.
                AlertZoneType alertZoneType = (AlertZoneType)alertSettings.AlertType;
                AlertZoneDirection alertZoneDirection = (AlertZoneDirection)alertSettings.Direction;
                // The legacy ProcessorGuid becomes the zone id; name, points and time are kept,
                // classes go through Convert, and subclasses are replaced by the fixed full set.
                alertList.Add(new TrackingAlertZone(alertSettings.ProcessorGuid,
                    alertSettings.Name, alertZoneType, alertSettings.Points,
                    alertZoneDirection, alertSettings.Time, Convert(oldSettings.ObjectClasses), DetectionSubClasses.Person | DetectionSubClasses.Face | DetectionSubClasses.Car | DetectionSubClasses.Motion | DetectionSubClasses.Suspicious_Bag | DetectionSubClasses.Пожар | DetectionSubClasses.Дым));
            }

            // Guarantees at least one zone: with no legacy alerts, a MovingInZone zone with time
            // 30 and the converted classes is added.
            if(oldSettings.Alerts.Count == 0)
            {
                DetectionClasses detectionClasses = Convert(oldSettings.ObjectClasses);
                var trackingZone = new TrackingAlertZone(AlertZoneType.MovingInZone, detectionClasses, DetectionSubClasses.Person | DetectionSubClasses.Face | DetectionSubClasses.Car | DetectionSubClasses.Motion | DetectionSubClasses.Suspicious_Bag | DetectionSubClasses.Пожар | DetectionSubClasses.Дым);
                alertList.Add(trackingZone);
            }

            return new TrackingChannelSettings(alertList, minObjectSize, maxObjectSize, zoneBase, oldSettings.UseAdvancedTracking);
        }

        /// <summary>
        /// Returns the stored list itself, so callers adding or removing zones change this settings
        /// object.
        /// </summary>
        public List<TrackingAlertZone> Alerts => _alertList;

        public Rect MinObjectSize => _minObjectSize;

        public Rect MaxObjectSize => _maxObjectSize;

        public GUISDK.ZoneBase Zone => _zone;

        public bool UseAdvancedTracking => _useAdvancedTracking;
        /// <summary>
        /// Always includes DetectingYolo; advanced tracking adds Tracking, otherwise
        /// DetectingHumanOpenCv and HumanEmbeddingIndexing are added instead.
        /// </summary>
        public DetectionAndTrackingOptions GetDetectionAndTrackingOptions
        {
            get
            {
                var options = DetectionAndTrackingOptions.DetectingYolo;
                if (UseAdvancedTracking)
                    options |= DetectionAndTrackingOptions.Tracking;
                else
                {
                    options |= DetectionAndTrackingOptions.DetectingHumanOpenCv |
                               DetectionAndTrackingOptions.HumanEmbeddingIndexing;
                }

                return options;
            }
        }

        /// <summary>
        /// Copies the flag bits by raw value; when ObjectClasses.Smoke is set, the result ends with
        /// DetectionClasses.Smoke cleared and NN_Smoke set, and values without Smoke pass through
        /// unchanged.
        /// </summary>
        static DetectionClasses Convert(ObjectClasses classes)
        {
            DetectionClasses result = (DetectionClasses)classes;
            if (classes.HasFlag(ObjectClasses.Smoke))
            {
                result &= ~DetectionClasses.Smoke;
                result |= DetectionClasses.NN_Smoke;
            }
            return result;
        }
    }
}
