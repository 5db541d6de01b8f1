using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using PixelImage = SerializationMarkers.PixelImage;

namespace ColorTools
{
    /// <summary>
    /// Copies pixel rows between a Bitmap and a byte array (BGR order, as GDI+ keeps them).
    /// </summary>
    public static class BitmapConverter
    {
        /// <summary>
        /// Returns the bitmap's rows and their stride. With convert set, the bitmap is first drawn
        /// into a 24-bit RGB copy, so the bytes are 3 per pixel.
        /// </summary>
        public static byte[] GetFrameData(Bitmap bitmap, out int stride, bool convert)
        {
            if (bitmap == null) throw new ArgumentNullException(nameof(bitmap));
            Bitmap source = bitmap;
            if (convert)
            {
                source = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format24bppRgb);
                using (var graphics = Graphics.FromImage(source))
                    graphics.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            }
            try
            {
                var data = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadOnly, source.PixelFormat);
                try
                {
                    stride = Math.Abs(data.Stride);
                    var bytes = new byte[stride * source.Height];
                    for (int y = 0; y < source.Height; y++)
                        Marshal.Copy(data.Scan0 + y * data.Stride, bytes, y * stride, stride);
                    return bytes;
                }
                finally
                {
                    source.UnlockBits(data);
                }
            }
            finally
            {
                if (convert) source.Dispose();
            }
        }

        /// <summary>
        /// A new bitmap of the frame's size: 24-bit for 24 bits per pixel, 32-bit ARGB for 32, 8-bit
        /// values as gray for 8.
        /// </summary>
        public static Bitmap ToBitmap(PixelImage frame)
        {
            if (frame == null) throw new ArgumentNullException(nameof(frame));
            int bytesPerPixel = frame.BitsPerPixel / 8;
            PixelFormat format;
            switch (frame.BitsPerPixel)
            {
                case 24: format = PixelFormat.Format24bppRgb; break;
                case 32: format = PixelFormat.Format32bppArgb; break;
                case 8: format = PixelFormat.Format24bppRgb; break;
                default: throw new ArgumentOutOfRangeException(nameof(frame), "Unsupported bits per pixel: " + frame.BitsPerPixel);
            }

            var bitmap = new Bitmap(frame.Width, frame.Height, format);
            var data = bitmap.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.WriteOnly, format);
            try
            {
                int rowBytes = frame.Width * (frame.BitsPerPixel == 8 ? 3 : bytesPerPixel);
                var row = new byte[rowBytes];
                for (int y = 0; y < frame.Height; y++)
                {
                    int offset = y * frame.Stride;
                    if (frame.BitsPerPixel == 8)
                    {
                        for (int x = 0; x < frame.Width; x++)
                            row[x * 3] = row[x * 3 + 1] = row[x * 3 + 2] = frame.Data[offset + x];
                    }
                    else
                    {
                        Buffer.BlockCopy(frame.Data, offset, row, 0, rowBytes);
                    }
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, rowBytes);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }
    }
}
