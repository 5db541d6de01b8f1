/*
 * Declares P/Invoke entry points into the native ippAACDecoder library for AAC decoding and
 * encoding, all using the cdecl calling convention. DecoderInit and EncoderInit return a
 * pointer-sized nint handle, and the getframe, parse and finalize functions on the same side take
 * an nint of that kind as their first argument. Results come back as int return values and as out
 * parameters that the native side fills.
 */
using System;

namespace FrameDecoding
{
    public static class AacDecoderNative
    {
        /// <summary>
        /// The returned nint is the kind of handle that ParseRtp, DecoderGetframe and
        /// DecoderFinalize take as their decoder argument.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ippAACDecoder", EntryPoint = "decoder_init", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern nint DecoderInit(Gardalor.Sound.AACFormat format);

        [System.Runtime.InteropServices.DllImport("ippAACDecoder", EntryPoint = "decoder_config_to_format", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void ConfigToFormat(Gardalor.Sound.AACFormat format, int configSize);

        /// <summary>
        /// sdpStart and sdpSize are out parameters, so the caller need not set them first and reads
        /// them only after the call returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ippAACDecoder", EntryPoint = "decoder_parse_rtp", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int ParseRtp(nint decoder, int dataSize, out int sdpStart, out int sdpSize, Gardalor.Sound.AACSDPFields fields);

        /// <summary>
        /// buffer comes back as a raw nint, not a managed array, together with its size in
        /// buffSize, so the caller reads the data through that value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ippAACDecoder", EntryPoint = "decoder_getframe", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DecoderGetframe(nint decoder, nint inBuffer, int inBuffByteSize, out nint buffer, out int buffSize);

        [System.Runtime.InteropServices.DllImport("ippAACDecoder", EntryPoint = "decoder_finalize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DecoderFinalize(nint decoder);

        /// <summary>
        /// configSize is set by the native side as an out value, alongside the returned encoder
        /// handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ippAACDecoder", EntryPoint = "encoder_init", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern nint EncoderInit(Gardalor.Sound.AACFormat format, out int configSize);

        [System.Runtime.InteropServices.DllImport("ippAACDecoder", EntryPoint = "encoder_getframe", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int EncoderGetframe(nint coder, nint inBuffer, out nint outBuffer, out int outBufferByteSize);

        [System.Runtime.InteropServices.DllImport("ippAACDecoder", EntryPoint = "encoder_finalize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int EncoderFinalize(nint coder);
    }
}
