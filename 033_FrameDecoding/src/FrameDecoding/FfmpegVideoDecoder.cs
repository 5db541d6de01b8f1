/*
 * Wraps an FFmpeg MPEG-4 decoder as a ManagedVideoDecoderBase. The constructor runs InitDefault,
 * so Init never touches the decoder and reports 0. DecodeMain and DecodeAlternative both forward
 * to the same Decode, and Decode_B throws. Decoded frames are copied out as BGR24.
 */
namespace FrameDecoding
{

using Gardalor.Decoders.Decoders.Video.Common;

using Gardalor;
using System;

    

    internal class FfmpegVideoDecoder: ManagedVideoDecoderBase, IDisposable
    {
        readonly FfmpegVideoDecoder2 decoder;        
        
public FfmpegVideoDecoder(McPixelFormats pixelFormat, IppScaleQuality scaleQuality,  BufferContracts.FrameSize frameSize) 
{
    
    decoder = new FfmpegVideoDecoder2( Gardalor.PlatformInvoke.FFmpeg.FFmpegCodecId.AV_CODEC_ID_MPEG4, pixelFormat, scaleQuality, frameSize);
    // Default setup happens here, which is why Init below can ignore the spec data it is given.
    decoder.InitDefault( );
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
           // specData is discarded, and GetSpecInitData keeps returning whatever the wrapped
           // decoder holds, not this argument.
           return 0;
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
           // No alternative path B exists for this decoder; calling it throws
           // InvalidOperationException.
           throw new InvalidOperationException("Decode_B");
           
       }
       

       
       
       public override bool TryDecodeFrame(ref byte[] buffer, ref int length, BufferContracts.FrameSize frameSize)
       {
           
           // The copy format is fixed at BGR24, regardless of the constructor's pixelFormat.
           return decoder.TryCopyDecodedFrame(ref buffer, ref length, frameSize, McPixelFormats.BGR24);                        
       }       


       public override void FreeUnmanaged()
       {
           
           
// Frees only the native decoder; the wrapper stays alive until Dispose.
decoder.ReleaseNativeDecoder( );
}       

       public void Dispose()
           
       {
           
decoder.Dispose( );
}
    }
}
