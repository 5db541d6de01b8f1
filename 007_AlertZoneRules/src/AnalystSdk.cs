using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using AnalyseTools.Entities;
using CommonTools.Algorithms.Tracking;
using DetectionTrackingBaseAnalyst;
using PluginContracts;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using ModelInvokers;
using NeuralInference;
using DeviceType = AnalyseTools.NeuralNetworks.Invokers.DeviceQueue.DeviceType;
using Point = System.Windows.Point;

// The host side of 007: the video-analyst contract its detector overrides (on
// the 029 analyst contract), the frame, the analytics data the detection module gives per frame
// (persons with their head key points and colours, trajectories), the safety-gear models (on
// 065), the module lookup, the log and the geometry and colour helpers it calls.
namespace AlertZoneRules
{
    [AttributeUsage(AttributeTargets.Class)]
    internal class AnalystComponentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal class LocalizedTitleAttribute : Attribute
    {
        public LocalizedTitleAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    /// <summary>
    /// A channel picture (24-bit BGR, rows stride bytes apart) with its time.
    /// </summary>
    internal class VideoFrame
    {
        public static readonly VideoFrame Empty = new VideoFrame(0, 0, 0, new byte[0], DateTime.MinValue);

        private readonly int _width;
        private readonly int _height;
        private readonly int _stride;
        private readonly byte[] _data;

        public VideoFrame(int width, int height, int stride, byte[] data, DateTime time)
        {
            _width = width;
            _height = height;
            _stride = stride;
            _data = data;
            Time = time;
        }

        public DateTime Time { get; }

        public DateTime GetTime() => Time;

        public int Width() => _width;

        public int Height() => _height;

        public int Stride() => _stride;

        public byte[] Data() => _data;

        /// <summary>
        /// Frame-relative lengths times these give pixels.
        /// </summary>
        public double XRelCoefficient => _width;

        public double YRelCoefficient => _height;

        public FrameData ToFrameData() => new FrameData(_width, _height, _data, Time, 24, _stride);
    }

    internal static class FrameCropper
    {
        /// <summary>
        /// The part of the frame inside the area in pixels (clipped to the frame).
        /// </summary>
        public static VideoFrame Crop(VideoFrame frame, Rectangle area)
        {
            area.Intersect(new Rectangle(0, 0, frame.Width(), frame.Height()));
            var stride = area.Width * 3;
            var data = new byte[stride * area.Height];
            for (var y = 0; y < area.Height; y++)
                Buffer.BlockCopy(frame.Data(), (area.Y + y) * frame.Stride() + area.X * 3, data, y * stride, stride);
            return new VideoFrame(area.Width, area.Height, stride, data, frame.Time);
        }

        public static VideoFrame CropFrame(VideoFrame frame, Rectangle area) => Crop(frame, area);

        public static VideoFrame CropNormalized(VideoFrame frame, Rect area) =>
            Crop(frame, new Rectangle((int)(area.X * frame.Width()), (int)(area.Y * frame.Height()), (int)(area.Width * frame.Width()), (int)(area.Height * frame.Height())));
    }

    internal static class FrameBitmapConverter
    {
        public static Bitmap ConvertToBitmap(VideoFrame frame)
        {
            var bitmap = new Bitmap(Math.Max(1, frame.Width()), Math.Max(1, frame.Height()), PixelFormat.Format24bppRgb);
            var bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            for (var y = 0; y < frame.Height(); y++)
                Marshal.Copy(frame.Data(), y * frame.Stride(), bits.Scan0 + y * bits.Stride, frame.Width() * 3);
            bitmap.UnlockBits(bits);
            return bitmap;
        }
    }

    /// <summary>
    /// An object the detection module found: its box relative to the frame, its label and score.
    /// </summary>
    internal class DetectedObject
    {
        private readonly Rect _box;

        public DetectedObject(float x, float y, float width, float height, string label, float score)
        {
            _box = new Rect(x, y, width, height);
            Label = label;
            Score = score;
        }

        public string Label { get; }

        public float Score { get; }

        public double Width() => _box.Width;

        public double Height() => _box.Height;

        public static explicit operator Rect(DetectedObject detected) => detected._box;
    }

    /// <summary>
    /// A body key point: its position (relative to the person's box) and confidence.
    /// </summary>
    internal class Keypoint
    {
        private readonly PointF _position;
        private readonly float _confidence;

        public Keypoint(PointF position, float confidence)
        {
            _position = position;
            _confidence = confidence;
        }

        public PointF Position() => _position;

        public float Confidence() => _confidence;
    }

    /// <summary>
    /// A person's head and body key points from the pose network, in this order: nose, neck,
    /// right ear, left ear, right hip, left hip; positions relative to the person's box.
    /// </summary>
    internal class HeadInfo
    {
        private readonly Keypoint[] _points;

        public HeadInfo(Keypoint[] points)
        {
            _points = points;
        }

        public Keypoint[] Points() => _points;

        public Keypoint[] KeyPoints() => _points;

        public Keypoint Nose() => _points[0];

        public Keypoint Neck() => _points[1];

        public Keypoint RightEar() => _points[2];

        public Keypoint LeftEar() => _points[3];

        public Keypoint RightHip() => _points[4];

        public Keypoint LeftHip() => _points[5];

        /// <summary>
        /// Whether the pose is sure enough: the mean confidence of the points reaches the threshold.
        /// </summary>
        public bool PassedThreshold(float threshold) => _points.Length > 0 && _points.Average(p => p.Confidence()) >= threshold;

        /// <summary>
        /// The key points moved from the object's box to the (larger) person box: both boxes relative to the frame.
        /// </summary>
        public static HeadInfo CloneWithScale(HeadInfo head, Rect objectRect, Rect personRect, double xCoefficient, double yCoefficient)
        {
            return new HeadInfo(head._points.Select(p => new Keypoint(new PointF(
                (float)((objectRect.X + p.Position().X * objectRect.Width - personRect.X) / personRect.Width),
                (float)((objectRect.Y + p.Position().Y * objectRect.Height - personRect.Y) / personRect.Height)), p.Confidence())).ToArray());
        }
    }

    internal static class RectMath
    {
        /// <summary>
        /// The box grown about its centre by the scales.
        /// </summary>
        public static Rect IncreaseByScale(Rect rect, double xScale, double yScale)
        {
            var width = rect.Width * xScale;
            var height = rect.Height * yScale;
            return new Rect(rect.X - (width - rect.Width) / 2, rect.Y - (height - rect.Height) / 2, width, height);
        }
    }

    internal static class ColorSpace
    {
        public static void RgbToHsv(byte red, byte green, byte blue, ref double hue, ref double saturation, ref double value)
        {
            ColorTools.ColorMath.RgbToHsv(red, green, blue, out hue, out saturation, out value);
        }

        /// <summary>
        /// Distance of two HSV colours (hue in degrees, saturation and value 0..1), 0..1: the hue
        /// difference on the circle and the saturation and value differences, weighted equally.
        /// </summary>
        public static double CalculateHsvDistance(double h1, double s1, double v1, double h2, double s2, double v2)
        {
            var dh = Math.Abs(h1 - h2) % 360;
            dh = Math.Min(dh, 360 - dh) / 180;
            return Math.Sqrt((dh * dh + (s1 - s2) * (s1 - s2) + (v1 - v2) * (v1 - v2)) / 3);
        }
    }

    /// <summary>
    /// The plug-in's log: the server log under "HardHatDetection", once the plug-in is initialised.
    /// </summary>
    internal class AppLogger
    {
        private static AppLogger _current;
        private readonly PluginNamedLog _log;

        private AppLogger(PluginNamedLog log)
        {
            _log = log;
        }

        public static void Initialize(IPluginRegistrar host) => _current = new AppLogger(host.GetLogFactory().GetLog("HardHatDetection"));

        public static AppLogger GetCurrent() => _current;

        public static AppLogger Get() => _current;

        public void Error(string message) => _log.JKJ57BlyxgT(message);

        public void Error(Exception exception, string message) => _log.f9y57Vlv7Ml(exception, message);

        public void LogError(Exception exception, string message) => _log.f9y57Vlv7Ml(exception, message);
    }

    /// <summary>
    /// The neural-network module folders.
    /// </summary>
    internal static class HardHatNative
    {
        public static string GetModuleFolder(Guid moduleId) => FrameworkLocator.FindLibraryPath(moduleId);

        public static string GetDefaultModulesFolder() => FrameworkLocator.GetRootPath();

        public static bool IsModuleInstalled(Guid moduleId) => GetModuleFolder(moduleId) != null;
    }

    /// <summary>
    /// Access to a module's networks: its folder and the device they run on.
    /// </summary>
    internal class ModelAccess
    {
        public ModelAccess(string folder, ComputeDevice device)
        {
            Folder = folder;
            Device = device;
        }

        public string Folder { get; }

        public ComputeDevice Device { get; }
    }

    internal class ModelFormat
    {
        private readonly DeviceType _deviceType;

        public ModelFormat(DeviceType deviceType)
        {
            _deviceType = deviceType;
        }

        public DeviceType DefaultUsageDeviceType() => _deviceType;
    }

    internal class ModelSessionFactory
    {
        private readonly Guid _moduleId;
        private readonly bool _useGpu;

        public ModelSessionFactory(Guid moduleId, bool useGpu)
        {
            _moduleId = moduleId;
            _useGpu = useGpu;
        }

        private DeviceType Device => _useGpu && FrameworkLocator.GetFramework() == AnalyseTools.NeuralNetworks.FrameworkType.TensorRT ? DeviceType.GPU : DeviceType.CPU;

        public ModelAccess GetAccess() => new ModelAccess(FrameworkLocator.FindLibraryPath(_moduleId), new ComputeDevice(Device.ToString(), 0, Device, false, 0));

        /// <summary>
        /// The format the module's first model is built for: the device it runs on here.
        /// </summary>
        public ModelFormat DefaultModelFormat() => new ModelFormat(Device);
    }

    /// <summary>
    /// The hard-hat network (065's HardHatDetector): the score that the head crop has no hard hat.
    /// </summary>
    internal class HeadDetectionModel : IDisposable
    {
        private readonly NeuralInference.HardHatDetector _detector;

        public HeadDetectionModel(ModelAccess access)
        {
            _detector = new NeuralInference.HardHatDetector(access.Device);
        }

        public StatusCodes ExceptionCode => _detector.Status();

        /// <summary>
        /// -1 for an empty crop (no head found).
        /// </summary>
        public float GetValueByImage(VideoFrame head) => head == null || head.Width() == 0 || head.Height() == 0 ? -1f : _detector.Score(head.ToFrameData());

        public void Dispose() => _detector.Dispose();
    }

    /// <summary>
    /// The safety-vest network. 065 keeps its vest detectors internal, so none can be loaded from
    /// here: without the module it reports NotFound, with it InitializeFail; scores are unknown (-1).
    /// </summary>
    internal class SafetyVestModel : IDisposable
    {
        public SafetyVestModel(ModelAccess access, ColorTools.IFrameSource frameSource)
        {
            ExceptionCode = access.Folder == null ? StatusCodes.NotFound : StatusCodes.InitializeFail;
        }

        public StatusCodes ExceptionCode { get; }

        public float GetValueByImage(VideoFrame person, HeadInfo head) => -1f;

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The channel the analyst runs on: its frame size and the frame source behind it.
    /// </summary>
    internal class ChannelContext
    {
        private readonly ColorTools.IFrameSource _frames;

        public ChannelContext(ColorTools.IFrameSource frames)
        {
            _frames = frames;
        }

        public ColorTools.IFrameSource GetFrameSize() => _frames;
    }

    internal class FrameContext
    {
    }

    internal class AnalystGeneralSettings
    {
        public GUISDK.ZoneBase AnalysisZone { get; set; }
    }

    internal class AnalystModuleSettings
    {
        public object ServerModuleSettings { get; set; }
    }

    internal class VideoAnalystSettings
    {
        public AnalystGeneralSettings GeneralSettings { get; } = new AnalystGeneralSettings();

        public AnalystModuleSettings ModuleSettings { get; } = new AnalystModuleSettings();
    }

    internal class VideoAnalystCallbackSubscriber
    {
    }

    internal class RequestDataContract
    {
    }

    internal class OutputDataContract
    {
    }

    internal enum RequestStatus
    {
        Ok,
        ModuleNotInstalled,
        IncorrectAnalyticsConfiguration
    }

    /// <summary>
    /// The detection module's data for a frame: its status.
    /// </summary>
    internal class MediaSampleAnalyticsData : AnalystOutput
    {
        private readonly AnalystStatusCodes _status;

        public MediaSampleAnalyticsData(AnalystStatusCodes status)
        {
            _status = status;
        }

        public AnalystStatusCodes GetAnalystStatusCode() => _status;
    }

    /// <summary>
    /// The detection module's data for the safety-gear analyst: the persons found (with their head
    /// key points and clothes colours), the trajectories and the frame rate.
    /// </summary>
    internal class HardHatDetectionAnalyticsData : MediaSampleAnalyticsData
    {
        private readonly IReadOnlyList<DetectedObject> _persons;
        private readonly Dictionary<DetectedObject, HeadInfo> _heads;
        private readonly Dictionary<DetectedObject, IReadOnlyList<ObjectColor>> _colors;
        private readonly IReadOnlyList<Trajectory> _trajectories;
        private readonly double _fps;

        public HardHatDetectionAnalyticsData(AnalystStatusCodes status, IReadOnlyList<DetectedObject> persons, Dictionary<DetectedObject, HeadInfo> heads,
            Dictionary<DetectedObject, IReadOnlyList<ObjectColor>> colors, IReadOnlyList<Trajectory> trajectories, double fps)
            : base(status)
        {
            _persons = persons;
            _heads = heads;
            _colors = colors;
            _trajectories = trajectories;
            _fps = fps;
        }

        public IReadOnlyList<DetectedObject> HeadDetections() => _persons;

        public Dictionary<DetectedObject, HeadInfo> HeadInfos() => _heads;

        public Dictionary<DetectedObject, IReadOnlyList<ObjectColor>> ObjectColors() => _colors;

        public IReadOnlyList<Trajectory> Trajectories() => _trajectories;

        public bool ClassificationIsEnabled() => _colors != null;

        public bool PoseEstimationIsEnabled() => _heads != null;

        public double FramesPerSecond() => _fps;

        /// <summary>
        /// The detection module's result (075) for a frame: its boxes, the head key points of their
        /// skeletons (COCO joints: the nose, the neck between the shoulders, the ears, the hips), their
        /// clothes colours and its trajectories.
        /// </summary>
        public static HardHatDetectionAnalyticsData From(DetectionAndTrackingBaseData result)
        {
            var persons = result.Boxes.ToDictionary(box => box, box => new DetectedObject(box.X, box.Y, box.Width, box.Height, box.Label, box.Score));
            Keypoint Point(SkeletonNode node) => new Keypoint(node.RelPoint, node.Confidence);
            Keypoint Neck(SkeletonNode left, SkeletonNode right) => new Keypoint(new PointF((left.RelPoint.X + right.RelPoint.X) / 2, (left.RelPoint.Y + right.RelPoint.Y) / 2), Math.Min(left.Confidence, right.Confidence));
            var heads = result.Skeletons?.ToDictionary(s => persons[s.Key], s => new HeadInfo(new[]
                { Point(s.Value.Nodes[0]), Neck(s.Value.Nodes[5], s.Value.Nodes[6]), Point(s.Value.Nodes[4]), Point(s.Value.Nodes[3]), Point(s.Value.Nodes[12]), Point(s.Value.Nodes[11]) }));
            var colors = result.HumanColors?.ToDictionary(c => persons[c.Key], c => c.Value);
            return new HardHatDetectionAnalyticsData(result.BaseAnalystStatus, result.Boxes.Select(box => persons[box]).ToList(), heads, colors, result.Trajectories, result.Fps);
        }
    }

    /// <summary>
    /// A video analyst called back every frame interval, on the 029 analyst contract: the host's
    /// initialisation gives it the channel's stored settings, frames come with the detection
    /// module's data for them (the output the host gives, or the module's result it publishes for
    /// the channel; the time they reach it), events go out through the host's handler.
    /// </summary>
    internal abstract class VideoAnalystWithPeriodicCalback : VideoAnalyst
    {
        private GUISDK.ZoneBase _analysisZone;
        private Guid _channelId;
        private long _moduleOutputTaken;

        public abstract Guid GetModuleGuid();

        public abstract TimeSpan GetFrameInterval();

        public abstract bool IsAlwaysActive();

        public abstract void Initialize(Guid channelId, ChannelContext context, VideoAnalystSettings settings, VideoAnalystCallbackSubscriber callbackSubscriber);

        public abstract void ProcessFrame(VideoFrame frame, FrameContext context, MediaSampleAnalyticsData data);

        public abstract OutputDataContract PassThrough(Guid analystServicesId, RequestDataContract request, OutputDataContract response);

        public abstract object GetModuleStatus();

        protected AnalystEventHandler RawEventCallback => RaiseAnalystEvent;

        /// <summary>
        /// The server's role; a plain video server here.
        /// </summary>
        public ServerRole ServerRole { get; set; } = ServerRole.Solo;

        protected ServerRole GetServerRole() => ServerRole;

        protected void SetAnalysisZone(GUISDK.ZoneBase zone) => _analysisZone = zone;

        public override void Initialise(Guid id, AnalystHost host, AnalystInitialisation initialisation)
        {
            _channelId = id;
            var settings = new VideoAnalystSettings();
            settings.ModuleSettings.ServerModuleSettings = initialisation.StoredSettings.Settings;
            Initialize(id, new ChannelContext(null), settings, new VideoAnalystCallbackSubscriber());
        }

        public override void ProcessFrame(ImageFrame frame, FrameProcessor processor, AnalystOutput output)
        {
            var picture = new VideoFrame(frame.yWRJBfJAlO0(), frame.fieJBZUDgb3(), frame.vnVJB0quWTK(), frame.R0yJBAGeUJZ(), DateTime.Now);
            if (output is MediaSampleAnalyticsData data)
            {
                ProcessFrame(picture, new FrameContext(), data);
                return;
            }
            // Else the module's newest result on the channel not yet processed (its analyst runs beside this
            // one); a frame between two results is skipped. Without a result (the module disabled, or not
            // running on the channel) the module is missing.
            var missing = new MediaSampleAnalyticsData(AnalystStatusCodes.NotInstalled);
            if (!AnalystModuleOutputs.UseNewer<DetectionAndTrackingBaseData>(_channelId, GetModuleGuid(), ref _moduleOutputTaken,
                    result => ProcessFrame(picture, new FrameContext(), result == null ? missing : HardHatDetectionAnalyticsData.From(result))) && _moduleOutputTaken == 0)
                ProcessFrame(picture, new FrameContext(), missing);
        }

        public override AnalystOutputConfiguration ConfigureOutput(Guid id, AnalystOutputRequest request, AnalystOutputConfiguration output) => output;
    }
}

namespace PluginTools
{
    internal static class PolygonMath
    {
        /// <summary>
        /// Whether the point lies inside the polygon (even-odd rule).
        /// </summary>
        public static bool IsInsidePolygon(Point point, IReadOnlyList<Point> polygon)
        {
            var inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                if ((polygon[i].Y > point.Y) != (polygon[j].Y > point.Y) &&
                    point.X < (polygon[j].X - polygon[i].X) * (point.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) + polygon[i].X)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>
        /// Whether the segment from a to b crosses the line from start to end: 0 when it does not,
        /// otherwise 1 when it crosses from the line's left to its right (as seen from start to
        /// end, y down), -1 the other way.
        /// </summary>
        public static int CrossingDirection(Point a, Point b, Point start, Point end)
        {
            double Side(Point p) => (end.X - start.X) * (p.Y - start.Y) - (end.Y - start.Y) * (p.X - start.X);
            double Cross(Point p, Point q, Point r) => (q.X - p.X) * (r.Y - p.Y) - (q.Y - p.Y) * (r.X - p.X);
            var sideA = Side(a);
            var sideB = Side(b);
            if (sideA == 0 || sideB == 0 || Math.Sign(sideA) == Math.Sign(sideB))
                return 0;
            if (Math.Sign(Cross(a, b, start)) == Math.Sign(Cross(a, b, end)))
                return 0;
            return sideA < 0 ? 1 : -1;
        }
    }
}
