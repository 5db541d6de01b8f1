/*
 * StdCall entry points of the native sfd64 library. All four take a handle by reference;
 * InitBigDetector receives it along with the frame size and model configuration.
 */
using System.Runtime.InteropServices;

namespace FireDetection
{
    internal static class NativeDetectorApi
    {
        [DllImport("sfd64", EntryPoint = "InitBigDetector", CallingConvention = CallingConvention.StdCall)]
        public static extern int InitBigDetector(ref nint handle, int width, int height, ref DetectorConfig config);

        [DllImport("sfd64", EntryPoint = "ProcessBigDetector", CallingConvention = CallingConvention.StdCall)]
        public static extern void ProcessBigDetector(ref nint handle, ref RgbImage image);

        [DllImport("sfd64", EntryPoint = "GetResultBigDetector", CallingConvention = CallingConvention.StdCall)]
        public static extern void GetResultBigDetector(ref nint handle, ref NativeDetectionResult result);

        [DllImport("sfd64", EntryPoint = "ClearBigDetector", CallingConvention = CallingConvention.StdCall)]
        public static extern void ClearBigDetector(ref nint handle);
    }
}
