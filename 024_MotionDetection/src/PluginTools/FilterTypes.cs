using System;
using System.Collections.Generic;

namespace PluginTools
{
    public static class FrameUtils
    {
        /// <summary>The luma (BT.601) of a 24-bit B G R picture without row padding.</summary>
        public static byte[] ToLuma(byte[] rgb, int width, int height)
        {
            var luma = new byte[width * height];
            for (int i = 0; i < luma.Length; i++)
                luma[i] = (byte)((29 * rgb[i * 3] + 150 * rgb[i * 3 + 1] + 77 * rgb[i * 3 + 2]) >> 8);
            return luma;
        }
    }

    public static class ImageMath
    {
        /// <summary>Bytes per row: width times bytes per pixel, rounded up to 4.</summary>
        public static int GetStride(int width, int bitsPerPixel) => (width * bitsPerPixel + 31) / 32 * 4;
    }
}
