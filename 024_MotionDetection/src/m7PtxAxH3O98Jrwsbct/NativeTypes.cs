using System.Runtime.InteropServices;

namespace m7PtxAxH3O98Jrwsbct
{
    /// <summary>
    /// One frame's configuration for the native detector: size, sensitivity, state flags and the
    /// RGB, luma and previous-luma planes (valid during the call only).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct DetectorConfig
    {
        public int hjZJ4JnCVm4;
        public int bKAJ4dq6Z4j;
        public int bG3J4PLi6vs;
        public double l8sJ4TaXPhZ;
        public int o7RJ4QOtojv;
        public int pQMJ4k0Yj14;
        public int knWJ493gc1N;
        public int vcpJ4GEtheh;
        public int bD0J4qQfE1J;
        public int gICJ4aAATmI;
        public int eW8J4xd8EXM;
        public long xUQJ4ouau2j;
        public int DaVJ4fT5K2B;
        public int RloJ4mIko7N;
        public byte* YY9J4WXtGsQ;
        public byte* nGRJ4Osr9TE;
        public byte* zS3J4vMbrgb;
        public int HbVJ4lQ0kqQ;
    }

    /// <summary>
    /// What the detector found in the last frame: motion seen, detector ready, number of zones.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FrameInfo
    {
        public int IOWJ4ELxyqF;
        public int mZeJ4ueq4Hd;
        public int iRbJ4BHpJlH;
    }

    /// <summary>
    /// The next zone's region: its zone index, pixel count, bounds and pixel coordinates (owned by
    /// the detector, valid until its next frame).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct RegionCursor
    {
        public int Zone;
        public int Count;
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
        public int* X;
        public int* Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RegionBounds
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    /// <summary>
    /// A zone handed to the detector: its mask (rows x columns bytes, nonzero inside), the frame
    /// size it was drawn for and the fewest moving pixels that count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct NativeFrame
    {
        public byte* q7MJ4590QnA;
        public int bcAJ4e9dUnx;
        public int RaLJ4Aep11n;
        public int Yw8J40Tk4r8;
        public int zofJ4FeeaFj;
        public int LgjJ4ie8Pip;
    }
}
