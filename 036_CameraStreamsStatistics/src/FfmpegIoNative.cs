/*
 * Bindings for the native factory of custom IO objects. CustomIoFactoryCreate returns the factory
 * through the ref pointer and registers an open callback, a segment callback and an opaque pointer
 * with it. CustomIoFactoryRelease frees it. The test entry asks the factory to build one custom IO
 * object.
 */
using System;
using System.Runtime.InteropServices;

namespace CameraStreamsStatistics
{
    internal static class FfmpegIoNative
    {
        [DllImport("libFFmpegHls", EntryPoint = "CustomIoFactoryCreate", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CustomIoFactoryCreate(
            ref IntPtr factoryPtr,
            [MarshalAs(UnmanagedType.FunctionPtr)] IoOpenCallback openCallback,
            [MarshalAs(UnmanagedType.FunctionPtr)] SegmentCallback segmentCallback,
            IntPtr opaquePtr);

        [DllImport("libFFmpegHls", EntryPoint = "CustomIoFactoryRelease", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CustomIoFactoryRelease(ref IntPtr factoryPtr);

        [DllImport("libFFmpegHls", EntryPoint = "CustomIoFactoryTestCreateCustomIo", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CustomIoFactoryTestCreateCustomIo(IntPtr factoryPtr);
    }
}
