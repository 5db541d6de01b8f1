using System;
using System.Windows;
using BufferContracts;
using FrameDecoding;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.Frames;
using Gardalor.DirectView.Base;
using Gardalor.PlatformInvoke.FFmpeg;

namespace Gardalor.Decoders.CodecWrapper
{
    /// <summary>
    /// The codec-wrapper H.264 decoder on the CPU: FFmpeg (FfmpegVideoDecoder2) decodes, to BGR and to
    /// the 8x8-block YUV buffer as asked. The GPU path (DXVA) is off here: InitGpu fails and no
    /// picture stays in video memory.
    /// </summary>
    public class CodecWrapperH264Decoder : ICodecWrapperH264HwDecoder
    {
        private const int GpuUnavailable = -1;

        private readonly DecodingSubscriberParams parameters;
        private readonly FfmpegVideoDecoder2 decoder;
        private VideoConversionRequest request;

        public CodecWrapperH264Decoder(DecodingSubscriberParams parameters)
        {
            this.parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
            var convertor = parameters.PostDecodingParameters;
            FrameSize size = convertor == null ? FrameSize.Empty : new FrameSize(convertor.ScaledWidth, convertor.ScaledHeight);
            decoder = new FfmpegVideoDecoder2(FFmpegCodecId.AV_CODEC_ID_H264, McPixelFormats.BGR,
                convertor?.ScalingQuality ?? IppScaleQuality.IPPI_INTER_CUBIC, size);
            IsHwAllowed = parameters.UsingHardwareAcceleration;
        }

        public int Blcountx { get; set; }
        public int Blcounty { get; set; }
        public int FrameHeight { get; set; }
        public int FrameWidth { get; set; }
        public bool IsHwAllowed { get; set; }
        public bool IsHwUsed => false;
        public bool IsInit => decoder.IsInitialized();
        public byte[] SpecInitData { get; set; }

        public int InitCpu(byte[] specInitData)
        {
            SpecInitData = specInitData ?? new byte[3];
            return decoder.Init(SpecInitData);
        }

        public int InitGpu(IDirectViewWindow hwndSource, IDirectViewDevice device)
        {
            return GpuUnavailable;
        }

        public bool DecodeBuffer(bool isKeyFrame, UndecodedData buff, ref VideoRequiredTypes videoRequiredType,
            ref byte[] bgrByRef, ref byte[] bgr8X8ByRef)
        {
            if (!IsInit && InitCpu(SpecInitData) != 0) {
                videoRequiredType = VideoRequiredTypes.Nothing;
                return false;
            }

            var frame = new EncodedVideoFrame(buff, isKeyFrame ? VideoCodecFrameType.Iframe : VideoCodecFrameType.Pframe);
            request.SourceBuffer = bgrByRef;
            request.TargetBuffer = bgr8X8ByRef;
            DecodeStatus status = decoder.Decode(frame, new VideoDecodingParams(FrameSize.Flex, videoRequiredType), ref request);
            if (status != DecodeStatus.Success) {
                videoRequiredType = VideoRequiredTypes.Nothing;
                return false;
            }

            FrameWidth = request.Target.Width;
            FrameHeight = request.Target.Height;
            Blcountx = (FrameWidth + 7) / 8;
            Blcounty = (FrameHeight + 7) / 8;
            videoRequiredType = request.RequiredTypes;
            bgrByRef = request.SourceBuffer;
            bgr8X8ByRef = request.TargetBuffer;
            return true;
        }

        /// <summary>Pictures in video memory come only from the GPU path, which is off.</summary>
        public IDirectViewDeviceBuffer QueryFrame(Int32Rect viewPortRect)
        {
            return null;
        }

        public void FreeUnmanaged()
        {
            decoder.ReleaseNativeDecoder();
        }

        public void Dispose()
        {
            decoder.Dispose();
        }
    }
}
