extern alias d033;
using System;
using System.Linq;
using d033::BufferContracts;
using d033::FrameDecoding;
using d033::Gardalor.Decoders.Decoders.Video.Common;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using FrameDecoderTypes = d033::Gardalor.FrameDecoderTypes;
using DecodingSubscriberParams = d033::Gardalor.DecodingSubscriberParams;
using McPixelFormats = d033::Gardalor.McPixelFormats;
using VideoRequiredTypes = d033::Gardalor.VideoRequiredTypes;
using VideoCodecFrameType = d033::Gardalor.Decoders.Frames.VideoCodecFrameType;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Decodes an archive's video frames in order (a key frame, then the frames that depend on it) to 24-bit BGR
    /// pictures at their own size, by 033's FFmpeg decoders as the channels' analysis decodes live frames
    /// (H.264, HEVC; MJPEG by the FFmpeg MJPEG decoder).
    /// </summary>
    public class ArchiveFrameDecoder : IDisposable
    {
        private static readonly FFmpegDecoderFactory Decoders = new FFmpegDecoderFactory(new CameraStreamsInfoList(), new SoftwareRendering());

        private VideoDecoderBase2 _decoder;
        private FfmpegLockedDecoder _jpegDecoder;

        /// <summary>The frame's picture (rows of width * 3 bytes), or null: a format no decoder here reads, or a frame the decoder refused.</summary>
        public byte[] Decode(RawFrameWrapper frame, out int width, out int height)
        {
            width = height = 0;
            if (frame?.UndecodedRefData == null)
                return null;
            var format = frame.EncodingFormat;
            byte[] data = frame.UndecodedRefData.GetPixels();
            var parameters = new VideoDecodingParams(FrameSize.Flex, VideoRequiredTypes.ImageBgrBuffer);
            var request = new VideoConversionRequest();
            DecodeStatus status;
            if (format == FrameEncodingFormats.MJPEG)
            {
                if (_jpegDecoder == null)
                    _jpegDecoder = (FfmpegLockedDecoder)Decoders.CreateDecoder(FrameDecoderTypes.FFmpegMjpegDecoder, BgrOut());
                status = _jpegDecoder.DecodeFrame(new EncodedVideoFrame(new UndecodedData(data), VideoCodecFrameType.Iframe), parameters, ref request);
            }
            else
            {
                bool hevc = format == FrameEncodingFormats.HevcI || format == FrameEncodingFormats.HevcP || format == FrameEncodingFormats.HevcB;
                if (!hevc && format != FrameEncodingFormats.H264_I && format != FrameEncodingFormats.H264_P && format != FrameEncodingFormats.H264_B)
                    return null;
                if (_decoder == null)
                {
                    _decoder = (VideoDecoderBase2)Decoders.CreateDecoder(hevc ? FrameDecoderTypes.FFmpegHevc : FrameDecoderTypes.FFmpegH264Lav53, BgrOut());
                    _decoder.Init(new byte[3]);
                }
                var key = format == FrameEncodingFormats.H264_I || format == FrameEncodingFormats.HevcI;
                // a key frame carries its parameter sets (SPS/PPS) beside its data: they go in front of it
                byte[] parameterSets = (frame.Frame as Gardalor.Frames.Video.RawH264IFrame)?.SpecInitData ?? (frame.Frame as Gardalor.Frames.Video.RawHevcIFrame)?.SpecInitData;
                if (key && parameterSets != null && parameterSets.Length > 3)
                    data = parameterSets.Concat(data).ToArray();
                status = _decoder.Decode_A(new EncodedVideoFrame(new UndecodedData(data), key ? VideoCodecFrameType.Iframe : VideoCodecFrameType.Pframe), parameters, ref request);
            }
            if (status != DecodeStatus.Success || request.SourceBuffer == null)
                return null;
            width = request.Target.Width;
            height = request.Target.Height;
            return request.SourceBuffer;
        }

        private static DecodingSubscriberParams BgrOut() =>
            new DecodingSubscriberParams { PostDecodingParameters = new d033::Gardalor.DecodingSystem.VideoConvertorParameters { PixelFormat = McPixelFormats.BGR } };

        public void Dispose()
        {
            _decoder?.FreeUnmanaged();
            _decoder = null;
            _jpegDecoder?.Dispose();
            _jpegDecoder = null;
        }
    }
}
