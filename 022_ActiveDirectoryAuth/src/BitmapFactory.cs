/*
 * Builds a 24bpp RGB bitmap from a raw pixel buffer. It copies stride*height bytes into unmanaged
 * memory and wraps that memory in a temporary Bitmap. It then clones the temporary into a bitmap
 * that owns its own pixels, so the unmanaged block can be freed before returning.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class BitmapFactory : IBitmapFactory
    {
        public Bitmap CreateBitmap(int width, int height, byte[] data, int stride)
        {
            Bitmap bitmap;
            var scan0 = IntPtr.Zero;
            try
            {
                // data must hold at least stride*height bytes, otherwise Marshal.Copy throws.
                var size = stride * height;
                scan0 = Marshal.AllocHGlobal(size);
                Marshal.Copy(data, 0, scan0, size);
                using (var source = new Bitmap(width, height, stride, PixelFormat.Format24bppRgb, scan0))
                {
                    // The source bitmap only points at scan0, so the clone is what survives
                    // FreeHGlobal.
                    bitmap = source.Clone(new Rectangle(0, 0, width, height), PixelFormat.Format24bppRgb);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(scan0);
            }
            return bitmap;
        }
    }
}
