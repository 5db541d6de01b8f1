/*
 * Holds the immutable detection settings for one channel: object size limits, a zone, an
 * unknown-face threshold, a minimum trajectory length, a detector sensitivity preset, a time
 * preset between detections and a database id. Static helpers turn the two presets into a number
 * and a TimeSpan. GetDefaultSettings supplies a ready instance, and a deserialization hook keeps
 * the database id non-null.
 */
using Gardalor.Config;

namespace FaceRecognition.Settings
{
    using System;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Windows;
    using GUISDK;
    using Newtonsoft.Json;
    using Common;


    [Serializable]
    [Obfuscation(Exclude = true)]
    public sealed class LightFaceChannelSettings : IChannelSettings
    {
        /// <summary>
        /// When older serialized data lacks a field marked OptionalField, it loads with its default
        /// value: the enum fields get their default, and _dbId stays null until
        /// OnDeserializedMethod runs.
        /// </summary>
        [OptionalField]
        private readonly FaceDetectorSenstivity _faceDetectorSensitivity;
        [OptionalField]
        private readonly FaceTimePreset _timeBetweenDetections;
        private readonly int _minTrajLenForAnalyse;
        private readonly ZoneBase _zone;
        private readonly Rect _maxObjectSize;
        private readonly Rect _minObjectSize;
        private readonly float _unknownFaceThreshold;
        [OptionalField]
        private string _dbId;

        /// <summary>
        /// Stores every argument as given, without range checks. There are no setters, so after
        /// construction only deserialization changes the fields.
        /// </summary>
        public LightFaceChannelSettings(Rect minObjectSize, Rect maxObjectSize, ZoneBase zone, float unknownFaceThreshold, int minTrajLenForAnalyse, FaceDetectorSenstivity fDSenstivity, FaceTimePreset timeBetweenDetections, string dbId)
        {
            _minObjectSize = minObjectSize;
            _maxObjectSize = maxObjectSize;
            _zone = zone;
            _unknownFaceThreshold = unknownFaceThreshold;
            _minTrajLenForAnalyse = minTrajLenForAnalyse;
            _faceDetectorSensitivity = fDSenstivity;
            _timeBetweenDetections = timeBetweenDetections;
            _dbId = dbId;
        }

        public FaceTimePreset TimeBetweenDetections
        {
            get
            {
                return _timeBetweenDetections;
            }
        }

        public Rect MinObjectSize
        {
            get
            {
                return _minObjectSize;
            }
        }

        public Rect MaxObjectSize
        {
            get
            {
                return _maxObjectSize;
            }
        }

        public ZoneBase Zone
        {
            get { return _zone; }
        }

        public float UnknownFaceThreshold
        {
            get { return _unknownFaceThreshold; }
        }

        public int MinTrajLenForAnalyse
        {
            get { return _minTrajLenForAnalyse; }
        }

        public FaceDetectorSenstivity FaceDetectorSenstivity
        {
            get { return _faceDetectorSensitivity; }
        }

        /// <summary>
        /// These two flags are fixed: covered faces are always recognized and rotated faces never,
        /// whatever the constructor received.
        /// </summary>
        public bool RecognizeCoveredFaces
        {
            get { return true; }
        }

        public bool RecognizeRotatedFaces
        {
            get { return false; }
        }

        public string DbId
        {
            get { return _dbId; }
        }

        /// <summary>
        /// Uses Rect components as (x, y, width, height): 0.1 in all four for the minimum and (0.3,
        /// 0.5, 0.5, 0.5) for the maximum. The remaining defaults are an empty zone, a threshold of
        /// 80, a minimum trajectory length of 2, Medium sensitivity, five seconds between
        /// detections and an empty database id.
        /// </summary>
        public static LightFaceChannelSettings GetDefaultSettings()
        {
            var minObjectSize = new Rect(0.1, 0.1, 0.1, 0.1);

            var maxObjectSize = new Rect(0.3, 0.5, 0.5, 0.5);

            var zone = new ZoneBase();

            var timeBetweenDetections = FaceTimePreset.FiveSeconds;

            var theFaceIsFrom = "";

            return new LightFaceChannelSettings(minObjectSize, maxObjectSize, zone, 80, 2,
                FaceDetectorSenstivity.Medium, timeBetweenDetections,
                theFaceIsFrom);
        }

        /// <summary>
        /// Maps each preset to a number that falls as sensitivity rises, from 0.98 for Minimum to
        /// 0.3 for Maximum; Medium, the default, gives 0.7. Any value outside the five members,
        /// such as a cast integer, throws ArgumentException.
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
                    return 0.7f;
                case FaceDetectorSenstivity.High:
                    return 0.5f;
                case FaceDetectorSenstivity.Maximum:
                    return 0.3f;
                default:
                    throw new ArgumentException("Unknown face detector sensitivity value " + s.ToString());
            }
        }

        /// <summary>
        /// Converts the preset to a TimeSpan of 0, 5, 30 or 60 seconds; the default FiveSeconds
        /// gives 5 s. Any other value throws ArgumentException.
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
                    throw new ArgumentException("Unknown time preset value " + s.ToString());
            }
        }
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            // Replaces a null database id from older data with an empty string, the same value
            // GetDefaultSettings uses, so DbId is non-null after loading.
            if (_dbId == null)
            {
                _dbId = String.Empty;
            }
        }
    }
}
