using System.Runtime.InteropServices;

namespace FireDetection
{
    /// <summary>
    /// The native big detector's result (GetResultBigDetector): the fire box in pixels and whether fire is seen.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NativeDetectionResult
    {
        public int X;

        public int Y;

        public int Width;

        public int Height;

        public int IsFire;
    }
}
