/*
 * Immutable detector configuration made of a sensitivity level, a minimum and a maximum object
 * size, and a zone. Instances come from the full constructor, from the copy constructor or from
 * GetDefaultSettings, which uses Medium sensitivity. Two static methods turn a sensitivity level
 * into float values, one for the face detector and one for the face extractor. No property can
 * change after construction, so a changed setting needs a new instance.
 */
using System;
using System.Windows;
using GUISDK;
using PluginContracts;
using Rect = System.Windows.Rect;
using ZoneBase = GUISDK.ZoneBase;

namespace MaskDetection.Common
{
    [ModuleMarker]
    [Serializable]
    public sealed class MaskDetectionSettings
    {
        private readonly FaceDetectorSenstivity _faceDetectorSensitivity;
        private readonly Rect _minObjSize;
        private readonly Rect _maxObjSize;
        private readonly ZoneBase _zone;

        public FaceDetectorSenstivity FaceDetectorSensitivity => _faceDetectorSensitivity;
        public Rect MinObjectSize => _minObjSize;
        public Rect MaxObjectSize => _maxObjSize;
        public ZoneBase Zone => _zone;

        public MaskDetectionSettings(
            FaceDetectorSenstivity faceDetectorSensitivity,
            Rect minObjectSize,
            Rect maxObjectSize,
            ZoneBase zone)
        {
            _faceDetectorSensitivity = faceDetectorSensitivity;
            _minObjSize = minObjectSize;
            _maxObjSize = maxObjectSize;
            _zone = zone;
        }

        /// <summary>
        /// Copies field by field from another instance; a null source throws NullReferenceException
        /// on the first property read.
        /// </summary>
        public MaskDetectionSettings(MaskDetectionSettings from)
        {
            _faceDetectorSensitivity = from.FaceDetectorSensitivity;
            _minObjSize = from.MinObjectSize;
            _maxObjSize = from.MaxObjectSize;
            _zone = from.Zone;
        }

        public static MaskDetectionSettings GetDefaultSettings()
        {
            // Rect takes x, y, width and height, so the default minimum is a 0.05 by 0.05
            // rectangle at (0.05, 0.05) and the default maximum is 0.75 by 0.75 at (0.2, 0.2).
            var minObjectSize = new Rect(0.05, 0.05, 0.05, 0.05);
            var maxObjectSize = new Rect(0.2, 0.2, 0.75, 0.75);
            var zone = new ZoneBase();
            return new MaskDetectionSettings(FaceDetectorSenstivity.Medium, minObjectSize, maxObjectSize, zone);
        }

        /// <summary>
        /// Higher sensitivity gives a lower value: Minimum returns 0.98 and Maximum returns 0.5.
        /// Any value outside the five named members, such as an integer cast to the enum, throws
        /// ArgumentException.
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
                    throw new ArgumentException("Unknown face detector sensitivity value " + s.ToString());
            }
        }

        /// <summary>
        /// Follows the same pattern over a narrower range, from 0.9 at Minimum down to 0.65 at
        /// Maximum. The two methods agree only at High, where both give 0.7; Medium, for example,
        /// gives 0.8 for the detector but 0.75 here.
        /// </summary>
        public static float FaceExtractorInternalSensitivityValue(FaceDetectorSenstivity s)
        {
            switch (s)
            {
                case FaceDetectorSenstivity.Minimum:
                    return 0.9f;
                case FaceDetectorSenstivity.Low:
                    return 0.8f;
                case FaceDetectorSenstivity.Medium:
                    return 0.75f;
                case FaceDetectorSenstivity.High:
                    return 0.7f;
                case FaceDetectorSenstivity.Maximum:
                    return 0.65f;
                default:
                    throw new ArgumentException("Unknown face detector sensitivity value " + s.ToString());
            }
        }
    }
}
