// Stand-in for the image-analysis engine's optical-flow bricks that 051_HeatmapTracking's flow
// counter calls (the native library cannot be had): gray images over frame memory, a rotate-and-crop
// brick, a dense optical-flow brick (block matching between consecutive frames) and a flow histogram
// along the counting line (mean flow across the line per bin). Frame memory: pooled pinned buffers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Analysis.Bricks.Interop;
using AnalysisEngine;

namespace AnalysisEngine
{
    /// <summary>
    /// A point in frame fractions (0..1).
    /// </summary>
    public struct FloatPoint
    {
        public float Ha9mmemU8Qd;
        public float fdCmmisCrIF;

        public float X { get => Ha9mmemU8Qd; set => Ha9mmemU8Qd = value; }
        public float Y { get => fdCmmisCrIF; set => fdCmmisCrIF = value; }
    }

    /// <summary>
    /// A point in pixels.
    /// </summary>
    public struct ShortPoint
    {
        public short N4smm0c0jdq;
        public short p8fmmVCqw6M;

        public short X { get => N4smm0c0jdq; set => N4smm0c0jdq = value; }
        public short Y { get => p8fmmVCqw6M; set => p8fmmVCqw6M = value; }
    }

    /// <summary>
    /// The optical-flow brick's settings: AsTmk8TlD1R.bBjmk4GNYea.rlXmkeGlMKB is the matching
    /// threshold's scale (how much better than no motion a match must be), l6WmkKRtbxd the gain on
    /// the flow it reports.
    /// </summary>
    public class FlowTrackerSettings
    {
        public MatchingSettings AsTmk8TlD1R = new MatchingSettings();
        public float l6WmkKRtbxd = 1f;

        public class MatchingSettings
        {
            public ThresholdSettings bBjmk4GNYea = new ThresholdSettings();
        }

        public class ThresholdSettings
        {
            public float rlXmkeGlMKB = 1f;
        }
    }
}

namespace Analysis.Bricks
{
    /// <summary>
    /// A gray (8 bits a pixel) picture over frame memory or its own bytes.
    /// </summary>
    public class GrayImage
    {
        private readonly byte[] _own;
        private readonly IntPtr _data;

        public GrayImage(IntPtr data, int width, int height, int stride, ulong timestamp)
        {
            _data = data;
            Width = width;
            Height = height;
            Stride = stride;
            Timestamp = timestamp;
        }

        internal GrayImage(byte[] own, int width, int height, ulong timestamp)
        {
            _own = own;
            Width = width;
            Height = height;
            Stride = width;
            Timestamp = timestamp;
        }

        public int Width { get; }
        public int Height { get; }
        public int Stride { get; }
        public ulong Timestamp { get; }

        public int GetWidth() => Width;

        public int GetHeight() => Height;

        public byte GetPixel(int x, int y)
        {
            if (_own != null)
                return _own[y * Stride + x];
            return Marshal.ReadByte(_data, y * Stride + x);
        }

        internal byte[] ToArray()
        {
            var result = new byte[Width * Height];
            for (var y = 0; y < Height; y++)
                for (var x = 0; x < Width; x++)
                    result[y * Width + x] = GetPixel(x, y);
            return result;
        }
    }

    public struct RotateCropSettings
    {
        public short Border;
    }

    public class RotateCropInput
    {
        public RotateCropInput(GrayImage image, ShortPoint center, ShortSize size, double degrees)
        {
            Image = image;
            Center = center;
            Size = size;
            Degrees = degrees;
        }

        public GrayImage Image { get; }
        public ShortPoint Center { get; }
        public ShortSize Size { get; }
        public double Degrees { get; }
    }

    public class RotateCropOutput
    {
        private readonly GrayImage _image;

        public RotateCropOutput(GrayImage image)
        {
            _image = image;
        }

        public GrayImage GetImage() => _image;
    }

    /// <summary>
    /// Cuts a size-sized band around a centre out of the picture, turned by the angle so that the
    /// band's x axis runs along the given direction (nearest pixel; outside the picture is black).
    /// </summary>
    public class RotateCropBrick
    {
        private RotateCropSettings _settings;

        public void Configure(RotateCropSettings settings) => _settings = settings;

        public object Process(object input)
        {
            var crop = (RotateCropInput)input;
            int width = Math.Max(1, crop.Size.Width - 2 * _settings.Border);
            int height = Math.Max(1, crop.Size.Height - 2 * _settings.Border);
            var angle = crop.Degrees * Math.PI / 180;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            var result = new byte[width * height];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    double u = x - width / 2.0, v = y - height / 2.0;
                    var sx = (int)Math.Round(crop.Center.X + u * cos - v * sin);
                    var sy = (int)Math.Round(crop.Center.Y + u * sin + v * cos);
                    if (sx >= 0 && sy >= 0 && sx < crop.Image.Width && sy < crop.Image.Height)
                        result[y * width + x] = crop.Image.GetPixel(sx, sy);
                }
            }
            return new RotateCropOutput(new GrayImage(result, width, height, crop.Image.Timestamp));
        }

        public void Release(object output)
        {
        }
    }

    public class OpticalFlowInput
    {
        public OpticalFlowInput(GrayImage image)
        {
            Image = image;
        }

        public GrayImage Image { get; }
    }

    /// <summary>
    /// Motion of each block between the last two pictures, in pixels a frame.
    /// </summary>
    public class FlowField
    {
        public FlowField(int blockSize, int columns, int rows, float[] dx, float[] dy)
        {
            BlockSize = blockSize;
            Columns = columns;
            Rows = rows;
            Dx = dx;
            Dy = dy;
        }

        public int BlockSize { get; }
        public int Columns { get; }
        public int Rows { get; }
        public float[] Dx { get; }
        public float[] Dy { get; }
        public int Width => Columns * BlockSize;
        public int Height => Rows * BlockSize;
    }

    /// <summary>
    /// Dense flow by block matching: each 4x4 block of the new picture is looked for in the previous
    /// one within 3 pixels (least absolute difference); a block whose best match is not clearly better
    /// than standing still (by the threshold scale) does not move. Ready from the second picture on.
    /// </summary>
    public class OpticalFlowBrick
    {
        private const int Block = 4;
        private const int Search = 3;
        private FlowTrackerSettings _settings = new FlowTrackerSettings();
        private byte[] _previous;
        private int _width, _height;
        private FlowField _result;
        private UpdateState _state = UpdateState.Preparing;

        public void Configure(FlowTrackerSettings settings) => _settings = settings;

        public void Update(OpticalFlowInput input)
        {
            var current = input.Image.ToArray();
            int width = input.Image.Width, height = input.Image.Height;
            if (_previous == null || width != _width || height != _height)
            {
                _previous = current;
                _width = width;
                _height = height;
                _state = UpdateState.Updating;
                return;
            }
            int columns = width / Block, rows = height / Block;
            var dx = new float[columns * rows];
            var dy = new float[columns * rows];
            for (var by = 0; by < rows; by++)
            {
                for (var bx = 0; bx < columns; bx++)
                {
                    var still = Difference(current, bx * Block, by * Block, 0, 0);
                    int bestX = 0, bestY = 0;
                    var best = still;
                    for (var oy = -Search; oy <= Search; oy++)
                        for (var ox = -Search; ox <= Search; ox++)
                        {
                            var d = Difference(current, bx * Block, by * Block, ox, oy);
                            if (d < best)
                            {
                                best = d;
                                bestX = ox;
                                bestY = oy;
                            }
                        }
                    var threshold = 2 * Block * Block * _settings.AsTmk8TlD1R.bBjmk4GNYea.rlXmkeGlMKB;
                    if (still - best < threshold)
                        continue;
                    // The block came from (x + o) in the previous picture, so it moved by -o.
                    dx[by * columns + bx] = -bestX * _settings.l6WmkKRtbxd;
                    dy[by * columns + bx] = -bestY * _settings.l6WmkKRtbxd;
                }
            }
            _previous = current;
            _result = new FlowField(Block, columns, rows, dx, dy);
            _state = UpdateState.Ready;
        }

        private int Difference(byte[] current, int x0, int y0, int ox, int oy)
        {
            var sum = 0;
            for (var y = 0; y < Block; y++)
            {
                for (var x = 0; x < Block; x++)
                {
                    int px = x0 + x + ox, py = y0 + y + oy;
                    var before = px < 0 || py < 0 || px >= _width || py >= _height ? 0 : _previous[py * _width + px];
                    sum += Math.Abs(current[(y0 + y) * _width + x0 + x] - before);
                }
            }
            return sum;
        }

        public UpdateState GetState() => _state;

        public object GetResult() => _result;
    }

    public struct FlowHistogramSettings
    {
    }

    public class FlowHistogramInput
    {
        public FlowHistogramInput(FlowField field, FloatPoint first, FloatPoint second, int bins)
        {
            Field = field;
            First = first;
            Second = second;
            Bins = bins;
        }

        public FlowField Field { get; }
        public FloatPoint First { get; }
        public FloatPoint Second { get; }
        public int Bins { get; }
    }

    public class FlowHistogram
    {
        private readonly double[] _values;

        public FlowHistogram(double[] values)
        {
            _values = values;
        }

        public int GetLength() => _values.Length;

        public double GetValue(int index) => _values[index];
    }

    /// <summary>
    /// Splits the line (frame fractions) into bins and gives, for each, the mean flow across the line
    /// (positive towards the line's right, seen from its first point, y down) of the moving blocks
    /// within one block of it; a bin without moving blocks is 0.
    /// </summary>
    public class FlowHistogramBrick
    {
        public void Configure(FlowHistogramSettings settings)
        {
        }

        public object Process(object input)
        {
            var request = (FlowHistogramInput)input;
            var field = request.Field;
            var values = new double[request.Bins];
            var counts = new int[request.Bins];
            double x1 = request.First.X * field.Width, y1 = request.First.Y * field.Height;
            double x2 = request.Second.X * field.Width, y2 = request.Second.Y * field.Height;
            double lx = x2 - x1, ly = y2 - y1;
            var length = Math.Sqrt(lx * lx + ly * ly);
            if (length <= 0)
                return new FlowHistogram(values);
            double nx = -ly / length, ny = lx / length;
            for (var row = 0; row < field.Rows; row++)
            {
                for (var column = 0; column < field.Columns; column++)
                {
                    var i = row * field.Columns + column;
                    if (field.Dx[i] == 0 && field.Dy[i] == 0)
                        continue;
                    double cx = (column + 0.5) * field.BlockSize - x1, cy = (row + 0.5) * field.BlockSize - y1;
                    var along = (cx * lx + cy * ly) / (length * length);
                    var across = cx * nx + cy * ny;
                    if (along < 0 || along >= 1 || Math.Abs(across) > 2 * field.BlockSize)
                        continue;
                    var bin = (int)(along * request.Bins);
                    values[bin] += field.Dx[i] * nx + field.Dy[i] * ny;
                    counts[bin]++;
                }
            }
            for (var bin = 0; bin < values.Length; bin++)
                if (counts[bin] > 0)
                    values[bin] /= counts[bin];
            return new FlowHistogram(values);
        }

        public void Release(object output)
        {
        }
    }

    /// <summary>
    /// Frame memory lent to a picture: the frame's bytes copied into a pinned buffer.
    /// </summary>
    public sealed class FrameBuffer : IDisposable
    {
        private readonly FrameBufferPool _pool;
        private GCHandle _handle;

        internal FrameBuffer(FrameBufferPool pool, byte[] memory)
        {
            _pool = pool;
            Memory = memory;
            _handle = GCHandle.Alloc(memory, GCHandleType.Pinned);
        }

        internal byte[] Memory { get; }

        internal IntPtr Pointer => _handle.AddrOfPinnedObject();

        public void Dispose()
        {
            if (_handle.IsAllocated)
                _handle.Free();
            _pool?.Return(Memory);
        }
    }

    /// <summary>
    /// Buffers of one size, reused up to a total byte budget.
    /// </summary>
    public sealed class FrameBufferPool
    {
        private readonly Stack<byte[]> _free = new Stack<byte[]>();
        private readonly int _maxBytes;
        private readonly int _bufferSize;

        internal FrameBufferPool(int maxBytes, int bufferSize)
        {
            _maxBytes = maxBytes;
            _bufferSize = bufferSize;
        }

        public FrameBuffer Rent(byte[] data)
        {
            byte[] memory;
            lock (_free)
                memory = _free.Count > 0 ? _free.Pop() : new byte[Math.Max(_bufferSize, data.Length)];
            if (memory.Length < data.Length)
                memory = new byte[data.Length];
            Buffer.BlockCopy(data, 0, memory, 0, data.Length);
            return new FrameBuffer(this, memory);
        }

        internal void Return(byte[] memory)
        {
            lock (_free)
                if ((_free.Count + 1) * _bufferSize <= _maxBytes)
                    _free.Push(memory);
        }
    }

    public static class FrameBufferPoolFactory
    {
        public static FrameBufferPool Create(int maxBytes, int bufferSize) => new FrameBufferPool(maxBytes, bufferSize);
    }

    /// <summary>
    /// A frame over lent memory; Lock gives its pixels' address while the lock is held.
    /// </summary>
    public abstract class VideoFrame : IDisposable
    {
        protected VideoFrame(DateTime time, System.Drawing.Size size, int stride, FrameBuffer buffer)
        {
            Time = time;
            Size = size;
            Stride = stride;
            Buffer = buffer;
        }

        public DateTime Time { get; }
        public System.Drawing.Size Size { get; }
        public int Stride { get; }
        protected FrameBuffer Buffer { get; }

        public FrameLock Lock() => new FrameLock(Buffer.Pointer);

        public virtual void Dispose()
        {
        }
    }

    public sealed class GrayFrame : VideoFrame
    {
        public GrayFrame(DateTime time, System.Drawing.Size size, int stride, System.Drawing.Imaging.PixelFormat pixelFormat, FrameBuffer buffer)
            : base(time, size, stride, buffer)
        {
            PixelFormat = pixelFormat;
        }

        public System.Drawing.Imaging.PixelFormat PixelFormat { get; }
    }

    public sealed class FrameLock : IDisposable
    {
        private readonly IntPtr _pointer;

        internal FrameLock(IntPtr pointer)
        {
            _pointer = pointer;
        }

        public IntPtr GetPointer() => _pointer;

        public void Dispose()
        {
        }
    }
}
