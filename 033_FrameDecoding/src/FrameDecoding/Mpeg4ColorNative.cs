/*
 * Exposes the YCbCr420_To_BGR export of the ippMpeg4Decoder library, plus a managed wrapper that
 * pins both arrays for the call.
 */
using System;
using System.Runtime.InteropServices;

namespace FrameDecoding
{
    /// <summary>
    /// Реализация для "общих" методов библиотеки ippMpeg4Decoder_***.
    /// </summary>
    public static class Mpeg4ColorNative
    {
        /// <summary>
        /// Convert YUV to RGB.
        /// </summary>
        [DllImport("ippMpeg4Decoder", EntryPoint = "YCbCr420_To_BGR", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int YCbCr420ToBgr(byte* YCbCr, int width, int height, byte* BitmapStream);

        /// <summary>
        /// Try convert YUV to RGB.
        /// </summary>
        public static unsafe int YCbCr420_To_BGR_Safe(byte[] YCbCr, int width, int height, byte[] BitmapStream)
        {
            // -1 is the failure code returned when the native call throws.
            int result = -1;
            try
            {
                // Pinning keeps both arrays from moving during the native call. A null or empty
                // array is passed as a null pointer.
                fixed (byte* pYCbCr = YCbCr, pBitmapStream = BitmapStream)
                {
                    result = YCbCr420ToBgr(pYCbCr, width, height, pBitmapStream);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and turned into -1 instead of reaching the caller.
                Contracts.ErrorReporter.LogException(ex, "Error converting color from YCBCR420 in BGR24");
                return -1;
            }
            return result;
        }
    }
}
