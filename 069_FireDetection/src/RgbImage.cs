/*
 * Sequential, 8-byte-packed view of an unmanaged pixel buffer with its size and row stride.
 */
using System.Runtime.InteropServices;

namespace FireDetection
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct RgbImage
    {
        public unsafe byte* Pixels;

        public int Width;

        public int Height;

        public int Stride;
    }
}
