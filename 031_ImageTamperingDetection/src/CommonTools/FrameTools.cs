using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Capture;
using GUISDK;

namespace CommonTools
{
    internal static class FrameTools
    {
        /// <summary>
        /// Blacks out the pixels of a 24-bit BGR frame that lie outside the zone; a zone with an
        /// empty map masks nothing.
        /// </summary>
        public static void ApplyZone(FrameHeader frame, ZoneBase zone)
        {
            if (zone.Map == null || zone.IsMapEmpty())
                return;
            zone.InitPixelMap(frame.Width, frame.Height);
            var data = frame.GetData();
            for (int y = 0; y < frame.Height; y++)
            for (int x = 0; x < frame.Width; x++)
            {
                if (zone.pixelMap[y, x] == 1)
                    continue;
                int i = y * frame.Stride + 3 * x;
                data[i] = data[i + 1] = data[i + 2] = 0;
            }
        }

        /// <summary>
        /// Writes a 24-bit BGR or 8-bit grey frame as PNG.
        /// </summary>
        public static void SaveImage(FrameHeader frame, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var data = frame.GetData();
            using (var bitmap = new Bitmap(frame.Width, frame.Height, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < frame.Height; y++)
                for (int x = 0; x < frame.Width; x++)
                {
                    int i = y * frame.Stride + frame.Bpp / 8 * x;
                    bitmap.SetPixel(x, y, frame.Bpp == 8 ? Color.FromArgb(data[i], data[i], data[i]) : Color.FromArgb(data[i + 2], data[i + 1], data[i]));
                }
                bitmap.Save(path, ImageFormat.Png);
            }
        }
    }

    internal static class ColorConversion
    {
        /// <summary>
        /// ITU-R BT.601 luma of a pixel, plus an offset.
        /// </summary>
        public static int ToGray(byte r, byte g, byte b, int offset)
        {
            return (299 * r + 587 * g + 114 * b + 500) / 1000 + offset;
        }
    }
}
