using System.Drawing;
using System.Windows;
using Gardalor.Analysis.PlatformExtensions;
using FaceRecognition.Common;

namespace FaceRecognition.FaceAnalysis
{
    /// <summary>
    /// Options passed to the recognition engine.
    /// </summary>
    public interface IFaceEngineSettings
    {
        /// <summary>
        /// Задает порог узнавания неизвестных лиц
        /// </summary>
        float UnknownFaceThreshold
        {
            get;
        }

        /// <summary>
        /// Задает настройку распознавания перекрытых лиц
        /// </summary>
        bool RecognizeCoveredFaces
        {
            get;
        }

        /// <summary>
        /// Задает настройку извлечения информации для риотованных лиц
        /// </summary>
        bool RecognizeRotatedFaces
        {
            get;
        }

        /// <summary>
        /// ID базы, в которой будет производиться поиск
        /// </summary>
        string DbId
        {
            get;
        }
    }

    /// <summary>
    /// Key facial points, given in image coordinates.
    /// </summary>
    public interface IFaceLandmarks
    {
        PointF LeftEye { get; }
        PointF RightEye { get; }
        PointF Nose { get; }
        PointF LeftMouthEdge { get; }
        PointF RightMouthEdge { get; }
    }

    /// <summary>
    /// One face found in a frame, with its engine index and estimated attributes.
    /// </summary>
    public interface IDetectedFace
    {
        FaceEngineIndex Index { get; }
        System.DateTime TimestampUtc { get; }
        /// <summary>
        /// This is a WPF Rect with double precision, unlike the float points used for landmarks.
        /// </summary>
        Rect FaceRect { get; }
        FaceGender Gender { get; }
        int Age { get; }
        /// <summary>
        /// Sharpness and blur are both reported, so callers can filter on either one.
        /// </summary>
        float Sharpness { get; }
        bool IsBlurred { get; }
        float YawDegrees { get; }
        bool IsRotated { get; }
        /// <summary>
        /// Holds the encoded image of the face.
        /// </summary>
        byte[] ImageBytes { get; }
        Common.FaceEmotionPrediction Emotion { get; }
        bool IsFaceCovered { get; }
    }
}
