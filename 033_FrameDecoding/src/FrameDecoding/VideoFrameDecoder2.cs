/*
 * Decodes MJPEG video frames with whichever decoder a registered handler receives, either a
 * JpegFrameDecoder or an FfmpegLockedDecoder. The ColorDecoding route decodes with an image and
 * the Partly route without one, though for FfmpegLockedDecoder both routes run the same decode.
 * The JPEG path keeps its data in MetaBytes and exchanges it with the second attached buffer,
 * while the ffmpeg path keeps it in StreamBytes and exchanges it with the first. GetRawData and
 * GetPixelData pick their conversion by the type of decoder held for FrameDecodings.Full and cache
 * results in AuxiliaryBytes and ExtraBytes.
 */
using System;
using Gardalor;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.Frames;

namespace FrameDecoding
{
    public class VideoFrameDecoder2 : DecodedFrameBase
    {
        static readonly DecodingRoute DecodeRequirementsForFullDecoding =
            new DecodingRoute(
                ColorDecodingKeys.ColorDecoding,
                new[] { FrameDecodings.Partly },
                new[] { FrameDecodings.Partly }
            );

        static readonly DecodingRoute DecodeRequirementsForPartlyDecoding =
            new DecodingRoute(
                FrameDecodings.Partly,
                new FrameDecodings[0],
                new FrameDecodings[0]
            );

        /// <summary>
        /// Set only by the constructor and read only through IsStrictMode in this class.
        /// </summary>
        readonly bool strictMode;

        public bool IsStrictMode => strictMode;

        public override FrameTypes FrameType => FrameTypes.Video;
        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.MJPEG;

        public override bool IsValid() => IsDecoded(FrameDecodings.Partly);

        public override DecodeStatus GetDecodeStatus()
        {
            return DecodeFrame(FrameDecodings.Partly);
        }

        public VideoFrameDecoder2(BufferContracts.UndecodedData source, bool strictMode = false) : base(source)
        {
            RegisterDecoder(DecodeRequirementsForFullDecoding, DecodeWithVideoData);
            RegisterDecoder(DecodeRequirementsForPartlyDecoding, DecodeWithoutVideoData);

            this.strictMode = strictMode;
        }

        public override byte[] GetRawData()
        {
            // Dispatch is by the decoder held for Full; with none, or with a decoder of another
            // type, there is no raw data.
            var decoder = GetDecodeContext(FrameDecodings.Full);
            if (decoder is JpegFrameDecoder)
            {
                return GetJpegRawData();
            }

            if (decoder is FfmpegLockedDecoder)
            {
                return GetFfmpegRawData();
            }

            return null;
        }

        public override byte[] GetPixelData()
        {
            var decoder = GetDecodeContext(FrameDecodings.Full);
            if (decoder is JpegFrameDecoder)
            {
                return GetJpegPixelData();
            }

            if (decoder is FfmpegLockedDecoder)
            {
                return GetFfmpegPixelData();
            }

            return null;
        }

        /// <summary>
        /// The JPEG type is tested first; a decoder that is neither type throws
        /// ArgumentOutOfRangeException instead of returning Fail.
        /// </summary>
        DecodeStatus DecodeWithVideoData(DecoderBase decoder)
        {
            var jpegDecoder = decoder as JpegFrameDecoder;
            if (jpegDecoder != null)
            {
                if (!DecodeJpeg(jpegDecoder, true))
                {
                    return DecodeStatus.Fail;
                }

                return DecodeStatus.Success;
            }

            var ffmpegDecoder = decoder as FfmpegLockedDecoder;
            if (ffmpegDecoder != null)
            {
                if (!DecodeFfmpeg(ffmpegDecoder))
                {
                    return DecodeStatus.Fail;
                }

                return DecodeStatus.Success;
            }

            throw new ArgumentOutOfRangeException("frameDecoder");
        }

        DecodeStatus DecodeWithoutVideoData(DecoderBase decoder)
        {
            var jpegDecoder = decoder as JpegFrameDecoder;
            if (jpegDecoder != null)
            {
                // Same as the full handler, except that the JPEG decode skips the image and
                // decodes coefficients only.
                if (!DecodeJpeg(jpegDecoder, false))
                {
                    return DecodeStatus.Fail;
                }

                return DecodeStatus.Success;
            }

            var ffmpegDecoder = decoder as FfmpegLockedDecoder;
            if (ffmpegDecoder != null)
            {
                if (!DecodeFfmpeg(ffmpegDecoder))
                {
                    return DecodeStatus.Fail;
                }

                return DecodeStatus.Success;
            }

            throw new ArgumentOutOfRangeException("frameDecoder");
        }

        bool DecodeJpeg(JpegFrameDecoder decoder, bool withImage = false)
        {
            // MetaBytes is replaced by the second buffer's bytes before decoding and keeps them
            // even when decoding fails.
            if (GetSecondBuffer() != null)
            {
                lock (this)
                {
                    MetaBytes = GetSecondBuffer().Acquire();
                }
            }

            var decodedImage = DecodedPayload as byte[];
            var imageWidth = 0;
            var imageHeight = 0;
            var imageStride = 0;
            // Width and height start at the current values and are passed by ref, so the decoder
            // can both read and update them.
            var width = GetWidth();
            var height = GetHeight();
            bool decoded;

            if (withImage)
            {
                decoded = decoder.TryDecodeFullFrame(Source, ref decodedImage, ref MetaBytes, ref JpegSampling, ref ChannelCount,
                                                     ref width, ref height, ref imageWidth, ref imageHeight, ref imageStride);
                // A success that yields no image data is thrown as an exception rather than
                // reported as a failed decode.
                if (decoded && decodedImage == null)
                {
                    throw new FrameException("Frame is decoded, but there is no decoded data.");
                }
            }
            else
            {
                decoded = decoder.TryDecodeCoefficients(Source, ref MetaBytes, ref JpegSampling, ref ChannelCount, ref width, ref height);
            }

            if (!decoded)
            {
                return false;
            }

            lock (this)
            {
                // This copy happens before Fresh is cleared below, so SecondaryVideoType keeps
                // Fresh for this decode while PrimaryVideoType loses it; for example, a Primary of
                // Fresh|JpegClearFrame gives a Secondary of Fresh|JpegClearFrame and a Primary of
                // JpegClearFrame.
                SecondaryVideoType = PrimaryVideoType;

                SetWidth(width);
                SetHeight(height);

                if (PrimaryVideoType.HasFlag(VideoRequiredTypes.Fresh))
                {
                    PrimaryVideoType &= ~VideoRequiredTypes.Fresh;
                }

                if (GetSecondBuffer() != null)
                {
                    GetSecondBuffer().Update(MetaBytes);
                }

                if (withImage)
                {
                    // JpegClearFrame is set only on a decode with an image, and it lands in
                    // PrimaryVideoType after the copy to SecondaryVideoType, so it shows up in
                    // SecondaryVideoType only from the next decode on.
                    PrimaryVideoType |= VideoRequiredTypes.JpegClearFrame;
                    DecodedPayload = decodedImage;

                    var imageSize = new BufferContracts.FrameSize(imageWidth, imageHeight);
                    // Gray8 is picked only when the stride equals AlignUp(imageWidth, 8); any
                    // other stride gives RGB24. The same size is passed for both size arguments of
                    // SetFrameInfo.
                    var imagePixelFormat = imageStride == ImageMath.ImageMath.AlignUp(imageWidth, 8)
                        ? McPixelFormats.Gray8
                        : McPixelFormats.RGB24;
                    SetFrameInfo(imageSize, imagePixelFormat, imageSize);
                }
            }

            return true;
        }

        bool DecodeFfmpeg(FfmpegLockedDecoder decoder)
        {
            // As with the second buffer in the JPEG path, the first buffer's bytes become the
            // target and stay in StreamBytes after a failure.
            if (GetFirstBuffer() != null)
            {
                lock (this)
                {
                    StreamBytes = GetFirstBuffer().Acquire();
                }
            }

            var frame = new EncodedVideoFrame(Source, VideoCodecFrameType.None);
            // Unlike BufferedFrameDecoder.DecodeWithInput, this passes State and PrimaryVideoType
            // and a frame of type None rather than a key or non-key type.
            var parameters = new VideoDecodingParams(State, PrimaryVideoType);
            var request = new VideoConversionRequest
            {
                SourceBuffer = DecodedPayload as byte[],
                TargetBuffer = StreamBytes,
                TargetFormat = PixelFormat
            };

            var decodeStatus = decoder.DecodeFrame(frame, parameters, ref request);

            if (decodeStatus == DecodeStatus.Success)
            {
                lock (this)
                {
                    SecondaryVideoType = request.RequiredTypes;
                    // Every successful decode here replaces DecodedPayload and the frame info,
                    // whichever route called it.
                    DecodedPayload = request.SourceBuffer;
                    SetFrameInfo(request.Target, request.SourceFormat, request.Source);
                    StreamBytes = request.TargetBuffer;
                    PixelFormat = request.TargetFormat;

                    SetWidth(request.Width);
                    SetHeight(request.Height);

                    if (GetFirstBuffer() != null)
                    {
                        GetFirstBuffer().Update(StreamBytes);
                    }
                }
            }

            return decodeStatus == DecodeStatus.Success;
        }

        /// <summary>
        /// Cached in AuxiliaryBytes and built from MetaBytes with the sampling and channel count
        /// that the last JPEG decode stored.
        /// </summary>
        byte[] GetJpegRawData()
        {
            if (AuxiliaryBytes != null)
            {
                return AuxiliaryBytes;
            }

            var frameBytes = MetaBytes;
            if (frameBytes == null)
            {
                return null;
            }

            UpdateRgbBuffer();
            FrameConverter.ConvertToRaw(frameBytes, JpegSampling, ChannelCount, GetWidth(), GetHeight(), AuxiliaryBytes);
            return AuxiliaryBytes;
        }

        byte[] GetJpegPixelData()
        {
            if (ExtraBytes != null)
            {
                return ExtraBytes;
            }

            var frameBytes = MetaBytes;
            if (frameBytes == null)
            {
                return null;
            }

            UpdateGrayBuffer();

            var sampling = JpegSampling;
            var channels = ChannelCount;
            // IPP_JPEG_OTHER sampling is converted by way of the raw data: GetJpegRawData fills
            // AuxiliaryBytes or returns the cached copy, which is then read as 4:4:4 with three
            // channels, so this call also populates the raw cache.
            if (JpegSampling == Ipp_JPEG_SAMPLING.IPP_JPEG_OTHER)
            {
                frameBytes = GetJpegRawData();
                sampling = Ipp_JPEG_SAMPLING.IPP_JPEG_444;
                channels = 3;
            }

            FrameConverter.ConvertToPixels(frameBytes, sampling, channels, GetWidth(), GetHeight(), ExtraBytes);
            return ExtraBytes;
        }

        /// <summary>
        /// Follows the same rules as BufferedFrameDecoder.GetPixelData: RGB24 is returned as the
        /// same array, YUV420P is converted, and any other format gives null.
        /// </summary>
        byte[] GetFfmpegPixelData()
        {
            if (ExtraBytes != null)
            {
                return ExtraBytes;
            }

            if (StreamBytes == null)
            {
                return null;
            }

            if (PixelFormat == McPixelFormats.RGB24)
            {
                return ExtraBytes = StreamBytes;
            }

            if (PixelFormat != McPixelFormats.YUV420P)
            {
                return null;
            }

            UpdateGrayBuffer();
            SupportServices.JpegConverter.ToPixelData(StreamBytes, GetWidth(), GetHeight(), ExtraBytes);
            return ExtraBytes;
        }

        byte[] GetFfmpegRawData()
        {
            if (AuxiliaryBytes != null)
            {
                return AuxiliaryBytes;
            }

            if (StreamBytes == null)
            {
                return null;
            }

            if (PixelFormat == McPixelFormats.YUV420P)
            {
                return AuxiliaryBytes = StreamBytes;
            }

            if (PixelFormat != McPixelFormats.RGB24)
            {
                return null;
            }

            // Checked only on the RGB24 path, after YUV420P has already been returned as is; when
            // GetFullDecodeContext returns null, no conversion happens and the result is null.
            if (GetFullDecodeContext() == null)
            {
                return null;
            }

            UpdateRgbBuffer();
            Contracts.ArraySlicer.ToRawData(StreamBytes, GetWidth(), GetHeight(), AuxiliaryBytes);
            return AuxiliaryBytes;
        }
    }
}
