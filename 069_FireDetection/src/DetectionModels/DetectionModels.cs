using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Rect = System.Windows.Rect;

// The detection models 069's fire detectors take (frames, detection frames,
// channels for the neural engine) and the engine settings.
namespace DetectionModels
{
    /// <summary>
    /// A decoded channel frame: 24-bit BGR pixels, rows stride bytes apart, and its time.
    /// </summary>
    public class FrameContext
    {
        private readonly int _width;
        private readonly int _height;
        private readonly int _stride;
        private readonly byte[] _data;
        private readonly DateTime _time;

        public FrameContext(int width, int height, int stride, byte[] data, DateTime time)
        {
            _width = width;
            _height = height;
            _stride = stride;
            _data = data;
            _time = time;
        }

        public int GetWidth() => _width;

        public int GetHeight() => _height;

        public int GetStride() => _stride;

        public byte[] GetData() => _data;

        public DateTime GetTimestamp() => _time;

        public DateTime FrameDateTime => _time;

        /// <summary>
        /// The frame as a 24-bit bitmap.
        /// </summary>
        public Bitmap ToBitmap()
        {
            var bitmap = new Bitmap(_width, _height, PixelFormat.Format24bppRgb);
            var bits = bitmap.LockBits(new Rectangle(0, 0, _width, _height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            for (var y = 0; y < _height; y++)
                Marshal.Copy(_data, y * _stride, bits.Scan0 + y * bits.Stride, _width * 3);
            bitmap.UnlockBits(bits);
            return bitmap;
        }
    }

    /// <summary>
    /// An object the frame's detector found, in frame pixels.
    /// </summary>
    public class Detection
    {
        public Detection(Rect bounds)
        {
            Bounds = bounds;
        }

        public Rect Bounds { get; }

        public double GetArea() => Bounds.Width * Bounds.Height;
    }

    /// <summary>
    /// The frame's motion mask (row, column; non-zero = moving) and the objects found in it.
    /// </summary>
    public class DetectionFrame
    {
        public DetectionFrame(int width, int height, byte[,] mask, List<Detection> detections)
        {
            Width = width;
            Height = height;
            Mask = mask;
            Detections = detections;
        }

        private int Width { get; }

        private int Height { get; }

        public byte[,] Mask { get; }

        public List<Detection> Detections { get; }

        public int GetWidth() => Width;

        public int GetHeight() => Height;

        public int GetDetectionCount() => Detections.Count;
    }

    /// <summary>
    /// Finds the bounds of the flame-coloured pixels (bright, red over green over blue) in a frame, in its pixels.
    /// </summary>
    public class FireRegionLocator : IDisposable
    {
        public Rect Locate(FrameContext frame)
        {
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            var data = frame.GetData();
            for (var y = 0; y < frame.GetHeight(); y++)
            {
                for (var x = 0; x < frame.GetWidth(); x++)
                {
                    var i = y * frame.GetStride() + x * 3;
                    int b = data[i], g = data[i + 1], r = data[i + 2];
                    if (r > 180 && r > g && g > b)
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                        right = Math.Max(right, x);
                        bottom = Math.Max(bottom, y);
                    }
                }
            }
            return right < 0 ? Rect.Empty : new Rect(left, top, right - left + 1, bottom - top + 1);
        }

        public void Dispose()
        {
        }
    }
}

namespace FireDetection
{
    using DetectionModels;

    public static class DetectionSettings
    {
        /// <summary>
        /// The picture size the neural network takes.
        /// </summary>
        public static readonly Size InputSize = new Size(320, 320);

        public static readonly TimeSpan MAXIMUM_SLEEP_TIME = TimeSpan.FromSeconds(1);

        /// <summary>
        /// How long a fire zone stays reported after its scores last passed the threshold.
        /// </summary>
        public static readonly TimeSpan HOLD_TIME = TimeSpan.FromSeconds(10);
    }

    /// <summary>
    /// One channel's work for the neural engine: its newest frame scaled to the network's input
    /// as JPEG, and the tiles to score.
    /// </summary>
    public class DetectionChannel
    {
        private readonly List<Rectangle> _regions;

        public DetectionChannel(Guid channelId, List<FrameContext> frames, List<Rectangle> regions, FrameContext frame)
        {
            ChannelID = channelId;
            Frames = frames.ToList();
            _regions = regions;
            FrameContext = frame;
            using (var bitmap = frame.ToBitmap())
            using (var scaled = new Bitmap(bitmap, DetectionSettings.InputSize))
            using (var stream = new MemoryStream())
            {
                scaled.Save(stream, ImageFormat.Jpeg);
                JpegBytes = stream.ToArray();
            }
        }

        public Guid ChannelID { get; }

        public IReadOnlyList<FrameContext> Frames { get; }

        public FrameContext FrameContext { get; }

        public byte[] JpegBytes { get; }

        /// <summary>
        /// The tiles in network input pixels: x, y, width, height of each in turn.
        /// </summary>
        public int[] ScaledToNeuroDimensions() => _regions.SelectMany(r => new[] { r.X, r.Y, r.Width, r.Height }).ToArray();
    }
}

namespace FrameUtils
{
    using DetectionModels;

    public static class FrameCropper
    {
        /// <summary>
        /// The part of the frame inside the area (clipped to the frame).
        /// </summary>
        public static FrameContext Crop(FrameContext frame, Rectangle area)
        {
            area.Intersect(new Rectangle(0, 0, frame.GetWidth(), frame.GetHeight()));
            var stride = area.Width * 3;
            var data = new byte[stride * area.Height];
            for (var y = 0; y < area.Height; y++)
                Buffer.BlockCopy(frame.GetData(), (area.Y + y) * frame.GetStride() + area.X * 3, data, y * stride, stride);
            return new FrameContext(area.Width, area.Height, stride, data, frame.GetTimestamp());
        }
    }
}

namespace ImageTools
{
    public static class ColorSpaceConverter
    {
        public static void RgbToLab(double red, double green, double blue, ref double l, ref double a, ref double b)
        {
            ColorTools.ColorMath.RgbToLab(red, green, blue, out l, out a, out b);
        }
    }
}
