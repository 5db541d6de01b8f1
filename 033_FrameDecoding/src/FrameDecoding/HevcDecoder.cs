using System;
using BufferContracts;
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.PlatformInvoke.FFmpeg;

namespace FrameDecoding
{
    /// <summary>
    /// HEVC (H.265) decoder backed by FFmpeg, the HEVC twin of FfmpegH264Decoder: Init must receive
    /// the stream init data (or an empty block) before decoding; all decode paths use the same FFmpeg decode.
    /// </summary>
    class HevcDecoder : VideoDecoderBase2, IDisposable
    {
        private readonly FfmpegVideoDecoder2 decoder;
        private readonly McPixelFormats pixelFormat;

        public HevcDecoder(McPixelFormats pixelFormat, IppScaleQuality scaleQuality, FrameSize frameSize)
        {
            this.pixelFormat = pixelFormat;
            OutputPixelFormat = pixelFormat;
            decoder = new FfmpegVideoDecoder2(FFmpegCodecId.AV_CODEC_ID_HEVC, pixelFormat, scaleQuality, frameSize);
        }

        public override byte[] SpecInitData => decoder.GetSpecInitData();
        public override bool IsInitialized() => decoder.IsInitialized();

        public override int Init(byte[] p)
        {
            return decoder.Init(p);
        }

        public override DecodeStatus Decode_B(EncodedVideoFrame frame, VideoDecodingParams decodingParams, ref VideoConversionRequest request)
        {
            return decoder.Decode(frame, decodingParams, ref request);
        }

        public override bool TryCopyDecodedFrame(ref byte[] buffer, ref int length, FrameSize frameSize)
        {
            return decoder.TryCopyDecodedFrame(ref buffer, ref length, frameSize, pixelFormat);
        }

        public override void FreeUnmanaged()
        {
            decoder.ReleaseNativeDecoder();
        }

        public void Dispose()
        {
            decoder.Dispose();
        }
    }
}
