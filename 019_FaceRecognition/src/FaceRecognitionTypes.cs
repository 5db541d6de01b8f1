using System;

/// <summary>
/// Marks a type whose serialized form is kept by reference (events with their frame pointer, face data).
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
public class MustHavePointerAttribute : Attribute
{
}

namespace PluginContracts
{
    /// <summary>
    /// Marks the plug-in's events, settings and exceptions for the server (saved and sent to clients).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    internal class PIvZFiJVCxbvBblq5HLdAttribute : Attribute
    {
    }
}

namespace PluginContracts
{
    /// <summary>
    /// Marks an object the server keeps as a plug-in's settings (general or per channel).
    /// </summary>
    public interface IPluginSettings
    {
    }
}

namespace FaceRecognition.Settings
{
    /// <summary>
    /// A face channel's settings in either form (light, as the client edits them, or complete).
    /// </summary>
    public interface IChannelSettings
    {
    }
}

namespace FaceRecognition.Common.Landmarks
{
    /// <summary>
    /// Five face points (eyes, nose, mouth corners) with the angles the engine derived from them.
    /// </summary>
    public interface ILandmarksWithAngles
    {
        System.Drawing.PointF LeftEye { get; }
        System.Drawing.PointF RightEye { get; }
        System.Drawing.PointF Nose { get; }
        System.Drawing.PointF LeftMouthEdge { get; }
        System.Drawing.PointF RightMouthEdge { get; }
    }
}

namespace FaceRecognition.Common.Internal
{
    /// <summary>
    /// The face points of a found face as the engine gives them (x, y pairs, frame fractions).
    /// </summary>
    [Serializable]
    public sealed class FaceLandmarksData
    {
        public FaceLandmarksData(float[] points)
        {
            Points = points;
        }

        public float[] Points { get; }
    }
}

namespace FaceRecognition.Common
{
    /// <summary>
    /// One face the engine found and indexed in a frame: its feature vector (index), its place,
    /// its time and what the engine estimated of it.
    /// </summary>
    [Serializable]
    public sealed class ProcessedIndex
    {
        public ProcessedIndex(Gardalor.Analysis.PlatformExtensions.FaceEngineIndex index, System.Windows.Rect faceRect, DateTime timestampUtc)
        {
            Index = index;
            FaceRect = faceRect;
            TimestampUtc = timestampUtc;
            Emotion = new FaceEmotionPrediction(new float[3]);
        }

        public Gardalor.Analysis.PlatformExtensions.FaceEngineIndex Index { get; }
        public System.Windows.Rect FaceRect { get; }
        public DateTime TimestampUtc { get; }
        public int Age { get; set; }
        public FaceGender Gender { get; set; }
        /// <summary>
        /// The face's picture (JPEG).
        /// </summary>
        public byte[] ImageBytes { get; set; }
        public FaceEmotionPrediction Emotion { get; set; }
        public bool IsFaceCovered { get; set; }
        public bool IsRotated { get; set; }
        public bool IsBlurred { get; set; }
    }
}

namespace Gardalor.Analysis.PlatformExtensions
{
    /// <summary>
    /// A face's feature vector as the face engine computes it.
    /// </summary>
    [Serializable]
    public sealed class FaceEngineIndex
    {
        public FaceEngineIndex(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}

namespace Log
{
    /// <summary>
    /// The old named-log form (LogManager.GetLogger(type).ErrorException) over the server's log.
    /// </summary>
    internal static class LogManager
    {
        public static NamedLog GetLogger(Type type) => new NamedLog(type.FullName);

        internal sealed class NamedLog
        {
            private readonly string _name;

            public NamedLog(string name)
            {
                _name = name;
            }

            public void ErrorException(string message, Exception exception) => AppServices.Logger.GetLogger(_name).Error(exception, message);
        }
    }
}

namespace PluginContracts
{
    internal static class PluginLogFactoryNaming
    {
        /// <summary>
        /// Opens the plug-in's named log (the server writes it under that name).
        /// </summary>
        public static PluginNamedLog X7l57RWvYAF(this PluginLogFactory factory, string name) => factory.GetLog(name);
    }
}

namespace FaceRecognition.Common.Internal
{
    /// <summary>
    /// Thrown by an event converter handed an event of a type it does not convert.
    /// </summary>
    public class UnsupportedEventTypeException : ArgumentException
    {
        public UnsupportedEventTypeException()
            : base("The converter does not convert events of this type.")
        {
        }
    }
}

namespace FaceRecognition.Events
{
    /// <summary>
    /// What a face event hands to scenarios and clients with it: the face's id, box and similarity; as 029's
    /// attachment, the recognised person (the face's id) and box the assistant's notifier reads.
    /// </summary>
    [Serializable]
    public sealed class FaceDetectedNotifyEventAttachment : EventAttachments.AttachmentInfo
    {
        public FaceDetectedNotifyEventAttachment(Guid faceId, double faceWidth, double faceHeight, double faceLeft, double faceTop, double similarity)
        {
            FaceId = faceId;
            FaceWidth = faceWidth;
            FaceHeight = faceHeight;
            FaceLeft = faceLeft;
            FaceTop = faceTop;
            Similarity = similarity;
            PersonId = faceId;
            FaceRegion = new System.Drawing.RectangleF((float)faceLeft, (float)faceTop, (float)faceWidth, (float)faceHeight);
        }

        public Guid FaceId { get; }
        public double FaceWidth { get; }
        public double FaceHeight { get; }
        public double FaceLeft { get; }
        public double FaceTop { get; }
        public double Similarity { get; }
    }

    /// <summary>
    /// The face events' names, from 008.
    /// </summary>
    internal static class EventNames
    {
        public static string HighTemperatureAlarmEvent => Localization.LocalizationStore.Instance().GetString("FaceRecognitionPlugin.DetectedAlarmTemperatureFace");
    }
}
