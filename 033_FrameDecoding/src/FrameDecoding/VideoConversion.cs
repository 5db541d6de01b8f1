using System;
using System.Runtime.InteropServices;
using BufferContracts;
using Contracts;
using SupportServices;
using Gardalor;

namespace FrameDecoding
{
    /// <summary>Converts packed pictures to 32-bit BGRA (alpha opaque).</summary>
    partial class PixelConverter : IDisposable
    {
        private readonly bool swapRedBlue;

        public PixelConverter(bool swapRedBlue)
        {
            this.swapRedBlue = swapRedBlue;
        }

        public void ToBgra32(byte[] source, int width, int height, int sourceStride, McPixelFormats format, byte[] target, int targetStride)
        {
            int size = PixelFormatInfo.GetPixelSize(format) / 8;
            bool rgb = format == McPixelFormats.RGB || format == McPixelFormats.RGB24 || format == McPixelFormats.Rgb24;
            bool swap = rgb != swapRedBlue;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int s = y * sourceStride + x * size, t = y * targetStride + x * 4;
                    if (size == 1)
                    {
                        target[t] = target[t + 1] = target[t + 2] = source[s];
                    }
                    else
                    {
                        target[t] = source[swap ? s + 2 : s];
                        target[t + 1] = source[s + 1];
                        target[t + 2] = source[swap ? s : s + 2];
                    }
                    target[t + 3] = size == 4 ? source[s + 3] : (byte)255;
                }
            }
        }

        public void Dispose()
        {
        }
    }

    static class BitmapScaler
    {
        /// <summary>Scales a packed picture (from sourceOffset on) to the target size; false when a size is empty.</summary>
        public static bool Scale(byte[] source, byte[] target, int sourceOffset, int sourceWidth, int sourceHeight, int bytesPerPixel, int sourceStride,
            int targetWidth, int targetHeight, int targetStride, IppScaleQuality quality)
        {
            if (sourceWidth <= 0 || sourceHeight <= 0 || targetWidth <= 0 || targetHeight <= 0)
                return false;
            ScaleNearest(source, sourceOffset, sourceWidth, sourceHeight, sourceStride, target, 0, targetWidth, targetHeight, targetStride, bytesPerPixel);
            return true;
        }

        /// <summary>Copies rows from source (from byte shift on) to target, each as far as both strides allow.</summary>
        public static void LinearCopy(IntPtr source, IntPtr target, int sourceStride, int rows, int bytesPerPixel, int shift, int targetStride)
        {
            byte[] row = new byte[Math.Min(sourceStride - shift, targetStride)];
            for (int y = 0; y < rows; y++)
            {
                Marshal.Copy(source + y * sourceStride + shift, row, 0, row.Length);
                Marshal.Copy(row, 0, target + y * targetStride, row.Length);
            }
        }

        /// <summary>Nearest-neighbour scaling of one plane or packed picture.</summary>
        public static void ScaleNearest(byte[] source, int sourceOffset, int sourceWidth, int sourceHeight, int sourceStride,
            byte[] target, int targetOffset, int targetWidth, int targetHeight, int targetStride, int bytesPerPixel)
        {
            for (int y = 0; y < targetHeight; y++)
            {
                int sy = (int)((long)y * sourceHeight / targetHeight);
                for (int x = 0; x < targetWidth; x++)
                {
                    int sx = (int)((long)x * sourceWidth / targetWidth);
                    Buffer.BlockCopy(source, sourceOffset + sy * sourceStride + sx * bytesPerPixel, target, targetOffset + y * targetStride + x * bytesPerPixel, bytesPerPixel);
                }
            }
        }
    }

    partial class ResizingVideoConvertor
    {
        /// <summary>
        /// Writes the picture at the subscriber's size, as 32-bit pixels where it asked for them,
        /// into target: rows of ConvertFrame(frame) bytes (a YUV 4:2:0 picture: its three planes).
        /// </summary>
        public void ConvertFrameTo(DecodedVideoFrame frame, NativeBufferBase target)
        {
            int width = ConvertorParameters.ScaledWidth, height = ConvertorParameters.ScaledHeight;
            int stride = ConvertFrame(frame);
            McPixelFormats format = frame.PixelFormat();
            int bits = PixelFormatInfo.GetPixelSize(format);
            int sourceStride = ImageMath.ImageMath.GetStride(frame.Width(), bits);
            byte[] source = frame.Data();
            ConvertionSequence sequence = GetConvertionSequence(frame);
            if (format == McPixelFormats.YuvP420)
            {
                int size = stride * height * 3 / 2;
                CheckTarget(target, size);
                EnsureBufferSize(size);
                int sourceLuma = sourceStride * frame.Height(), lumaSize = stride * height;
                BitmapScaler.ScaleNearest(source, 0, frame.Width(), frame.Height(), sourceStride, _buffer, 0, width, height, stride, 1);
                for (int plane = 0; plane < 2; plane++)
                {
                    BitmapScaler.ScaleNearest(source, sourceLuma + plane * sourceLuma / 4, frame.Width() / 2, frame.Height() / 2, sourceStride / 2,
                        _buffer, lumaSize + plane * lumaSize / 4, width / 2, height / 2, stride / 2, 1);
                }
                Marshal.Copy(_buffer, 0, target.Pointer, size);
                return;
            }
            CheckTarget(target, stride * height);
            byte[] pixels = source;
            int pixelsWidth = frame.Width(), pixelsHeight = frame.Height(), pixelsStride = sourceStride, pixelBytes = bits / 8;
            if (sequence == ConvertionSequence.Resize || sequence == ConvertionSequence.ResizeThenConvertTo32Bpp)
            {
                int scaledStride = ImageMath.ImageMath.GetStride(width, bits);
                byte[] scaled = new byte[scaledStride * height];
                BitmapScaler.ScaleNearest(pixels, 0, pixelsWidth, pixelsHeight, pixelsStride, scaled, 0, width, height, scaledStride, pixelBytes);
                pixels = scaled;
                pixelsWidth = width;
                pixelsHeight = height;
                pixelsStride = scaledStride;
            }
            if (sequence == ConvertionSequence.ConvertTo32Bpp || sequence == ConvertionSequence.ResizeThenConvertTo32Bpp || sequence == ConvertionSequence.ConvertTo32BppThenResize)
            {
                int wideStride = ImageMath.ImageMath.GetStride(pixelsWidth, 32);
                byte[] wide = new byte[wideStride * pixelsHeight];
                if (_pixelConverter == null)
                {
                    _pixelConverter = new PixelConverter(false);
                }
                _pixelConverter.ToBgra32(pixels, pixelsWidth, pixelsHeight, pixelsStride, format, wide, wideStride);
                pixels = wide;
                pixelsStride = wideStride;
                pixelBytes = 4;
            }
            if (sequence == ConvertionSequence.ConvertTo32BppThenResize)
            {
                EnsureBufferSize(stride * height);
                BitmapScaler.ScaleNearest(pixels, 0, pixelsWidth, pixelsHeight, pixelsStride, _buffer, 0, width, height, stride, pixelBytes);
                pixels = _buffer;
                pixelsStride = stride;
            }
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(pixels, y * pixelsStride, target.Pointer + y * stride, Math.Min(stride, pixelsStride));
            }
        }

        private static void CheckTarget(NativeBufferBase target, int size)
        {
            if (target.Length < size)
            {
                throw new ArgumentException("The target buffer is smaller than the converted frame", nameof(target));
            }
        }
    }
}
