// Host types 046 calls that no other part holds. The
// frame, resizer, plug-in contract and mask classifier are 029's and 065's (see the using
// aliases in the callers); what stands here only joins them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Services;
using AnalyseTools.NeuralNetworks.Invokers.FaceComplete.Mask;
using ModelInvokers;
using NeuralInference;

namespace HostServices
{
    /// <summary>
    /// Names a detector by its text key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    /// <summary>
    /// The plug-in's log: goes to the host's application log once Init has run.
    /// </summary>
    public sealed class Logger
    {
        private static Logger _instance;

        public static void Init(PluginContracts.IPluginRegistrar host)
        {
            _instance = new Logger();
        }

        public static Logger GetDefault() => _instance;

        public static Logger GetInstance() => _instance ?? new Logger();

        public void Info(string message) => AppServices.Logger.Info(message);

        public void DeveloperLog(string message) => AppServices.Logger.Info(message);

        public void Debug(Exception exception, string message) => AppServices.Logger.Error(exception, message);
    }
}

namespace FrameProcessing
{
    /// <summary>
    /// Converts a 24 or 32 bit frame into a bitmap.
    /// </summary>
    public static class FrameImageConverter
    {
        public static Bitmap ToBitmap(FrameData frame)
        {
            var format = frame.GetBitsPerPixel() == 32 ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb;
            var bitmap = new Bitmap(frame.GetWidth(), frame.GetHeight(), format);
            var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, format);
            int stride = frame.GetStride() > 0 ? frame.GetStride() : frame.GetWidth() * frame.GetBitsPerPixel() / 8;
            int row = frame.GetWidth() * frame.GetBitsPerPixel() / 8;
            for (int y = 0; y < frame.GetHeight(); y++)
                Marshal.Copy(frame.GetPixelData(), y * stride, data.Scan0 + y * data.Stride, row);
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}

namespace FrameCoordinateMapper
{
    /// <summary>
    /// Cuts a region out of a frame, in pixels or in relative coordinates; the region is clipped
    /// to the frame.
    /// </summary>
    public static class FrameCropper
    {
        public static FrameData Crop(FrameData frame, System.Windows.Rect relative)
        {
            return Crop(frame, new Rectangle((int)(relative.X * frame.GetWidth()), (int)(relative.Y * frame.GetHeight()),
                (int)(relative.Width * frame.GetWidth()), (int)(relative.Height * frame.GetHeight())));
        }

        public static FrameData Crop(FrameData frame, Rectangle region)
        {
            region.Intersect(new Rectangle(0, 0, frame.GetWidth(), frame.GetHeight()));
            int bytes = frame.GetBitsPerPixel() / 8;
            int stride = frame.GetStride() > 0 ? frame.GetStride() : frame.GetWidth() * bytes;
            var data = new byte[region.Width * region.Height * bytes];
            for (int y = 0; y < region.Height; y++)
                Buffer.BlockCopy(frame.GetPixelData(), (region.Y + y) * stride + region.X * bytes, data, y * region.Width * bytes, region.Width * bytes);
            var crop = new FrameData(region.Width, region.Height, data, frame.GetTimestamp(), frame.GetBitsPerPixel());
            return crop;
        }
    }
}

namespace DetectionCore
{
    /// <summary>
    /// A face found by the face detector, in pixels of the frame it ran on.
    /// </summary>
    public sealed class DetectedRegion
    {
        public DetectedRegion(PointF position, SizeF size)
        {
            Position = position;
            Size = size;
        }

        public PointF Position { get; }

        public SizeF Size { get; }
    }
}

namespace ModuleHost
{
    /// <summary>
    /// Finds installed neural-network modules through 065's framework locator.
    /// </summary>
    public static class ModelLocator
    {
        public static string FindModuleFolder(Guid moduleId) => FrameworkLocator.FindLibraryPath(moduleId);

        public static string FindModuleDirectory(Guid moduleId) => FindModuleFolder(moduleId);

        public static string GetSearchDirectory() => FrameworkLocator.GetRootPath();

        public static object GetModule(Guid moduleId) => FindModuleFolder(moduleId);
    }

    /// <summary>
    /// The loaded module: its folder and the device its networks run on.
    /// </summary>
    public sealed class ModelHandle
    {
        public ModelHandle(string folder, ComputeDevice device)
        {
            Folder = folder;
            Device = device;
        }

        public string Folder { get; }

        public ComputeDevice Device { get; }
    }

    public sealed class ModelLoader
    {
        private readonly Guid _moduleId;
        private readonly bool _gpu;

        public ModelLoader(Guid moduleId, bool gpu)
        {
            _moduleId = moduleId;
            _gpu = gpu;
        }

        public ModelHandle CreateHandle()
        {
            var device = _gpu
                ? new ComputeDevice("GPU0", 0, AnalyseTools.NeuralNetworks.Invokers.DeviceQueue.DeviceType.GPU, false, 0)
                : new ComputeDevice("CPU", 0, AnalyseTools.NeuralNetworks.Invokers.DeviceQueue.DeviceType.CPU, false, 0);
            return new ModelHandle(ModelLocator.FindModuleFolder(_moduleId), device);
        }
    }

    /// <summary>
    /// Faces in a frame: 065's face detector, loaded from its encrypted module file.
    /// </summary>
    public sealed class FaceDetectorModel : IDisposable
    {
        private readonly FaceDetector _detector;

        public FaceDetectorModel(ModelHandle handle)
        {
            _detector = new FaceDetector(handle.Device);
        }

        public IEnumerable<DetectionCore.DetectedRegion> Detect(FrameData frame, float confidence)
        {
            foreach (var box in _detector.Detect(frame, confidence))
                yield return new DetectionCore.DetectedRegion(new PointF(box.Location.X, box.Location.Y), new SizeF(box.Size.Width, box.Size.Height));
        }

        public StatusCodes GetStatus() => _detector.GetStatus();

        public void Dispose() => _detector.Dispose();
    }

    /// <summary>
    /// Face confidence of cropped faces: 065's face filter, which resizes through the server's scaler.
    /// </summary>
    public sealed class MaskScorerModel : IDisposable
    {
        private readonly FaceFilter _filter;

        public MaskScorerModel(ModelHandle handle, ImageResizer resizer)
        {
            _filter = new FaceFilter(handle.Device, resizer.Scaler);
        }

        public float[] GetConfidences(List<FrameData> faces) => _filter.ComputeFilter(faces);

        public StatusCodes GetStatus() => _filter.GetStatus();

        public void Dispose() => _filter.Dispose();
    }

    /// <summary>
    /// Face descriptors for tracking: 065's face landmarker, one vector a face.
    /// </summary>
    public sealed class LandmarkModel : IDisposable
    {
        private readonly FaceLandmarker _landmarker;

        public LandmarkModel(ModelHandle handle)
        {
            _landmarker = new FaceLandmarker(handle.Device);
        }

        public IReadOnlyList<float[]> ExtractFeatures(List<FrameData> faces) => new List<float[]>(_landmarker.ComputeLandmarks(faces));

        public StatusCodes GetStatus() => _landmarker.GetStatus();

        public void Dispose() => _landmarker.Dispose();
    }

    /// <summary>
    /// Mask coverage of 96x96 faces: 065's mask estimator, loaded from the module's encrypted nn3.
    /// </summary>
    public sealed class CoverageClassifierModel : IDisposable
    {
        private readonly FaceMaskEstimator _estimator;

        public CoverageClassifierModel(ModelHandle handle)
        {
            _estimator = new FaceMaskEstimator(handle.Device);
        }

        public List<FaceMaskCoverage> Classify(List<FrameData> faces) => _estimator.EstimateMasks(faces);

        public StatusCodes GetStatus() => _estimator.Status;

        public void Dispose() => _estimator.Dispose();
    }
}
