/*
 * Cdecl delegate usable as a native callback, given an opaque pointer, a buffer pointer and its
 * size, returning an int.
 */
namespace CameraStreamsStatistics
{
    using System;
    using System.Runtime.InteropServices;

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int WriteCallback(
        IntPtr opaquePtr,
        IntPtr bufferPtr,
        int bufferSize);
}
