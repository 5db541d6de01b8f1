using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using AnalyseTools.Entities;

namespace CommonTools.Imaging
{
    public static class BitmapUtils
    {
        /// <summary>
        /// A 24-bit bitmap holding a copy of the BGR picture.
        /// </summary>
        public static Bitmap BGRVectorToBitmap(ImageData image)
        {
            var bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
            var bits = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            for (int row = 0; row < image.Height; row++)
                Marshal.Copy(image.Data, row * image.Stride, bits.Scan0 + row * bits.Stride, image.Width * 3);
            bitmap.UnlockBits(bits);
            return bitmap;
        }
    }
}
