/*
 * Declares cdecl P/Invoke entry points into the native McLibav library, built around a decode
 * context held in an nint. Most functions take that context by ref, so native code can change the
 * handle in the caller's own variable. The functions cover creating and configuring the context,
 * feeding input buffers or packets, decoding, reading output sizes, planes and frames, and freeing
 * the context. Most of them return an int status.
 */
using System;

namespace FrameDecoding
{
    internal static class McLibavNative
    {
        /// <summary>
        /// pDecodeContext is passed by ref, so any handle the native code writes is visible in the
        /// caller's variable after the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "CreateEX", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int CreateEx(ref nint pDecodeContext, Gardalor.PlatformInvoke.FFmpeg.FFmpegCodecId codecId);

        /// <summary>
        /// Sets the scaling flags, the target pixel format and the target width and height for
        /// output frames.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "SetOutFrameFormat", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int SetOutFrameFormat(ref nint pDecodeContext, Gardalor.PlatformInvoke.FFmpeg.SwsFlags swsFlags, Gardalor.PlatformInvoke.FFmpeg.FFmpegPixelFormat newPixelFormat, int width, int height);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "Init", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int Init(ref nint pDecodeContext);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "GetWidth", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetWidth(ref nint pDecodeContext);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "GetHeight", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetHeight(ref nint pDecodeContext);

        /// <summary>
        /// Both arrays are blittable, so the marshaller pins them and native writes into their
        /// elements reach the caller; they must be allocated before the call. The format, width and
        /// height also come back through ref.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "GetDecoderBackBufferUnsafe", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetDecoderBackBufferUnsafe(ref nint pDecodeContext, nint[] pTargetAddressArray, int[] pStrideArray, ref Gardalor.PlatformInvoke.FFmpeg.FFmpegPixelFormat pFormat, ref int pWidth, ref int pHeight);

        /// <summary>
        /// Needs no decode context, because the result depends only on the format, width and
        /// height.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "CalculateBufferSize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int CalculateBufferSize(Gardalor.PlatformInvoke.FFmpeg.FFmpegPixelFormat format, int width, int height);

        /// <summary>
        /// pStartHandle is passed by value, and the address and stride arrays are filled in place,
        /// as in GetDecoderBackBufferUnsafe.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "CalculatePlaneOffsetsAndStrides", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int CalculatePlaneOffsetsAndStrides(nint pStartHandle, Gardalor.PlatformInvoke.FFmpeg.FFmpegPixelFormat format, int width, int height, nint[] pTargetAddressArray, int[] pStrideArray);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "GetOutPixelFormat", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern Gardalor.PlatformInvoke.FFmpeg.FFmpegPixelFormat GetOutPixelFormat(ref nint pDecodeContext);

        /// <summary>
        /// The size is a uint, so an int length must be cast before the call, and a negative int
        /// would wrap to a very large value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "SetInputBuffer", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int SetInputBuffer(ref nint pDecodeContext, nint pInBuffer, uint inBufferSize);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "SetExtradataBuffer", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int SetExtradataBuffer(ref nint pDecodeContext, nint pInBuffer, uint inBufferSize);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "Decode", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int Decode(ref nint pDecodeContext);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "SendPacket", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int SendPacket(ref nint pDecodeContext, nint pInBuffer, uint inBufferSize);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "ReceiveFrame", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int ReceiveFrame(ref nint pDecodeContext);

        /// <summary>
        /// This reports an int, while FillOutBuffer takes its size as a uint.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "GetOutBufferSize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetOutBufferSize(ref nint pDecodeContext);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "FillOutBuffer", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int FillOutBuffer(ref nint pDecodeContext, nint pOutbuffer, uint outBufferSize);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "FreeDecoder", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int FreeDecoder(ref nint pDecodeContext);

        /// <summary>
        /// Unlike the other calls, the context goes by value here, so native code cannot change the
        /// caller's handle. The bool return is marshalled by default as a four-byte Win32 BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "GetPicInfo", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern bool GetPicInfo(nint pDecodeContext);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "GetOriginalWidth", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetOriginalWidth(ref nint pDecodeContext);

        [System.Runtime.InteropServices.DllImport("McLibav", EntryPoint = "GetOriginalHeight", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetOriginalHeight(ref nint pDecodeContext);
    }
}
