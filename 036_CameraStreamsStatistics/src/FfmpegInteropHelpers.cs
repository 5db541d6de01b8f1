/*
 * Gathers small native-interop helpers: a binding to SetAnsiString in libFFmpegHls, a builder for
 * a fixed 16-byte block, and a whole-file reader. The members share no state and can be called in
 * any order.
 */
using System;
using System.Runtime.InteropServices;

namespace CameraStreamsStatistics
{
    internal static class FfmpegInteropHelpers
    {
        /// <summary>
        /// All three arguments cross as raw pointers, so no marshalling or lifetime handling
        /// happens on this side.
        /// </summary>
        [DllImport("libFFmpegHls", EntryPoint = "SetAnsiString", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetAnsiString(IntPtr dest, IntPtr source, IntPtr appendFront);

        /// <summary>
        /// Each call returns a new array: bytes 0 and 1 hold 13, bytes 14 and 15 hold 115, and the
        /// twelve between hold 8.
        /// </summary>
        public static byte[] CreateDefaultKeyBlock()
        {
            byte[] mpegTsData = new byte[16];
            for (int i = 0; i < mpegTsData.Length; i++)
            {
                if (i == 0 || i == 1)
                {
                    mpegTsData[i] = 13;
                    continue;
                }

                if (i == mpegTsData.Length - 1 || i == mpegTsData.Length - 2)
                {
                    mpegTsData[i] = 115;
                    continue;
                }

                mpegTsData[i] = 8;
            }
            return mpegTsData;
        }

        public static byte[] ReadFileBytes(string path)
        {
            System.IO.FileStream stream = null;
            try
            {
                stream = System.IO.File.OpenRead(path);
                var buffer = new byte[stream.Length];
                stream.Read(buffer, 0, Convert.ToInt32(stream.Length));
                return buffer;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
        }
    }
}
