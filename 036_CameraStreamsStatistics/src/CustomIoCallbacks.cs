/*
 * Cdecl delegate signatures for callbacks from native code: reading into a buffer, seeking by
 * offset and whence, and reporting a finished segment with its duration and UTC pts range. A
 * delegate passed as a function pointer must stay referenced while native code can call it.
 */
using System;
using System.Runtime.InteropServices;
using SymeZo.Hls.FFmpeg.Interop;

namespace CameraStreamsStatistics
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int IoReadCallback(IntPtr opaquePtr, IntPtr bufferPtr, int bufferSize);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int SegmentCallback(ref IntPtr customIoPtr, double duration, IoType iotype, long segmentStartUtcPts, long segmentEndUtcPts, int segmentFlags);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate long IoSeekCallback(IntPtr opaquePtr, long offset, int whence);
}
