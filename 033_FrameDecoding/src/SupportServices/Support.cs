using System;
using BufferContracts;
using Gardalor;

namespace ImageMath
{
    /// <summary>Image geometry helpers.</summary>
    public static class ImageMath
    {
        public static int AlignUp(int value, int alignment)
        {
            return (value + alignment - 1) / alignment * alignment;
        }

        public static int ExpandToBlockIndex(int value, int blockSize)
        {
            return AlignUp(value, blockSize);
        }

        public static FrameSize AlignSize(FrameSize size, int alignment)
        {
            return new FrameSize(AlignUp(size.Width, alignment), AlignUp(size.Height, alignment));
        }

        public static ColorValue CreateColor(byte red, byte green, byte blue)
        {
            return new ColorValue(red, green, blue);
        }

        /// <summary>Row length in bytes for a width and bits per pixel, rounded up to 4 bytes.</summary>
        public static int GetStride(int width, int bitsPerPixel)
        {
            return ((width * bitsPerPixel + 31) / 32) * 4;
        }

        /// <summary>A zeroed picture of the size, with rows rounded up to 4 bytes.</summary>
        public static ImageBuffer AllocateImage(int width, int height, int bitsPerPixel)
        {
            int stride = GetStride(width, bitsPerPixel);
            return new ImageBuffer(stride, new byte[stride * height]);
        }
    }
}

namespace ImageMath
{
    /// <summary>An opaque colour.</summary>
    public struct ColorValue
    {
        public readonly byte Red;
        public readonly byte Green;
        public readonly byte Blue;

        public ColorValue(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }
    }
}

namespace Contracts
{
    /// <summary>Reports errors of the decoders to the log; the Safe form never rethrows.</summary>
    public static class ErrorReporter
    {
        public static Logger GetLogger(string name)
        {
            return new Logger(name);
        }

        public static Logger P5eRGA8CXg(string name)
        {
            return GetLogger(name);
        }

        public static void SafeThrowException(Exception e, string message)
        {
            GetLogger("ErrorDecoder").Error(e, message);
        }

        public static void Report(Exception e, string message)
        {
            GetLogger("ErrorDecoder").Error(e, message);
        }

        public static void LogException(Exception e, string message)
        {
            GetLogger("ErrorDecoder").Error(e, message);
        }

        public static void ReportException(Exception e, string message)
        {
            GetLogger("ErrorDecoder").Error(e, message);
        }

        public static void LogError(Exception e, string message)
        {
            GetLogger("ErrorDecoder").Error(e, message);
        }

        public static void LogError(string message)
        {
            GetLogger("ErrorDecoder").Error(message);
        }

        public static void HandleException(Exception e, string message)
        {
            GetLogger("ErrorDecoder").Error(e, message);
        }
    }
}

namespace SupportServices
{
    public static class ErrorLog
    {
        public static void LogException(Exception e, string message)
        {
            Contracts.ErrorReporter.LogException(e, message);
        }

        public static void LogMessage(string message)
        {
            Contracts.ErrorReporter.GetLogger("ErrorDecoder").Warn(message);
        }

        public static void WriteException(Exception e, string message)
        {
            LogException(e, message);
        }

        public static void WriteMessage(string message)
        {
            LogMessage(message);
        }
    }

    public static class PixelFormatInfo
    {
        /// <summary>Bits per pixel of a packed format; for planar formats, of the luma plane.</summary>
        public static int GetPixelSize(McPixelFormats format)
        {
            switch (format) {
                case McPixelFormats.BGR:
                case McPixelFormats.BGR24:
                case McPixelFormats.RGB:
                case McPixelFormats.RGB24:
                case McPixelFormats.Rgb24:
                    return 24;
                case McPixelFormats.BGRa:
                case McPixelFormats.BGRx:
                case McPixelFormats.Bgra32:
                case McPixelFormats.mcBGR32:
                case McPixelFormats.Bpp32RGBA:
                    return 32;
                case McPixelFormats.mcUYVY:
                    return 16;
                default:
                    return 8;
            }
        }

        /// <summary>The bitmap format of a packed picture format (8-bit pictures as grey palette).</summary>
        public static System.Drawing.Imaging.PixelFormat ToPixelFormat(McPixelFormats format)
        {
            switch (GetPixelSize(format)) {
                case 32:
                    return System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                case 24:
                    return System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                case 16:
                    return System.Drawing.Imaging.PixelFormat.Format16bppRgb565;
                default:
                    return System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
            }
        }
    }

    public static class ImageCopier
    {
        /// <summary>Nearest-neighbour scaling of a 3-byte-per-pixel picture, from the row <paramref name="firstRow"/> on.</summary>
        public static void CopyScaled(byte[] source, byte[] target, int firstRow, int sourceWidth, int sourceHeight, int sourceStride,
            int targetWidth, int targetHeight, int targetStride)
        {
            for (int y = 0; y < targetHeight; y++) {
                int sy = firstRow + (int) ((long) y * (sourceHeight - firstRow) / targetHeight);
                for (int x = 0; x < targetWidth; x++) {
                    int sx = (int) ((long) x * sourceWidth / targetWidth);
                    Buffer.BlockCopy(source, sy * sourceStride + sx * 3, target, y * targetStride + x * 3, 3);
                }
            }
        }
    }

    /// <summary>Colour conversion of planar JPEG pictures to BGR24.</summary>
    public static partial class JpegConverter
    {
        public static int YCbCr444ToBgr(byte[] source, int width, int height, byte[] target)
        {
            int plane = width * height;
            return Convert(source, width, height, target, (x, y) => y * width + x, plane, plane * 2);
        }

        public static int YCbCr422ToBgr(byte[] source, int width, int height, byte[] target)
        {
            int plane = width * height;
            int half = (width + 1) / 2;
            return Convert(source, width, height, target, (x, y) => y * half + x / 2, plane, plane + half * height);
        }

        public static int GrayToBgr(byte[] source, int width, int height, byte[] target)
        {
            int stride = ImageMath.ImageMath.GetStride(width, 24);
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    byte v = source[y * width + x];
                    int o = y * stride + x * 3;
                    target[o] = target[o + 1] = target[o + 2] = v;
                }
            }
            return 0;
        }

        private static int Convert(byte[] source, int width, int height, byte[] target, Func<int, int, int> chromaIndex, int cbStart, int crStart)
        {
            int stride = ImageMath.ImageMath.GetStride(width, 24);
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    int c = chromaIndex(x, y);
                    double l = source[y * width + x], cb = source[cbStart + c] - 128, cr = source[crStart + c] - 128;
                    int o = y * stride + x * 3;
                    target[o] = Clamp(l + 1.772 * cb);
                    target[o + 1] = Clamp(l - 0.344136 * cb - 0.714136 * cr);
                    target[o + 2] = Clamp(l + 1.402 * cr);
                }
            }
            return 0;
        }

        internal static byte Clamp(double v) => (byte) (v < 0 ? 0 : v > 255 ? 255 : v + 0.5);
    }
}
