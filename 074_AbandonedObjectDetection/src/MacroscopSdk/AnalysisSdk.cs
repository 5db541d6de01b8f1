using System;
using System.Drawing;
using System.Drawing.Imaging;
using PluginContracts;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Services;

// What 074 calls from its host: the real-time analysis plug-in contract it overrides
// (on the 029 analyst contract), the frame with its time, the host's image service, the plug-in
// settings, and the image helpers it calls.
namespace AbandonedObjectDetection
{
    /// <summary>
    /// A channel frame (24-bit BGR, rows stride bytes apart) with its time.
    /// </summary>
    public class ImageInfo : ImageFrame
    {
        private readonly DateTime _time;

        public ImageInfo(int width, int height, int stride, byte[] data, DateTime time)
            : base(width, height, stride, data)
        {
            _time = time;
        }

        public DateTime FrameTime => _time;

        public DateTime bVgJBiyYhJW() => _time;

        public int GetWidth() => yWRJBfJAlO0();

        public int GetHeight() => fieJBZUDgb3();

        public PixelFormat GetPixelFormat() => PixelFormat.Format24bppRgb;
    }
}

namespace MacroscopSdk
{
    using AbandonedObjectDetection;

    /// <summary>
    /// The frame's processing context as the host gives it (none is used here).
    /// </summary>
    public class FrameContext
    {
    }

    public class FrameOptions
    {
    }

    public class GeneralEvent
    {
    }

    public class PluginResponse
    {
    }

    /// <summary>
    /// The analyst's stored model: its parameters object.
    /// </summary>
    public class PluginModel
    {
        public object Parameters { get; set; }
    }

    public class PluginSettings
    {
        public PluginModel Model { get; set; } = new PluginModel();
    }

    public interface IImageService
    {
        ImageInfo Resize(ImageInfo frame, Size size, ScaleQuality quality);
    }

    public interface IPluginServices
    {
        IImageService GetImageService();
    }

    /// <summary>
    /// The host's image service: resizes a frame (nearest pixel for the low and fast qualities, else bilinear).
    /// </summary>
    public class ImageService : IImageService
    {
        public ImageInfo Resize(ImageInfo frame, Size size, ScaleQuality quality)
        {
            int w = frame.yWRJBfJAlO0(), h = frame.fieJBZUDgb3(), stride = frame.vnVJB0quWTK();
            var src = frame.R0yJBAGeUJZ();
            var data = new byte[size.Width * size.Height * 3];
            var bilinear = quality != ScaleQuality.Low && quality != ScaleQuality.Fast;
            for (var y = 0; y < size.Height; y++)
            {
                var sy = bilinear ? Math.Max(0, (y + 0.5) * h / size.Height - 0.5) : y * h / size.Height;
                int y0 = Math.Min((int)sy, h - 1), y1 = Math.Min(y0 + 1, h - 1);
                var fy = bilinear ? sy - y0 : 0;
                for (var x = 0; x < size.Width; x++)
                {
                    var sx = bilinear ? Math.Max(0, (x + 0.5) * w / size.Width - 0.5) : x * w / size.Width;
                    int x0 = Math.Min((int)sx, w - 1), x1 = Math.Min(x0 + 1, w - 1);
                    var fx = bilinear ? sx - x0 : 0;
                    for (var c = 0; c < 3; c++)
                    {
                        var top = src[y0 * stride + x0 * 3 + c] * (1 - fx) + src[y0 * stride + x1 * 3 + c] * fx;
                        var bottom = src[y1 * stride + x0 * 3 + c] * (1 - fx) + src[y1 * stride + x1 * 3 + c] * fx;
                        data[(y * size.Width + x) * 3 + c] = (byte)Math.Round(top * (1 - fy) + bottom * fy);
                    }
                }
            }
            return new ImageInfo(size.Width, size.Height, size.Width * 3, data, frame.FrameTime);
        }
    }

    /// <summary>
    /// The services the host gives an analysis plug-in.
    /// </summary>
    public class PluginServices : IPluginServices
    {
        private readonly IImageService _images = new ImageService();

        public IImageService GetImageService() => _images;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RealTimeAnalysisPluginAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginDisplayNameAttribute : Attribute
    {
        public PluginDisplayNameAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    /// <summary>
    /// A real-time frame analysis plug-in on the 029 analyst contract: the host's initialisation
    /// gives it the channel's stored settings and the host services, frames come with their time
    /// (the time they reach it when the host gives none), one per ProcessingInterval, events go out
    /// through the host's handler.
    /// </summary>
    public abstract class RealTimeFramesAnalysisPlugin : VideoAnalyst
    {
        public abstract TimeSpan ProcessingInterval { get; }

        public abstract void Initialize(Guid pluginModelGuid, IPluginServices services, PluginSettings settings);

        public abstract void ProcessFrame(ImageInfo cameraFrame, FrameContext frameContext, FrameOptions frameOptions);

        public abstract PluginResponse ProcessResponse(Guid pluginModelGuid, GeneralEvent generalEvent, PluginResponse response);

        protected void RaiseEvent(RawEvent rawEvent, bool isAlarm) => RaiseAnalystEvent?.Invoke(rawEvent, isAlarm);

        public override void Initialise(Guid id, AnalystHost host, AnalystInitialisation initialisation) =>
            Initialize(id, new PluginServices(), new PluginSettings { Model = new PluginModel { Parameters = initialisation.StoredSettings.Settings } });

        private DateTime _lastFrameTime = DateTime.MinValue;

        /// <summary>
        /// The host gives the plug-in one frame per ProcessingInterval; the frames between are skipped.
        /// </summary>
        public override void ProcessFrame(ImageFrame frame, FrameProcessor processor, AnalystOutput output)
        {
            var info = frame as ImageInfo ?? new ImageInfo(frame.yWRJBfJAlO0(), frame.fieJBZUDgb3(), frame.vnVJB0quWTK(), frame.R0yJBAGeUJZ(), DateTime.Now);
            if (info.FrameTime - _lastFrameTime < ProcessingInterval)
                return;
            _lastFrameTime = info.FrameTime;
            ProcessFrame(info, new FrameContext(), new FrameOptions());
        }

        public override AnalystOutputConfiguration ConfigureOutput(Guid id, AnalystOutputRequest request, AnalystOutputConfiguration output) => output;
    }
}

namespace AbandonedObjectDetection
{
    internal static class BitmapFactory
    {
        public static Bitmap CreateBitmap(int width, int height, PixelFormat format) => new Bitmap(width, height, format);
    }
}

namespace PluginTools
{
    internal static class GrayConverter
    {
        /// <summary>
        /// The pixel's luma (ITU-R BT.601) plus an offset.
        /// </summary>
        public static int GetLuma(byte r, byte g, byte b, int offset) => (299 * r + 587 * g + 114 * b + 500) / 1000 + offset;
    }
}

namespace AnalysisEngine
{
}

namespace CommonTools
{
}
