/*
 * Reads camera thermal settings, registers the face recognition plugin with its host, builds
 * archive query filters for face reports, and defines the per-channel face settings types.
 * ThermalSettingsReader writes errors through the logger that FaceRecognitionPlugin.Initialize
 * assigns to LogBridge.Logger. Initialize also stores the settings store that PluginHostHolder
 * hands out later. FaceReportQueryBuilder adds column comparisons to a RawQueryOptions passed in
 * by the caller and returns that same object, so the two filter methods can be chained.
 * ChannelSettings is a mutable settings object that raises change notifications, while
 * CompleteFaceChannelSettings is immutable and fills in optional fields after deserialization.
 */
using System;
using GG2m9SJBzK3apL7AMRUS = Gardalor.Common.ICameraSettings;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Gardalor.Archiving;
using Gardalor.CameraAnalytics.Settings;
using FaceRecognition;
using FaceRecognition.Events;
using FaceRecognition.Settings;
using FaceRecognitionSupport;
using PluginContracts;
using Newtonsoft.Json;

namespace FaceRecognitionSupport
{
    /// <summary>
    /// Extracts the maximum face temperature from the camera's built-in analyst settings, which are
    /// stored as a JSON string.
    /// </summary>
    public static class ThermalSettingsReader
    {
        /// <summary>
        /// Returned whenever no thermal setting can be found or read.
        /// </summary>
        private const float DefaultMaxFaceTemperature = 37.5f;

        public static float GetMaxFaceTemperatureThreshold(GG2m9SJBzK3apL7AMRUS cameraFaceSettings)
        {
            try
            {
                // A null or empty JSON string means nothing is configured, so the default is
                // returned without attempting deserialization.
                if (String.IsNullOrEmpty(cameraFaceSettings.CameraBuiltInAnalystSettingsJson))
                    return DefaultMaxFaceTemperature;
                // TypeNameHandling.Auto lets type metadata embedded in the JSON create the derived
                // settings classes, which is what allows the `as` cast below to find a
                // ThermalMeasurementSettings entry.
                var settingsHolder = JsonConvert.DeserializeObject<CameraBuiltInAnalystSettingsHolder>(cameraFaceSettings.CameraBuiltInAnalystSettingsJson, 
                    new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

                // If deserialization yields null, for example from the JSON text "null", this line
                // throws, and the catch below logs the error and returns the default.
                if (settingsHolder.CameraBuiltInAnalystsSettings == null)
                    return DefaultMaxFaceTemperature;
                // Only the first ThermalMeasurementSettings entry in the list counts, and any
                // later thermal entries are ignored. If no entry has that type, the loop ends and
                // control falls through to the default.
                foreach (BaseCameraBuiltInAnalystSettings cameraBuiltInAnalystSettings in
                    settingsHolder.CameraBuiltInAnalystsSettings)
                {
                    ThermalMeasurementSettings thermalMeasurementSettings
                        = cameraBuiltInAnalystSettings as ThermalMeasurementSettings;
                    if (thermalMeasurementSettings != null)
                        return thermalMeasurementSettings
                            .CameraMaxFaceTemperatureDegreesCelsiusSetting;
                }
            }
            catch (Exception exception)
            {
                // Every failure is logged and swallowed, including bad JSON and a null settings
                // argument, so callers always get a number back.
                LogBridge.Logger.f9y57Vlv7Ml(exception, "Camera thermal settings deserialization error.");
            }

            return DefaultMaxFaceTemperature;        
        }
    }

    /// <summary>
    /// The attribute GUID and the Id property carry the same value.
    /// </summary>
    [Guid("504C9D9B-259E-498C-B4D4-D3B55BCC76DD")]
    internal class FaceRecognitionPlugin : IPluginDescriptor
    {
        public Guid Id { get; } = new Guid("504C9D9B-259E-498C-B4D4-D3B55BCC76DD");
        public string Name { get; } = "FaceRecognition.Common";
        public string Manufacturer { get; } = "Example Vendor";
        
        /// <summary>
        /// Sets up logging first, then stores the settings store, then registers the event types
        /// and the converter the plugin publishes.
        /// </summary>
        public void Initialize(IPluginRegistrar context)
        {
            var loggers = context.GetLogFactory();
            // Each log name is handed to the factory before GetLog fetches it under that same
            // name.
            loggers.X7l57RWvYAF("FaceRecognition");
            // The ThermalSettingsReader catch block writes through this static logger, so it has
            // to be set here before that code runs.
            LogBridge.Logger = loggers.GetLog("FaceRecognition");
            loggers.X7l57RWvYAF("FaceDbReplication");
            LogBridge.SetLogger(loggers.GetLog("FaceDbReplication"));
            
            // Stores the host's settings store in a static field, which makes it reachable through
            // PluginHostHolder.GetHost anywhere in the process.
            PluginHostHolder.RegisterHost(context);
            context.RegisterEventType(typeof(FaceDetectedNotifyEvent));
            context.RegisterEventType(typeof(NnEngineNotInitializedEvent));
            context.RegisterEventType(typeof(FdbLoadErrorEvent));
            context.RegisterEventType(typeof(FdbLoadErrorFixedEvent));
            context.RegisterEventType(typeof(CacheLoadedEvent));
            context.RegisterEventType(typeof(FaceHighTemperatureAlarm));
            
            // The converter is tied to FaceDetectedNotifyEvent, a type already registered above.
            var faceDetectedHandler = new FaceRecognition.Common.Internal.FaceDetectedNotifyEventDtoConverter();
            context.RegisterEventConverter(typeof(FaceDetectedNotifyEvent), faceDetectedHandler);
            context.RegisterEventType(typeof(FaceRectsUpdatedEvent));
        }
    }

    /// <summary>
    /// Static holder for a single shared settings store. It stays empty until
    /// FaceRecognitionPlugin.Initialize calls RegisterHost.
    /// </summary>
    public static class PluginHostHolder {
        private static PluginSettingsStore _host;

        /// <summary>
        /// Returns null when RegisterHost has not been called yet. A second registration replaces
        /// the stored host.
        /// </summary>
        public static PluginSettingsStore GetHost()
        {
            return _host;
        }

        private static void SetHost(PluginSettingsStore host)
        {
            _host = host;
        }

        public static void RegisterHost(IPluginRegistrar context)
        {
            SetHost(context.GetSettingsStore());
        }
    }

    /// <summary>
    /// Adds report filters to a RawQueryOptions by integer column index. The emotion constants are
    /// the values stored in column 18.
    /// </summary>
    public static class FaceReportQueryBuilder
    {
        private const int NeutralEmotion = 1;
        private const int PositiveEmotion = 2;
        private const int NegativeEmotion = 3;

        /// <summary>
        /// Adds a substring match for each non-empty text argument, then always adds the equality
        /// check on column 1.
        /// </summary>
        public static RawQueryOptions AddTextFilters(RawQueryOptions rawQueryOptions, string fullName, string name, string soundName)
        {
            var nameIsNotEmpty = !String.IsNullOrEmpty(fullName);
            var shortNameIsNotEmpty = !String.IsNullOrEmpty(name);
            var soundNameIsNotEmpty = !String.IsNullOrEmpty(soundName);
            // Wrapping the value in % makes a LIKE match anywhere in the column. For example,
            // fullName "Ann" becomes "%Ann%".
            if (nameIsNotEmpty)
                rawQueryOptions.AddComparison(2, ArchiveDbDataComparisonTypes.Like, "%" + fullName + "%");
            if (shortNameIsNotEmpty)
                rawQueryOptions.AddComparison(3, ArchiveDbDataComparisonTypes.Like, "%" + name + "%");
            if (soundNameIsNotEmpty)
                rawQueryOptions.AddComparison(4, ArchiveDbDataComparisonTypes.Like, "%" + soundName + "%");
            // This comparison is added even when all three text arguments are null or empty.
            rawQueryOptions.AddComparison(1, ArchiveDbDataComparisonTypes.Equal, true);
            return rawQueryOptions;
        }

        /// <summary>
        /// Adds a gender filter, an emotion filter and an age-range filter, each one only when the
        /// selection excludes something.
        /// </summary>
        public static RawQueryOptions AddDemographicFilters(RawQueryOptions rawQueryOptions, SelectedGender selectedGender,
            Dictionary<SelectedAgeRangeUpperValue, bool> selectedAgeRangeUpperValues, SelectedEmotion selectedEmotion)
        {
            // Both adds no condition. Male is stored as 2, and any other single choice is stored
            // as 1.
            if (selectedGender != SelectedGender.Both)
            {
                var gender = selectedGender == SelectedGender.Male ? 2 : 1;
                rawQueryOptions.AddComparison(14, ArchiveDbDataComparisonTypes.Equal, gender);
            }

            // Selecting all three emotions matches everything, so no condition is added.
            if (selectedEmotion != (SelectedEmotion.Positive | SelectedEmotion.Neutral | SelectedEmotion.Negative))
            {
                switch (selectedEmotion)
                {
                    case SelectedEmotion.Positive:
                        rawQueryOptions.AddComparison(18, ArchiveDbDataComparisonTypes.Equal,
                            PositiveEmotion);
                        break;
                    case SelectedEmotion.Neutral:
                        rawQueryOptions.AddComparison(18, ArchiveDbDataComparisonTypes.Equal,
                            NeutralEmotion);
                        break;
                    case SelectedEmotion.Negative:
                        rawQueryOptions.AddComparison(18, ArchiveDbDataComparisonTypes.Equal,
                            NegativeEmotion);
                        break;
                    // With two emotions selected, a single NotEqual against the third one is
                    // enough. For example, Positive|Neutral becomes column 18 != 3.
                    case SelectedEmotion.Positive | SelectedEmotion.Neutral:
                        rawQueryOptions.AddComparison(18, ArchiveDbDataComparisonTypes.NotEqual,
                            NegativeEmotion);
                        break;
                    case SelectedEmotion.Positive | SelectedEmotion.Negative:
                        rawQueryOptions.AddComparison(18, ArchiveDbDataComparisonTypes.NotEqual,
                            NeutralEmotion);
                        break;
                    case SelectedEmotion.Neutral | SelectedEmotion.Negative:
                        rawQueryOptions.AddComparison(18, ArchiveDbDataComparisonTypes.NotEqual,
                            PositiveEmotion);
                        break;
                    // Any flag combination not listed above throws.
                    default:
                        throw new ArgumentOutOfRangeException(nameof(selectedEmotion), selectedEmotion, null);
                }
            }

            // No age filter is added when every entry is true, or when the dictionary is empty,
            // because All returns true in both cases. If every entry is false, the loop adds
            // nothing and AddComparison receives three empty lists.
            if (!selectedAgeRangeUpperValues.All(pair => pair.Value))
            {
                // These three lists are kept parallel: entry i of each list together describes one
                // comparison on column 13.
                List<int> columnIndexes = new List<int>();
                List<ArchiveDbDataComparisonTypes> archiveDbDataComparisonTypes = new List<ArchiveDbDataComparisonTypes>();
                List<object> objects = new List<object>();

                foreach (var pair in selectedAgeRangeUpperValues)
                {
                    if (pair.Value)
                    {
                        switch (pair.Key)
                        {
                            // Young means age up to and including 18.
                            case SelectedAgeRangeUpperValue.Young:
                                archiveDbDataComparisonTypes.Add(ArchiveDbDataComparisonTypes.SmallerOrEqual);
                                objects.Add(18);
                                break;
                            // Adult adds two comparisons, strictly between 18 and 30 plus equal to
                            // 30, which together cover (18, 30]. It adds its own column index for
                            // the first comparison, and the shared Add below covers the second, so
                            // the lists stay the same length.
                            case SelectedAgeRangeUpperValue.Adult:
                                archiveDbDataComparisonTypes.Add(ArchiveDbDataComparisonTypes.BetweenExclusive);
                                objects.Add(
                                    new Tuple<object, object>(18, 30));
                                archiveDbDataComparisonTypes.Add(ArchiveDbDataComparisonTypes.Equal);
                                objects.Add(30);
                                columnIndexes.Add(13);
                                break;
                            // MiddleAged is strictly between 30 and 45. Senior covers 45 and
                            // above.
                            case SelectedAgeRangeUpperValue.MiddleAged:
                                archiveDbDataComparisonTypes.Add(ArchiveDbDataComparisonTypes.BetweenExclusive);
                                objects.Add(
                                    new Tuple<object, object>(30, 45));
                                break;
                            case SelectedAgeRangeUpperValue.Senior:
                                archiveDbDataComparisonTypes.Add(ArchiveDbDataComparisonTypes.BiggerOrEqual);
                                objects.Add(
                                    45);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException("ageRange", pair.Key,
                                    "Wrong age range in face report!");
                        }
                        // Adds the column index for the last comparison each case added.
                        columnIndexes.Add(13);
                    }
                }
                // For example, selecting Young and Senior gives columns [13, 13], types
                // [SmallerOrEqual, BiggerOrEqual] and values [18, 45].
                rawQueryOptions.AddComparison(columnIndexes, archiveDbDataComparisonTypes,
                    objects);
            }

            return rawQueryOptions;
        }
    }
}

namespace FaceRecognition.Settings
{
    /// <summary>
    /// Settings of one channel
    /// </summary>
    [Serializable]
    [PIvZFiJVCxbvBblq5HLd]
    public class ChannelSettings : INotifyPropertyChanged, IPluginSettings, IChannelSettings
    {
        private double _maxFaceSize;

        private double _minFaceSize;

        private int _samplesPerIndex;

        /// <summary>
        /// Threshold for final recognition result. 
        /// </summary>
        private double _threshold;

        private TimeSpan _timeBetweenDetections;

        private string _dbId;

        /// <summary>
        /// Defaults: faces from 0.06 to 0.8 in size, threshold 0.9, four samples per index, no
        /// delay between detections and an empty database id.
        /// </summary>
        public ChannelSettings()
        {
            _maxFaceSize = 0.8;
            _minFaceSize = 0.06;
            _samplesPerIndex = 4;
            _threshold = 0.9;
            _timeBetweenDetections = TimeSpan.Zero;
            _dbId = String.Empty;
        }

        /// <summary>
        /// Copies the source through the property setters, so each assignment raises
        /// PropertyChanged and is clamped.
        /// </summary>
        public ChannelSettings(ChannelSettings channelSettings)
        {
          
            // These fields start at 0.0 in a fresh object. Without this widening, setting
            // MinFaceSize would be clamped to a MaxFaceSize of 0. For example, with source values
            // min 0.06 and max 0.8, min is checked against 1.0 and stays 0.06, then max is checked
            // against 0.06 and stays 0.8.
            _maxFaceSize = 1.0;
            _minFaceSize = 0.0;

            // Min has to be set before Max, because the Max setter clamps against the Min value
            // already set.
            MinFaceSize = channelSettings.MinFaceSize;
            MaxFaceSize = channelSettings.MaxFaceSize;
            Threshold = channelSettings.Threshold;
            SamplesPerIndex = channelSettings.SamplesPerIndex;
            TimeBetweenDetections = channelSettings.TimeBetweenDetections;
            DbId = channelSettings.DbId;
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Exposes the double threshold as a float through a narrowing cast. The two properties
        /// below return fixed values.
        /// </summary>
        public float UnknownFaceThreshold => (float) _threshold;
        public bool RecognizeCoveredFaces => true;
        public bool RecognizeRotatedFaces => false;

        public double MinFaceSize
        {
            get => _minFaceSize;
            set
            {
                // The minimum can never exceed the current maximum. For example, with max 0.8,
                // setting min to 0.9 stores 0.8.
                _minFaceSize = value > MaxFaceSize ? MaxFaceSize : value;
                NotifyPropertyChanged("MinFaceSize");
            }
        }

        public double MaxFaceSize
        {
            get => _maxFaceSize;
            set
            {
                // The maximum can never fall below the current minimum, so the two setters
                // together keep min <= max.
                _maxFaceSize = value < MinFaceSize ? MinFaceSize : value;
                NotifyPropertyChanged("MaxFaceSize");
            }
        }

        public double Threshold
        {
            get => _threshold;
            set
            {
                _threshold = value;
                NotifyPropertyChanged("Threshold");
            }
        }

        public int SamplesPerIndex
        {
            get => _samplesPerIndex;
            set
            {
                _samplesPerIndex = value;
                NotifyPropertyChanged("SamplesPerIndex");
            }
        }

        public TimeSpan TimeBetweenDetections
        {
            get => _timeBetweenDetections;
            set
            {
                _timeBetweenDetections = value;
                NotifyPropertyChanged("TimeBetweenDetections");
            }
        }

        public string DbId
        {
            get => _dbId;
            set
            {
                _dbId = value;
                NotifyPropertyChanged("DbId");
            }
        }

        #region Assist Methods

        protected void NotifyPropertyChanged(string info)
        {
            // The null-conditional call means no event is raised when there are no subscribers.
            // The event itself is excluded from serialization by its attribute.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        #endregion
    }

    /// <summary>
    /// Read-only channel settings that can only be set through the constructor or the static
    /// factories below.
    /// </summary>
    [Serializable]
    [PIvZFiJVCxbvBblq5HLd]
    public sealed class CompleteFaceChannelSettings : IPluginSettings
    {
        /// <summary>
        /// Lets you to choose the approximate level of sensitivity of face detector.
        /// </summary>
        private readonly FaceDetectorSenstivity _faceDetectorSensitivity;

        /// <summary>
        /// Time interval that forbids recognized the same face consistently.
        /// </summary>
        private readonly FaceTimePreset _timeBetweenDetections;

        /// <summary>
        /// Controls the minimum face track length to start face analysis.
        /// </summary>
        private readonly int _minTrajLenForAnalyse;

        /// <summary>
        /// Control the zone to cut.
        /// </summary>
        private readonly GUISDK.ZoneBase _zone;

        /// <summary>
        /// Maximum object size.
        /// </summary>
        private readonly System.Windows.Rect _maxObjectSize;

        /// <summary>
        /// Minimum object size.
        /// </summary>
        private readonly System.Windows.Rect _minObjectSize;

        /// <summary>
        /// Lets you to control the sensitivity of algorithm when recognized face is compared with other people from database.
        /// </summary>
        private readonly float _unknownFaceThreshold;

        /// <summary>
        /// OptionalField allows deserialization to succeed when a stream lacks these three fields.
        /// OnDeserialized then supplies their defaults.
        /// </summary>
        [OptionalField]
        private string _dbId;

        [OptionalField]
        private bool? _recognizeCoveredFaces;

        [OptionalField]
        private bool? _recognizeRotatedFaces;

        public CompleteFaceChannelSettings(System.Windows.Rect minObjectSize, System.Windows.Rect maxObjectSize,
            GUISDK.ZoneBase zone, float unknownFaceThreshold, int minTrajLenForAnalyse,
            FaceDetectorSenstivity fDSenstivity, FaceTimePreset timeBetweenDetections, string dbId,
            bool recognizeCoveredFaces, bool recognizeRotatedFaces)
        {
            _minObjectSize = minObjectSize;
            _maxObjectSize = maxObjectSize;
            _zone = zone;
            _unknownFaceThreshold = unknownFaceThreshold;
            _minTrajLenForAnalyse = minTrajLenForAnalyse;
            _faceDetectorSensitivity = fDSenstivity;
            _timeBetweenDetections = timeBetweenDetections;
            _dbId = dbId;
            _recognizeCoveredFaces = recognizeCoveredFaces;
            _recognizeRotatedFaces = recognizeRotatedFaces;
        }

        public FaceTimePreset TimeBetweenDetections => _timeBetweenDetections;

        public System.Windows.Rect MinObjectSize => _minObjectSize;

        public System.Windows.Rect MaxObjectSize => _maxObjectSize;

        public GUISDK.ZoneBase Zone => _zone;

        public float UnknownFaceThreshold => _unknownFaceThreshold;

        public int MinTrajLenForAnalyse => _minTrajLenForAnalyse;

        public FaceDetectorSenstivity FaceDetectorSenstivity => _faceDetectorSensitivity;

        public string DbId => _dbId;

        /// <summary>
        /// Returns true when the field is unset (null) or true, so data that lacks the field counts
        /// as covered faces being recognized.
        /// </summary>
        public bool RecognizeCoveredFaces
        {
            get { return _recognizeCoveredFaces == true || !_recognizeCoveredFaces.HasValue; }
        }

        /// <summary>
        /// An unset (null) value counts as false.
        /// </summary>
        public bool RecognizeRotatedFaces
        {
            get { return _recognizeRotatedFaces == true; }
        }

        /// <summary>
        /// Returns default settings.
        /// </summary>
        public static CompleteFaceChannelSettings GetDefaultSettings()
        {
            // System.Windows.Rect takes the arguments (x, y, width, height), so the minimum object
            // is 0.06 by 0.06 and the maximum is 0.5 by 0.5.
            var minObjectSize = new System.Windows.Rect(0.1, 0.1, 0.06, 0.06);
            var maxObjectSize = new System.Windows.Rect(0.3, 0.3, 0.5, 0.5);
            // This int is converted to the float parameter as 85f.
            var unknownFaceThreshold = 85;
            var minTrajLenForAnalyse = 1;
            var zone = new GUISDK.ZoneBase();
            var fDSenstivity = FaceDetectorSenstivity.Medium;
            var timeBetweenDetections = FaceTimePreset.FiveSeconds;
            var dbId = string.Empty;
            return new CompleteFaceChannelSettings(minObjectSize, maxObjectSize, zone, unknownFaceThreshold,
                minTrajLenForAnalyse, fDSenstivity, timeBetweenDetections, dbId, true, false);
        }
        
        
        /// <summary>
        /// Converts light settings to complete.
        /// </summary>
        /// <returns>Complete converted settings</returns>
        public static CompleteFaceChannelSettings ConvertFromLightSettings(LightFaceChannelSettings lightSettings)
        {
            // Copies each field from the light settings. The covered and rotated flags are fixed
            // to true and false, because no values for them are read from the light settings.
            var minObjectSize = lightSettings.MinObjectSize;
            var maxObjectSize = lightSettings.MaxObjectSize;
            var unknownFaceThreshold = lightSettings.UnknownFaceThreshold;
            var minTrajLenForAnalyse = lightSettings.MinTrajLenForAnalyse;
            var zone = lightSettings.Zone;
            var fDSenstivity = lightSettings.FaceDetectorSenstivity;
            var timeBetweenDetections = lightSettings.TimeBetweenDetections;
            var dbId = lightSettings.DbId;
            return new CompleteFaceChannelSettings(minObjectSize, maxObjectSize, zone, unknownFaceThreshold,
                minTrajLenForAnalyse, fDSenstivity, timeBetweenDetections, dbId, true, false);
        }

        /// <summary>
        /// Higher sensitivity maps to a lower value. For example, Minimum gives 0.98 and Maximum
        /// gives 0.5. An undefined enum value throws.
        /// </summary>
        public static float FaceDetectorSensitivityValue(FaceDetectorSenstivity s)
        {
            switch (s)
            {
                case FaceDetectorSenstivity.Minimum:
                    return 0.98f;
                case FaceDetectorSenstivity.Low:
                    return 0.9f;
                case FaceDetectorSenstivity.Medium:
                    return 0.8f;
                case FaceDetectorSenstivity.High:
                    return 0.7f;
                case FaceDetectorSenstivity.Maximum:
                    return 0.5f;
                default:
                    throw new ArgumentException("Unknown face detector sensitivity value " + s);
            }
        }

        /// <summary>
        /// Uses the same ordering as the detector value but on a lower scale, from 0.7 for Minimum
        /// down to 0.3 for Maximum.
        /// </summary>
        public static float FaceExtractorInternalSensitivityValue(FaceDetectorSenstivity s)
        {
            switch (s)
            {
                case FaceDetectorSenstivity.Minimum:
                    return 0.7f;
                case FaceDetectorSenstivity.Low:
                    return 0.6f;
                case FaceDetectorSenstivity.Medium:
                    return 0.5f;
                case FaceDetectorSenstivity.High:
                    return 0.4f;
                case FaceDetectorSenstivity.Maximum:
                    return 0.3f;
                default:
                    throw new ArgumentException("Unknown face detector sensitivity value " + s);
            }
        }

        /// <summary>
        /// Converts a preset to its duration. For example, FiveSeconds, the default preset in
        /// GetDefaultSettings, gives 5 seconds.
        /// </summary>
        public static TimeSpan TimeBetweenDetectionsValue(FaceTimePreset s)
        {
            switch (s)
            {
                case FaceTimePreset.Zero:
                    return TimeSpan.FromSeconds(0);
                case FaceTimePreset.FiveSeconds:
                    return TimeSpan.FromSeconds(5);
                case FaceTimePreset.ThirtySeconds:
                    return TimeSpan.FromSeconds(30);
                case FaceTimePreset.OneMinute:
                    return TimeSpan.FromSeconds(60);
                default:
                    throw new ArgumentException("Unknown time preset value " + s);
            }
        }

        /// <summary>
        /// Runs after deserialization and replaces nulls left by missing optional fields with the
        /// same values the factories use: an empty id, covered true and rotated false.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext streamingContext)
        {
            if (_dbId == null)
                _dbId = String.Empty;
            if (_recognizeCoveredFaces == null)
                _recognizeCoveredFaces = true;
            if (_recognizeRotatedFaces == null)
                _recognizeRotatedFaces = false;
        }
    }
}
