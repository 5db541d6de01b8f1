/*
 * P/Invoke bindings for the custom IO objects of libFFmpegHls. CustomIoCreate builds one from a
 * factory pointer, a buffer size and write, read and seek callbacks, and returns it through the
 * ref pointer. CustomIoRelease frees it. The opaque setter and getter store and fetch a managed
 * pointer on that object. The two test entries pass a buffer through its read or write path. The
 * delegates given to CustomIoCreate must stay referenced as long as the native object exists,
 * because the marshaler does not keep them alive.
 */
using System;
using System.Runtime.InteropServices;

namespace CameraStreamsStatistics
{
    internal static class FfmpegCustomIo
    {
        [DllImport("libFFmpegHls", EntryPoint = "CustomIOCreate", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CustomIoCreate(
            IntPtr factoryPtr,
            ref IntPtr customIoPtr,
            int bufferSize,
            [MarshalAs(UnmanagedType.FunctionPtr)] WriteCallback writeCallback,
            [MarshalAs(UnmanagedType.FunctionPtr)] IoReadCallback readCallback,
            [MarshalAs(UnmanagedType.FunctionPtr)] IoSeekCallback seekCallback);

        [DllImport("libFFmpegHls", EntryPoint = "CustomIORelease", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CustomIoRelease(ref IntPtr customIoPtr);

        [DllImport("libFFmpegHls", EntryPoint = "CustomIOSetManagedOpaque", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CustomIoSetManagedOpaque(ref IntPtr customIoPtr, ref IntPtr opaquePtr);

        [DllImport("libFFmpegHls", EntryPoint = "CustomIOGetManagedOpaque", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CustomIoGetManagedOpaque(ref IntPtr customIoPtr, ref IntPtr opaquePtr);

        [DllImport("libFFmpegHls", EntryPoint = "CustomIOTestRead", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CustomIoTestRead(IntPtr customIoPtr, IntPtr bufferPtr, uint bufferSize);

        [DllImport("libFFmpegHls", EntryPoint = "CustomIOTestWrite", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CustomIoTestWrite(IntPtr customIoPtr, IntPtr bufferPtr, uint bufferSize);
    }
}
