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
    /// The IPP JPEG converter: here the stand-in stubs/IppJpeg (header read from the JPEG markers, picture
    /// decoded by System.Drawing). Results are 0 for success, -1 for data that does not decode.
    /// </summary>
    public static partial class JpegConverter
    {
        public static unsafe int ReadHeader(byte* source, int length, int* width, int* height, int* channels,
            Ipp_JPEG_COLOR* color, Ipp_JPEG_SAMPLING* sampling, Ipp_JPEG_MODE* mode, int* padding)
        {
            IppJpeg.JpegHeader header;
            if (!IppJpeg.JpegCodec.ReadHeader(source, length, out header))
                return -1;
            *width = header.Width;
            *height = header.Height;
            *channels = header.Components;
            *color = header.Components == 1 ? Ipp_JPEG_COLOR.Gray : header.Components == 3 ? Ipp_JPEG_COLOR.YCbCr
                : header.Components == 4 ? Ipp_JPEG_COLOR.CMYK : Ipp_JPEG_COLOR.Unknown;
            *sampling = SamplingOf(header);
            *mode = header.Process == 0 ? Ipp_JPEG_MODE.Baseline : header.Process == 1 ? Ipp_JPEG_MODE.Extended
                : header.Process == 2 ? Ipp_JPEG_MODE.Progressive : header.Process == 3 ? Ipp_JPEG_MODE.Lossless : Ipp_JPEG_MODE.Unknown;
            *padding = ImageMath.ImageMath.AlignUp(header.Width, 8) - header.Width;
            return 0;
        }

        /// <summary>
        /// Mode 1 decodes the picture into *image (rows of *stride bytes) and its planes into *planes; mode 2 the
        /// planes only. The planes are Y, Cb, Cr at the 8-aligned picture size, the chroma planes at the
        /// sampling's width: the flag byte says so (1).
        /// </summary>
        public static unsafe int Decode(byte* source, int length, byte mode, byte** image, int* width, int* height,
            int* stride, byte** planes, byte* flags, double* quality)
        {
            IppJpeg.JpegHeader header;
            if (!IppJpeg.JpegCodec.ReadHeader(source, length, out header))
                return -1;
            Ipp_JPEG_SAMPLING sampling = SamplingOf(header);
            int planeWidth = ImageMath.ImageMath.AlignUp(header.Width, 8);
            int chromaWidth = sampling == Ipp_JPEG_SAMPLING.JPEG_422 ? (planeWidth + 1) / 2
                : sampling == Ipp_JPEG_SAMPLING.JPEG_411 ? (planeWidth + 3) / 4 : planeWidth;
            byte* imageTarget = mode == 1 && image != null ? *image : null;
            if (!IppJpeg.JpegCodec.Decode(source, length, imageTarget, stride == null ? 0 : *stride,
                    planes == null ? null : *planes, planeWidth, ImageMath.ImageMath.AlignUp(header.Height, 8), chromaWidth))
                return -1;
            *width = header.Width;
            *height = header.Height;
            flags[0] = 1;
            *quality = 0;
            return 0;
        }

        /// <summary>The chroma sampling of a picture by its sampling factors (one component: 4:4:4).</summary>
        private static Ipp_JPEG_SAMPLING SamplingOf(IppJpeg.JpegHeader header)
        {
            if (header.Components == 1 || (header.LumaH == header.ChromaH && header.LumaV == header.ChromaV))
                return Ipp_JPEG_SAMPLING.JPEG_444;
            if (header.ChromaH == 0 || header.ChromaV == 0 || header.LumaH % header.ChromaH != 0 || header.LumaV % header.ChromaV != 0)
                return Ipp_JPEG_SAMPLING.JPEG_NONE;
            int h = header.LumaH / header.ChromaH, v = header.LumaV / header.ChromaV;
            return h == 2 && v == 1 ? Ipp_JPEG_SAMPLING.JPEG_422 : h == 4 && v == 1 ? Ipp_JPEG_SAMPLING.JPEG_411
                : h == 2 && v == 2 ? Ipp_JPEG_SAMPLING.JPEG_420 : Ipp_JPEG_SAMPLING.JPEG_NONE;
        }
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
