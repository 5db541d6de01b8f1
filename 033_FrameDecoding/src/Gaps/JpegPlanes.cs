using System;
using System.Runtime.InteropServices;
using Gardalor;

namespace Gardalor
{
    /// <summary>Colour space of a JPEG picture, as the IPP JPEG converter reports it.</summary>
    public enum Ipp_JPEG_COLOR
    {
        Unknown = 0,
        Gray = 1,
        RGB = 2,
        BGR = 3,
        YCbCr = 4,
        CMYK = 5,
        YCCK = 6,
    }

    /// <summary>Coding mode of a JPEG picture, as the IPP JPEG converter reports it.</summary>
    public enum Ipp_JPEG_MODE
    {
        Unknown = 0,
        Baseline = 1,
        Extended = 2,
        Progressive = 3,
        Lossless = 4,
    }
}

namespace Contracts
{
    /// <summary>
    /// The IPP JPEG converter (native library ippJpegConverter; none here: a call then fails with
    /// DllNotFoundException, which the frame reports as a failed decoding, and MJPEG goes through FFmpeg).
    /// </summary>
    public static partial class JpegConverter
    {
        [DllImport("ippJpegConverter", EntryPoint = "ReadHeader")]
        public static extern unsafe int ReadHeader(byte* source, int length, int* width, int* height, int* channels,
            Ipp_JPEG_COLOR* color, Ipp_JPEG_SAMPLING* sampling, Ipp_JPEG_MODE* mode, int* padding);

        [DllImport("ippJpegConverter", EntryPoint = "Decode")]
        public static extern unsafe int Decode(byte* source, int length, byte mode, byte** image, int* width, int* height,
            int* stride, byte** planes, byte* flags, double* quality);
    }

    public static partial class ArraySlicer
    {
        /// <summary>Splits a 24-bit BGR picture into three full-size planes (4:4:4).</summary>
        public static void Slice(byte[] bgr, int width, int height, ref byte[] planes)
        {
            int plane = width * height, stride = ImageMath.ImageMath.GetStride(width, 24);
            if (planes == null || planes.Length != plane * 3)
                planes = new byte[plane * 3];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    for (int c = 0; c < 3; c++)
                        planes[c * plane + y * width + x] = bgr[y * stride + x * 3 + c];
        }

        /// <summary>Writes a 24-bit picture as NV12 (the luma plane, then interleaved U and V at half size) into target.</summary>
        public static void ConvertRgbToNv12(byte[] bgr, int width, int height, byte[] target)
        {
            byte[] yuv = Slice(bgr, width, height);
            int plane = width * height, cw = (width + 1) / 2, ch = (height + 1) / 2;
            Buffer.BlockCopy(yuv, 0, target, 0, plane);
            for (int i = 0; i < cw * ch; i++)
            {
                target[plane + 2 * i] = yuv[plane + i];
                target[plane + 2 * i + 1] = yuv[plane + cw * ch + i];
            }
        }
    }
}

namespace SupportServices
{
    public static partial class JpegConverter
    {
        /// <summary>The 8-bit grey picture of a YUV 4:2:0 planar picture: its luma plane.</summary>
        public static void ToPixelData(byte[] yuv, int width, int height, byte[] target)
        {
            Buffer.BlockCopy(yuv, 0, target, 0, Math.Min(width * height, target.Length));
        }

        /// <summary>Writes an NV12 picture as 24-bit BGR (rows of ImageMath.GetStride(width, 24) bytes) into target.</summary>
        public static void ConvertNv12ToRgb(byte[] nv12, int width, int height, byte[] target)
        {
            int plane = width * height, cw = (width + 1) / 2, ch = (height + 1) / 2;
            var planar = new byte[plane + 2 * cw * ch];
            Buffer.BlockCopy(nv12, 0, planar, 0, plane);
            for (int i = 0; i < cw * ch; i++)
            {
                planar[plane + i] = nv12[plane + 2 * i];
                planar[plane + cw * ch + i] = nv12[plane + 2 * i + 1];
            }
            int stride = ImageMath.ImageMath.GetStride(width, 24);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int c = (y / 2) * cw + x / 2;
                    double l = planar[y * width + x], u = planar[plane + c] - 128, v = planar[plane + cw * ch + c] - 128;
                    int o = y * stride + x * 3;
                    target[o] = Clamp(l + 1.772 * u);
                    target[o + 1] = Clamp(l - 0.344136 * u - 0.714136 * v);
                    target[o + 2] = Clamp(l + 1.402 * v);
                }
        }
    }
}

namespace FrameDecoding
{
    public static partial class FrameConverter
    {
        /// <summary>Width of the chroma planes of a JPEG sampling (4:4:4 full, 4:2:2 half, 4:1:1 a quarter).</summary>
        private static int ChromaWidth(Ipp_JPEG_SAMPLING sampling, int width)
        {
            switch (sampling)
            {
                case Ipp_JPEG_SAMPLING.JPEG_422: return (width + 1) / 2;
                case Ipp_JPEG_SAMPLING.JPEG_411: return (width + 3) / 4;
                default: return width;
            }
        }

        /// <summary>The YUV 4:2:0 planar picture of JPEG planes (Y, then Cb and Cr at the sampling's width, full height).</summary>
        public static void ConvertToRaw(byte[] planes, Ipp_JPEG_SAMPLING sampling, int channels, int width, int height, byte[] target)
        {
            int plane = width * height, cw = (width + 1) / 2, ch = (height + 1) / 2;
            Buffer.BlockCopy(planes, 0, target, 0, plane);
            int sw = ChromaWidth(sampling, width);
            for (int c = 0; c < 2; c++)
                for (int y = 0; y < ch; y++)
                    for (int x = 0; x < cw; x++)
                        target[plane + c * cw * ch + y * cw + x] = channels < 3 ? (byte)128
                            : planes[plane + c * sw * height + (2 * y) * sw + (int)((long)2 * x * sw / width)];
        }

        /// <summary>The 8-bit grey picture of JPEG planes: the luma plane.</summary>
        public static void ConvertToPixels(byte[] planes, Ipp_JPEG_SAMPLING sampling, int channels, int width, int height, byte[] target)
        {
            Buffer.BlockCopy(planes, 0, target, 0, Math.Min(width * height, target.Length));
        }
    }
}
