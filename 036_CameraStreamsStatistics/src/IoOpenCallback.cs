/*
 * Cdecl delegate usable as a native callback; it may write back the ref pointer and returns an
 * int.
 */
namespace CameraStreamsStatistics
{
    using System;
    using System.Runtime.InteropServices;
    using SymeZo.Hls.FFmpeg.Interop;

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int IoOpenCallback(ref IntPtr customIoPtr, IntPtr namePtr, IoType iotype);
}
