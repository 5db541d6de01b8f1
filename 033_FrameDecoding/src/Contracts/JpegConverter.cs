using System;
using System.Runtime.InteropServices;

namespace Contracts
{
    /// <summary>Picture plane helpers used by the decoders.</summary>
    public static partial class JpegConverter
    {
        /// <summary>
        /// Copies a decoded YUV 4:2:0 planar picture (plane pointers and strides as FFmpeg gives them)
        /// into a block-aligned YUV 4:2:0 planar buffer; the extra rows and columns stay as they are.
        /// </summary>
        public static void RearrangeIncomingArray(IntPtr[] srcData, int[] srcLinesize, int srcFormat, int srcWidth, int srcHeight,
            IntPtr[] dstData, int[] dstLinesize, int dstFormat, int dstWidth, int dstHeight)
        {
            if (srcFormat != 0 || dstFormat != 0) {
                throw new NotSupportedException("only YUV 4:2:0 planar pictures are rearranged");
            }

            for (int plane = 0; plane < 3; plane++) {
                int shift = plane == 0 ? 0 : 1;
                int rows = Math.Min((srcHeight + shift) >> shift, (dstHeight + shift) >> shift);
                int columns = Math.Min((srcWidth + shift) >> shift, (dstWidth + shift) >> shift);
                var row = new byte[columns];
                for (int y = 0; y < rows; y++) {
                    Marshal.Copy(IntPtr.Add(srcData[plane], y * srcLinesize[plane]), row, 0, columns);
                    Marshal.Copy(row, 0, IntPtr.Add(dstData[plane], y * dstLinesize[plane]), columns);
                }
            }
        }
    }
}
