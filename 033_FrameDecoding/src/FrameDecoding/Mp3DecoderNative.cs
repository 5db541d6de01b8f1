/*
 * Declares cdecl P/Invoke entry points into the native ippMP3Decoder library: an init that takes
 * no format and returns an nint handle, a getframe call and a finalize call.
 */
using System;

namespace FrameDecoding
{
    public static class Mp3DecoderNative
    {
        [System.Runtime.InteropServices.DllImport("ippMP3Decoder", EntryPoint = "decoder_init", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern nint DecoderInit();

        /// <summary>
        /// Besides the output buffer and its size, each call reports the sample rate, channel count
        /// and sample count as out values. The AAC and speech decoders instead take a format at
        /// init.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ippMP3Decoder", EntryPoint = "decoder_getframe", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DecoderGetframe(nint decoder, nint inBuffer, int inBuffByteSize, out nint buffer, out int buffSize, out int sampleRate, out int channels, out int samplesCount);

        [System.Runtime.InteropServices.DllImport("ippMP3Decoder", EntryPoint = "decoder_finalize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DecoderFinalize(nint decoder);
    }
}
