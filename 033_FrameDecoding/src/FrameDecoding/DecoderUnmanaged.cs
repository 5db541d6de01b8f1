/*
 * Declares an abstract decoder base with two extra decode entry points, and an MPEG-4 decoder
 * built on it that forwards every call to one FfmpegVideoDecoder2. Init hands the caller's spec
 * data straight to the wrapped decoder. By contrast, FfmpegVideoDecoder calls InitDefault in its
 * constructor and ignores Init. All four decode entry points reach the same Decode call, Decode_B
 * throws, and decoded frames are always copied out as BGR24.
 */
namespace FrameDecoding
{

using Gardalor.Decoders.Decoders.Video;
using Gardalor.Decoders.Decoders.Video.Common;

using System;
using Gardalor;

/// <summary>
/// Adds DecodeWithPrimary and DecodeWithSecondary2 on top of ManagedVideoDecoderBase. Its public
/// fields are not set by this type; Mpeg4VideoDecoder assigns pixelFormat in its own constructor.
/// </summary>
internal abstract class VideoDecoderBase3: ManagedVideoDecoderBase
	   {
	       public byte[] initData;
public BufferContracts.FrameSize inputSink;
public McPixelFormats pixelFormat;
public BufferContracts.FrameSize outputSink;




	       public abstract DecodeStatus DecodeWithPrimary(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request);
public abstract DecodeStatus DecodeWithSecondary2(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request);
	       
	    
	   }   
    
/// <summary>
/// MPEG-4 decoder backed by FFmpeg (the decoder factory's FFmpeg MPEG-4 type). Unlike the variant for
/// other streams it has no default setup, so Init must receive the stream init data (VOL header).
/// </summary>
internal class FfmpegVariantDecoder: VideoDecoderBase3,  IDisposable
   {
       /// <summary>
       /// The only native-backed object here; every override delegates to it, and FreeUnmanaged and
       /// Dispose release it.
       /// </summary>
       readonly FfmpegVideoDecoder2 decoder;
       
public FfmpegVariantDecoder(McPixelFormats pixelFormat, IppScaleQuality scaleQuality,  BufferContracts.FrameSize frameSize)
{
   
    // The codec id is fixed to MPEG-4, and no InitDefault call follows, which leaves all setup to
    // Init.
    decoder = new FfmpegVideoDecoder2(Gardalor.PlatformInvoke.FFmpeg.FFmpegCodecId.AV_CODEC_ID_MPEG4, pixelFormat, scaleQuality, frameSize);
}

       public override byte[] GetSpecInitData()
       {
           return decoder.GetSpecInitData( );
       }
       
       public override bool IsInitialized()
       {
           return decoder.IsInitialized( );
       }

       public override int Init(byte[] specData)
       {
           // The wrapped decoder's return code is passed back unchanged.
           return decoder.Init(specData);
       }
       
       public override DecodeStatus DecodeMain(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request)
       {
           return decoder.Decode(frame, parameters, ref request);
       }
       
       public override DecodeStatus DecodeAlternative(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request)
       {
           return decoder.Decode(frame, parameters, ref request);
       }

       public override DecodeStatus Decode_B(EncodedVideoFrame rawUndecodedVideoData, VideoDecodingParams videoDataDecodingParams, ref VideoConversionRequest decodedVideoData)
       {
           // This decoder does not support this path, so any call fails with
           // InvalidOperationException.
           throw new InvalidOperationException("Decode_B");
       }

       
       /// <summary>
       /// The primary and secondary paths are identical here; both forward to the same Decode as
       /// DecodeMain.
       /// </summary>
       public override DecodeStatus DecodeWithPrimary(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request)
       {
           
return decoder.Decode(frame, parameters, ref request);
}
       
       public override DecodeStatus DecodeWithSecondary2(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request)
       {
           
return decoder.Decode(frame, parameters, ref request);
}

       
       public override bool TryDecodeFrame(ref byte[] buffer, ref int length, BufferContracts.FrameSize frameSize)
       {
           
// Always requests BGR24 for the copy, whatever pixelFormat was given to the constructor.
return decoder.TryCopyDecodedFrame(ref buffer, ref length, frameSize, McPixelFormats.BGR24);
}

       
       public override void FreeUnmanaged()
       {
           
// Releases only the native decoder; Dispose disposes the wrapper itself.
decoder.ReleaseNativeDecoder( );
}
       
       public void Dispose()
           
       {
           
decoder.Dispose( );
}
   }
}
