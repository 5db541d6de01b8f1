using System;
using System.Collections.Generic;
using BufferContracts;
using Contracts;
using Gardalor;

namespace FrameDecoding
{
    /// <summary>
    /// The decoder factory of a computer without GPU decoding (DXVA stays off here): a stream asked
    /// for at a resolution and the software H.264 decoder are FFmpeg's H.264 decoder, N-MJPEG is
    /// FFmpeg's MJPEG decoder, and the decoding device reports no hardware.
    /// </summary>
    public class FFmpegDecoderFactory : DecoderFactory
    {
        public FFmpegDecoderFactory(CameraStreamsInfoService cameraStreamsInfoService, ChannelDescriptor channelDescriptor)
            : base(cameraStreamsInfoService, channelDescriptor)
        {
        }

        protected override DecoderBase CreateDecoder(ChannelResolution resolution, DecodingSubscriberParams subscriberParams)
        {
            return CreateDecoder(FrameDecoderTypes.FFmpegH264Lav53, subscriberParams);
        }

        protected override DecoderBase CreateSoftwareH264Decoder(DecodingSubscriberParams subscriberParams)
        {
            return CreateDecoder(FrameDecoderTypes.FFmpegH264Lav53, subscriberParams);
        }

        protected override DecoderBase CreateMjpegDecoder()
        {
            return new FfmpegLockedDecoder(McPixelFormats.YUV420P, IppScaleQuality.IPPI_INTER_CUBIC, FrameSize.Empty);
        }

        protected override IDecoderInfo CreateDecodingParams()
        {
            return new SoftwareDecoderInfo();
        }

        /// <summary>No decoding device: no load, never available.</summary>
        private class SoftwareDecoderInfo : IDecoderInfo
        {
            public Guid DecoderId => Guid.Empty;
            public bool IsHardware => false;
            public DecodingSettings Format => default(DecodingSettings);
            public double Width => 0;
            public double Height => 0;
            public bool IsAvailable() => false;
        }
    }

    /// <summary>Pictures are rendered in memory: no hardware acceleration, no DXVA copy-back.</summary>
    public class SoftwareRendering : ChannelDescriptor
    {
        public bool UsingHardwareAcceleration() => false;

        public bool UsingDxvaCopyNative() => false;
    }

    /// <summary>The stream sizes cameras reported, as a list the streams add to.</summary>
    public class CameraStreamsInfoList : CameraStreamsInfoService
    {
        private readonly List<CameraStreamsInfo> streams = new List<CameraStreamsInfo>();

        public void Add(CameraStreamsInfo info)
        {
            lock (streams)
                streams.Add(info);
        }

        public IEnumerable<CameraStreamsInfo> GetStreamsInfo()
        {
            lock (streams)
                return streams.ToArray();
        }
    }
}
