// Stand-in for the Intel IPP JPEG converter that 033 decodes MJPEG frames with (its Contracts.JpegConverter):
// the header (size, components, sampling factors, coding process) is read from the JPEG markers, the picture
// is decoded by System.Drawing (libgdiplus under Mono) and given as 24-bit BGR (8-bit grey for one component)
// and as Y, Cb, Cr planes (BT.601 full range, as JPEG stores them) at the picture's chroma sampling.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace IppJpeg
{
    /// <summary>What the frame header (SOFn) of a JPEG picture says.</summary>
    public struct JpegHeader
    {
        public int Width;
        public int Height;
        public int Components;
        /// <summary>The coding process: the SOF marker's low nibble (0 baseline, 1 extended, 2 progressive, 3 lossless).</summary>
        public int Process;
        /// <summary>Sampling factors of the first (luma) and second (chroma) component.</summary>
        public int LumaH, LumaV, ChromaH, ChromaV;
    }

    public static class JpegCodec
    {
        /// <summary>Reads the frame header; false when the data is no JPEG picture or has no frame header.</summary>
        public static unsafe bool ReadHeader(byte* source, int length, out JpegHeader header)
        {
            header = default(JpegHeader);
            if (length < 4 || source[0] != 0xFF || source[1] != 0xD8)
                return false;
            int i = 2;
            while (i + 4 <= length) {
                if (source[i] != 0xFF) {
                    return false;
                }
                byte marker = source[i + 1];
                if (marker == 0xFF) {
                    i++;
                    continue;
                }
                int size = (source[i + 2] << 8) | source[i + 3];
                bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (frame) {
                    if (i + 2 + size > length || size < 8)
                        return false;
                    byte* sof = source + i + 4;
                    header.Height = (sof[1] << 8) | sof[2];
                    header.Width = (sof[3] << 8) | sof[4];
                    header.Components = sof[5];
                    header.Process = marker & 0x0F;
                    if (header.Components < 1 || size < 8 + 3 * header.Components)
                        return false;
                    header.LumaH = sof[7] >> 4;
                    header.LumaV = sof[7] & 0x0F;
                    header.ChromaH = header.Components > 1 ? sof[10] >> 4 : header.LumaH;
                    header.ChromaV = header.Components > 1 ? sof[10] & 0x0F : header.LumaV;
                    return header.Width > 0 && header.Height > 0;
                }
                if (marker == 0xDA || marker == 0xD9)
                    return false;
                i += 2 + size;
            }
            return false;
        }

        /// <summary>
        /// Decodes the picture into image (rows of imageStride bytes: BGR, or grey for one component), when image is
        /// not null, and into planes, when planes is not null: Y at planeWidth x planeHeight, then Cb and Cr at
        /// chromaWidth x planeHeight (the picture's edge pixels repeated to the plane size). False when it does not decode.
        /// </summary>
        public static unsafe bool Decode(byte* source, int length, byte* image, int imageStride, byte* planes,
            int planeWidth, int planeHeight, int chromaWidth)
        {
            JpegHeader header;
            if (!ReadHeader(source, length, out header))
                return false;
            var bytes = new byte[length];
            Marshal.Copy((IntPtr)source, bytes, 0, length);
            Bitmap bitmap;
            try {
                bitmap = new Bitmap(new MemoryStream(bytes));
            }
            catch (ArgumentException) {
                return false;
            }
            using (bitmap) {
                if (bitmap.Width != header.Width || bitmap.Height != header.Height)
                    return false;
                int width = header.Width, height = header.Height;
                var bgr = new byte[width * height * 3];
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                try {
                    for (int y = 0; y < height; y++)
                        Marshal.Copy(data.Scan0 + y * data.Stride, bgr, y * width * 3, width * 3);
                }
                finally {
                    bitmap.UnlockBits(data);
                }
                bool grey = header.Components == 1;
                if (image != null) {
                    for (int y = 0; y < height; y++)
                        for (int x = 0; x < width; x++) {
                            int s = (y * width + x) * 3;
                            if (grey)
                                image[y * imageStride + x] = bgr[s + 1];
                            else
                                for (int c = 0; c < 3; c++)
                                    image[y * imageStride + x * 3 + c] = bgr[s + c];
                        }
                }
                if (planes != null)
                    WritePlanes(bgr, width, height, grey, planes, planeWidth, planeHeight, chromaWidth);
                return true;
            }
        }

        private static unsafe void WritePlanes(byte[] bgr, int width, int height, bool grey, byte* planes, int planeWidth, int planeHeight, int chromaWidth)
        {
            int luma = planeWidth * planeHeight, chroma = chromaWidth * planeHeight;
            for (int y = 0; y < planeHeight; y++) {
                int sy = Math.Min(y, height - 1);
                for (int x = 0; x < planeWidth; x++) {
                    int s = (sy * width + Math.Min(x, width - 1)) * 3;
                    planes[y * planeWidth + x] = Clamp(0.114 * bgr[s] + 0.587 * bgr[s + 1] + 0.299 * bgr[s + 2]);
                }
                if (grey)
                    continue;
                int step = Math.Max(1, planeWidth / chromaWidth);
                for (int x = 0; x < chromaWidth; x++) {
                    double cb = 0, cr = 0;
                    for (int k = 0; k < step; k++) {
                        int s = (sy * width + Math.Min(x * step + k, width - 1)) * 3;
                        cb += 128 + 0.5 * bgr[s] - 0.331264 * bgr[s + 1] - 0.168736 * bgr[s + 2];
                        cr += 128 - 0.081312 * bgr[s] - 0.418688 * bgr[s + 1] + 0.5 * bgr[s + 2];
                    }
                    planes[luma + y * chromaWidth + x] = Clamp(cb / step);
                    planes[luma + chroma + y * chromaWidth + x] = Clamp(cr / step);
                }
            }
        }

        private static byte Clamp(double value)
        {
            return (byte)(value < 0 ? 0 : value > 255 ? 255 : value + 0.5 > 255 ? 255 : value + 0.5);
        }
    }
}
