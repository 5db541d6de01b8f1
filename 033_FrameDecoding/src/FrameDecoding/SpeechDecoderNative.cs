/*
 * Declares cdecl P/Invoke entry points into the native ippSpeechDecoder library for speech
 * decoding and encoding. Decoder init takes the codec standard, frequency, channel count and bit
 * order, while encoder init takes the standard, bitrate and bit order. Each side has getframe and
 * finalize functions that take an nint handle of the kind its init returns.
 */
using System;

namespace FrameDecoding
{
    public static class SpeechDecoderNative
    {
        [System.Runtime.InteropServices.DllImport("ippSpeechDecoder", EntryPoint = "decoder_init", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern nint DecoderInit(Gardalor.Decoders.PlatformInvoke.GStandart format, int frequency, int channelsCount, Gardalor.Frames.Sound.GBitOrder bitOrder);

        /// <summary>
        /// Output comes back as a raw nint buffer address and a byte size in out parameters, not as
        /// a managed array.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ippSpeechDecoder", EntryPoint = "decoder_getframe", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DecoderGetframe(nint decoder, nint inBuffer, int inBuffByteSize, out nint buffer, out int buffSize);

        [System.Runtime.InteropServices.DllImport("ippSpeechDecoder", EntryPoint = "decoder_finalize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DecoderFinalize(nint decoder);

        [System.Runtime.InteropServices.DllImport("ippSpeechDecoder", EntryPoint = "encoder_init", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern nint EncoderInit(Gardalor.Decoders.PlatformInvoke.GStandart format, int bitrate, Gardalor.Frames.Sound.GBitOrder bitOrder);

        /// <summary>
        /// Unlike AacDecoderNative.EncoderGetframe, this function passes the input byte size
        /// explicitly.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ippSpeechDecoder", EntryPoint = "encoder_getframe", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int EncoderGetframe(nint coder, nint inBuffer, int inBufByteSize, out nint outBuffer, out int outBufferByteSize);

        [System.Runtime.InteropServices.DllImport("ippSpeechDecoder", EntryPoint = "encoder_finalize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int EncoderFinalize(nint coder);

    }
}
