/*
 * Wraps an FFmpeg MJPEG decoder as a SimpleVideoDecoderBase and initialises it with defaults in
 * the constructor, so it can decode without spec data. Decoding, copying frames out as BGR24, and
 * release are all forwarded to the single wrapped instance.
 */
namespace FrameDecoding
{
using Gardalor.Decoders.Decoders.Video.Common;

using System;
using Gardalor;

    
    public class FfmpegLockedDecoder: SimpleVideoDecoderBase,  IDisposable
    {
        readonly FfmpegVideoDecoder2 decoder;
        
        

        /// <summary>
        /// Reports true, unlike UnlockedResource, so callers that check NeedLock will serialise
        /// access.
        /// </summary>
        public override bool NeedLock => true;
        
        

public FfmpegLockedDecoder(McPixelFormats pixelFormat, IppScaleQuality scaleQuality,  BufferContracts.FrameSize frameSize) 
{
    
    decoder = new FfmpegVideoDecoder2(Gardalor.PlatformInvoke.FFmpeg.FFmpegCodecId.AV_CODEC_ID_MJPEG, pixelFormat, scaleQuality, frameSize);
    // Runs right after construction because this class has no Init override to receive spec data.
    decoder.InitDefault( );
}
        

        /// <summary>
        /// A public method of this class only, not an override, so it is reachable only through an
        /// FfmpegLockedDecoder reference.
        /// </summary>
        public DecodeStatus DecodeFrame(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request)
        {
            return decoder.Decode(frame, parameters, ref request);
        }

        
        public override bool TryDecodeFrame(ref byte[] buffer, ref int length, BufferContracts.FrameSize frameSize)
        {
            
            return decoder.TryCopyDecodedFrame(ref buffer, ref length, frameSize, McPixelFormats.BGR24);            
        }
        
        
        public override void FreeUnmanaged()
        
        {
            
decoder.ReleaseNativeDecoder( );
}
        
        
        public void Dispose()
            
        {
            
decoder.Dispose( );
}
    }
}
