using System;
using System.Collections.Generic;

namespace PluginTools
{
    // The video filters' contract: the server runs the filters plug-ins register
    // (PluginRegistry.VideoFilterTypes) on the channels' decoded pictures.

    /// <summary>
    /// A video filter the server runs on a channel's frames: detection settings and flags, and the
    /// zones it watches.
    /// </summary>
    public abstract class VideoFilterBase
    {
        public bool p0jJ7KPkIhP;
        public bool QH5J7DwQUQI;
        public bool KepJ7ze0k46;
        /// <summary>Sensitivity, 1 (least) to 10.</summary>
        public double Sensitivity;
        public bool hPTJ7n1Olu1;
        public bool bVdJ4YxVXI5;
        public bool V5U3zdb4a6c;

        /// <summary>The zones; they are loaded into the detector by LoadZones.</summary>
        public readonly List<ImagePlane> Zones = new List<ImagePlane>();

        public int ZoneCount() => Zones.Count;

        /// <summary>The motion regions of a frame, or null.</summary>
        public abstract DetectionResult DetectRegions(VideoFrame frame);

        public abstract void tAU510bquV0(byte[] colors, int[] results);

        /// <summary>The per-pixel motion map of the last frame.</summary>
        public abstract MotionResult tAU510bquV0();

        /// <summary>Loads the zones and their masks into the detector.</summary>
        protected abstract void LoadZones();
    }

    /// <summary>
    /// A zone: its mask (rows x columns, nonzero inside), stretched over the frame size it is set to.
    /// </summary>
    public class ImagePlane
    {
        private readonly byte[,] _mask;
        private readonly int _minPixels;
        private int _frameWidth;
        private int _frameHeight;

        public ImagePlane(byte[,] mask, int minPixels)
        {
            _mask = mask;
            _minPixels = minPixels;
        }

        public void SetFrameSize(int frameWidth, int frameHeight)
        {
            _frameWidth = frameWidth;
            _frameHeight = frameHeight;
        }

        public byte[,] GetMask() => _mask;

        public int GetMaskColumns() => _mask.GetLength(1);

        public int GetMaskRows() => _mask.GetLength(0);

        public int GetFrameWidth() => _frameWidth;

        public int GetFrameHeight() => _frameHeight;

        public int GetMinPixels() => _minPixels;
    }

    /// <summary>
    /// A frame given to video filters: size, 24-bit RGB pixels and, when the decoder gives it, the
    /// luma plane.
    /// </summary>
    public class VideoFrame
    {
        private readonly int _width;
        private readonly int _height;
        private readonly byte[] _rgb;
        private readonly byte[] _luma;

        public VideoFrame(int width, int height, byte[] rgb, byte[] luma)
        {
            _width = width;
            _height = height;
            _rgb = rgb;
            _luma = luma;
        }

        public int GetWidth() => _width;

        public int GetHeight() => _height;

        public byte[] GetRgb() => _rgb;

        public byte[] GetLuma() => _luma;
    }

    public class TimestampedFrame : VideoFrame
    {
        private readonly DateTime _time;
        private readonly bool _flag;

        public TimestampedFrame(int width, int height, byte[] rgb, byte[] luma, DateTime time, bool flag)
            : base(width, height, rgb, luma)
        {
            _time = time;
            _flag = flag;
        }

        public DateTime GetTime() => _time;

        public bool Ang5tzCah8g() => _flag;
    }

    /// <summary>
    /// A motion region: its pixels' coordinates and their bounding box.
    /// </summary>
    public class RegionSegment
    {
        public int[] PixelsX;
        public int[] PixelsY;
        private int _left, _top, _right, _bottom;

        public RegionSegment(int[] x, int[] y)
        {
            PixelsX = new int[0];
            PixelsY = new int[0];
            _left = _top = int.MaxValue;
            _right = _bottom = int.MinValue;
            AddPixels(x, y);
        }

        public int GetLeft() => _left;

        public int GetTop() => _top;

        public int GetRight() => _right;

        public int GetBottom() => _bottom;

        public int GetArea() => PixelsX.Length;

        /// <summary>Takes in another region's pixels and grows the box over them.</summary>
        public void AddPixels(int[] x, int[] y)
        {
            var xs = new int[PixelsX.Length + x.Length];
            var ys = new int[xs.Length];
            PixelsX.CopyTo(xs, 0);
            x.CopyTo(xs, PixelsX.Length);
            PixelsY.CopyTo(ys, 0);
            y.CopyTo(ys, PixelsY.Length);
            PixelsX = xs;
            PixelsY = ys;
            for (int i = 0; i < x.Length; i++)
            {
                _left = Math.Min(_left, x[i]);
                _right = Math.Max(_right, x[i]);
                _top = Math.Min(_top, y[i]);
                _bottom = Math.Max(_bottom, y[i]);
            }
        }
    }

    /// <summary>
    /// The regions found in a frame, with the label grid (row, column): 0 no motion, n region n.
    /// </summary>
    public class DetectionResult
    {
        public readonly short[,] Labels;
        public readonly List<RegionSegment> Regions;

        public DetectionResult(short[,] labels, List<RegionSegment> regions)
        {
            Labels = labels;
            Regions = regions;
        }

        public int RegionCount() => Regions.Count;
    }

    /// <summary>
    /// The server's picture type, under the name video filters use.
    /// </summary>
    public class FrameData : Gardalor.Common.FrameData
    {
        public FrameData(int width, int height, byte[] data, DateTime time, int bitsPerPixel, int stride)
            : base(width, height, data, time, bitsPerPixel, stride)
        {
        }
    }

    public class MotionResult
    {
        public FrameData zYQJhn4i6NE;
        public bool[] BPvJhw1Yua6;
    }
}
