/*
 * Per-channel settings for interactive search indexing: limits on object size and position, a
 * detection zone, an indexing switch and the object classes to detect. No member changes these
 * fields after construction. Fields marked OptionalField may be missing from older serialized data
 * and then keep their default values. DetectionClasses resolves older stored settings through
 * GetActualDetectionClasses, and GetDetectionAndTrackingOptions turns the resolved classes into
 * detection and tracking flags.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using Gardalor.Analysis.VideoAnalysts;
using GroupingUtilities;
using ArchiveAccess;
using GUISDK;
using CommonTools.DetectionAndTracking;
using Gardalor.Config;

namespace InteractiveSearch.Common
{
    [Serializable]
    [Configurable]
    public class InteractiveSearchChannelSettings : SettingsBase
    {
        /// <summary>
        /// Lower bounds come from minObjRect's width, height and position, and upper bounds from
        /// maxObjRect's. The version is set to 3.5-or-greater, so DetectionClasses returns
        /// detectionClasses unchanged, and the old class field is set to Nothing.
        /// </summary>
        public InteractiveSearchChannelSettings(Rect minObjRect, Rect maxObjRect, ZoneBase detectionZone, bool isIndexing, DetectionClasses detectionClasses)
        {
            _minObjWidth = (float)minObjRect.Width;
            _maxObjWidth = (float)maxObjRect.Width;
            _minObjHeight = (float)minObjRect.Height;
            _maxObjHeight = (float)maxObjRect.Height;
            _minObjX = (float)minObjRect.X;
            _maxObjX = (float)maxObjRect.X;
            _minObjY = (float)minObjRect.Y;
            _maxObjY = (float)maxObjRect.Y;

            _detectionZone = detectionZone;
            _isIndexerEnabled = isIndexing;
            _detectionClasses = detectionClasses;
            _objectClasses = ObjectClasses.Nothing;
            _settingsVersion = InteractiveSearchSettingsVersion.Version3Dot5OrGreater;
        }

        /// <summary>
        /// Copies another instance; settings and its DetectionZone must not be null. The zone is
        /// rebuilt from the source's Map, so the copy does not share the source zone object.
        /// _detectionClasses receives the value already resolved from the source.
        /// </summary>
        public InteractiveSearchChannelSettings(InteractiveSearchChannelSettings settings)
        {
            _minObjWidth = settings.MinObjWidth;
            _maxObjWidth = settings.MaxObjWidth;
            _minObjHeight = settings.MinObjHeight;
            _maxObjHeight = settings.MaxObjHeight;
            _minObjX = settings.MinObjX;
            _maxObjX = settings.MaxObjX;
            _minObjY = settings.MinObjY;
            _maxObjY = settings.MaxObjY;

            _detectionZone = new ZoneBase(settings.DetectionZone.Map);
            _isIndexerEnabled = settings.IsIndexing;
            _useAdvancedDetector = settings.UseAdvancedDetector;
            _detectionClasses = settings.DetectionClasses;
            _objectClasses = settings.DetectionClassesOld;
            _settingsVersion = settings.SettingsVersion;
        }

        /// <summary>
        /// Reads size limits from a SecChannel descriptor, sets the minimum X and Y to 0.1 and
        /// leaves the maximum X and Y at zero. Any other descriptor returns early, leaving every
        /// field at its default and the detection zone null.
        /// </summary>
        public InteractiveSearchChannelSettings(IChannelDescriptor chDesc)
        {
            var secChannel = chDesc as SecChannel;
            if (secChannel == null)
            {
                return;
            }

            _minObjWidth = secChannel.MinIxObjWidth;
            _maxObjWidth = secChannel.MaxIxObjWidth;
            _minObjHeight = secChannel.MinIxObjHeight;
            _maxObjHeight = secChannel.MaxIxObjHeight;
            _minObjX = 0.1f;
            _minObjY = 0.1f;
            _detectionZone = new ZoneBase();
            _isIndexerEnabled = false;
            _detectionClasses = 0;
            _objectClasses = ObjectClasses.Nothing;
            _settingsVersion = InteractiveSearchSettingsVersion.Version3Dot5OrGreater;
        }

        /// <summary>
        /// Defaults: object sizes from 0.02 to 0.8 with both rectangles placed at 0.1, 0.1, an
        /// empty zone, indexing off and no detection classes.
        /// </summary>
        public static InteractiveSearchChannelSettings GetDefaultSettings()
        {
            var minObjRect = new Rect(0.1, 0.1, 0.02, 0.02);
            var maxObjRect = new Rect(0.1, 0.1, 0.8, 0.8);
            return new InteractiveSearchChannelSettings(minObjRect,
                    maxObjRect, new ZoneBase(), false, 0);
        }


        public float MinObjWidth
        {
            get { return _minObjWidth; }
        }


        public float MaxObjWidth
        {
            get { return _maxObjWidth; }
        }

        public float MinObjHeight
        {
            get { return _minObjHeight; }
        }

        public float MaxObjHeight
        {
            get { return _maxObjHeight; }
        }

        public float MinObjX
        {
            get { return _minObjX; }
        }

        public float MinObjY
        {
            get { return _minObjY; }
        }

        public float MaxObjX
        {
            get { return _maxObjX; }
        }

        public float MaxObjY
        {
            get { return _maxObjY; }
        }

        public ZoneBase DetectionZone
        {
            get { return _detectionZone; }
        }
        public bool IsIndexing
        {
            get { return _isIndexerEnabled; }
        }

        /// <summary>
        /// Classes of detected objects for indexation(indexator). Now it's only automobils, only persons or both.
        /// </summary>
        public ObjectClasses DetectionClassesOld
        {
            get { return _objectClasses; }
        }

        /// <summary>
        /// Classes of detected objects for indexation(indexator). Now it's only automobils, only persons or both.
        /// </summary>
        public DetectionClasses DetectionClasses
        {
            get { return GetActualDetectionClasses(); }
        }

        /// <summary>
        /// Version of settings. Introduced to support backward compatibility
        /// </summary>
        public InteractiveSearchSettingsVersion SettingsVersion
        {
            get { return _settingsVersion; }
        }

        [OptionalField] private readonly bool _isMixtureDistributionEnabled;

        private readonly float _minObjWidth;
        private readonly float _maxObjWidth;
        private readonly float _minObjHeight;
        private readonly float _maxObjHeight;
        [OptionalField] private readonly float _minObjX;
        [OptionalField] private readonly float _minObjY;
        [OptionalField] private readonly float _maxObjX;
        [OptionalField] private readonly float _maxObjY;
        private readonly ZoneBase _detectionZone;
        private readonly bool _isIndexerEnabled;
        [OptionalField]
        [Obsolete("Now these settings are specified only for general analytics-backend")]
        private readonly bool _useAdvancedDetector;

        /// <summary>
        /// Classes of detected objects for indexation(indexator). Now it's only automobils, only persons or both.
        /// </summary>
        [Obsolete("Left for compatibility with 3.4")]
        [OptionalField]
        private ObjectClasses _objectClasses;

        /// <summary>
        /// Classes of detected objects for indexation(indexator). Version 1.0 - pedestrians and vehicles only are available.
        /// </summary>
        [OptionalField]
        private DetectionClasses _detectionClasses;

        /// <summary>
        /// Version of settings. Introduced to support backward compatibility
        /// </summary>
        [OptionalField]
        private InteractiveSearchSettingsVersion _settingsVersion;

        public bool UseAdvancedDetector
        {
            get { return _useAdvancedDetector; }
        }

        /// <summary>
        /// With indexing on, Person alone selects PeopleEnabled and any other class set selects
        /// TransportEnabled. Person then adds the silhouette, silhouette feature-vector and
        /// precision-tracking flags, and Vehicle adds the mask flags. Example: Person and Vehicle
        /// together give TransportEnabled plus both flag groups, but not PeopleEnabled. With
        /// indexing off, only the color classifier is enabled.
        /// </summary>
        public DetectionAndTrackingOptions GetDetectionAndTrackingOptions
        {
            get
            {
                var detectAndTrackOptions = DetectionAndTrackingOptions.Nothing;
                if (IsIndexing)
                {

                    detectAndTrackOptions |= DetectionClasses == DetectionClasses.Person ? DetectionAndTrackingOptions.PeopleEnabled : DetectionAndTrackingOptions.TransportEnabled;

                    if (DetectionClasses.HasFlag(DetectionClasses.Person))
                    {
                        detectAndTrackOptions |= DetectionAndTrackingOptions.SilhouettesEnabled;
                        detectAndTrackOptions |= DetectionAndTrackingOptions.CalculateFeatureVectorFromSilhouettes;
                        detectAndTrackOptions |= DetectionAndTrackingOptions.PrecisionTrackingEnabled;
                    }

                    if (DetectionClasses.HasFlag(DetectionClasses.Vehicle))
                    {
                        detectAndTrackOptions |= DetectionAndTrackingOptions.MaskEnabled;
                        detectAndTrackOptions |= DetectionAndTrackingOptions.CalculateFeatureVectorFromMask;
                    }
                }
                else
                {
                    detectAndTrackOptions |= DetectionAndTrackingOptions.ColorClassifierEnabled;
                }
                return detectAndTrackOptions;
            }
        }

        /// <summary>
        ///     Backward compatibility stuf.
        /// </summary>
        private DetectionClasses GetActualDetectionClasses()
        {
            // Current-version settings return the stored classes. For older versions, the advanced
            // detector with a set old class reuses that enum's numeric value as is, indexing
            // without the advanced detector means Person, and anything else means Nothing.
            if (SettingsVersion == InteractiveSearchSettingsVersion.Version3Dot5OrGreater) return _detectionClasses;

            if (UseAdvancedDetector && DetectionClassesOld != ObjectClasses.Nothing) return (DetectionClasses)DetectionClassesOld;

            if (IsIndexing && !UseAdvancedDetector) return DetectionClasses.Person;

            return DetectionClasses.Nothing;
        }
    }
}
