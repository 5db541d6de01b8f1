/*
 * Cdecl bindings into the native libFFmpegHls library, all working on one muxer handle held as an
 * IntPtr. Create and release take the handle by reference, so native code can write it back. The
 * data-packet writer takes the handle by value and a stream descriptor by reference.
 */
namespace CameraStreamsStatistics
{
    using System;
    using System.Runtime.InteropServices;

    internal static class NativeHlsMuxer
    {
        [DllImport("libFFmpegHls", EntryPoint = "HlsMuxerCreate", CallingConvention = CallingConvention.Cdecl)]
        public static extern void HlsMuxerCreate(ref IntPtr muxer, ref NativeStreamConfig config);

        [DllImport("libFFmpegHls", EntryPoint = "HlsMuxerRelease", CallingConvention = CallingConvention.Cdecl)]
        public static extern void HlsMuxerRelease(ref IntPtr muxer);

        [DllImport("libFFmpegHls", EntryPoint = "HlsMuxerWriteDataPacket", CallingConvention = CallingConvention.Cdecl)]
        public static extern void HlsMuxerWriteDataPacket(IntPtr muxer, ref StreamDescriptor descriptor);
    }
}
