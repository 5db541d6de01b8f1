/*
 * Base for frames whose decoded picture lives in StreamBytes and is exchanged with the first
 * attached buffer. DecodeWithInput runs a video decoder as a key or non-key frame, with or without
 * a full image, and on success stores the picture, its size and its pixel format under a lock.
 * GetRawData and GetPixelData then derive and cache the two output layouts from StreamBytes,
 * returning it as is when it already has the wanted format and converting it otherwise.
 */
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.Frames;

namespace FrameDecoding
{
    abstract class BufferedFrameDecoder : DecodedFrameBase
    {
        protected BufferedFrameDecoder(BufferContracts.UndecodedData source) : base(source)
        {
        }

        /// <summary>
        /// The result is cached in AuxiliaryBytes: YUV420P stream bytes are returned as the same
        /// array, RGB24 is converted into the buffer UpdateRgbBuffer prepares, and a missing stream
        /// or any other format gives null.
        /// </summary>
        public override byte[] GetRawData()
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

            UpdateRgbBuffer();
            Contracts.ArraySlicer.ToRawData(StreamBytes, GetWidth(), GetHeight(), AuxiliaryBytes);
            return AuxiliaryBytes;
        }

        /// <summary>
        /// Mirrors GetRawData with the formats swapped: RGB24 is returned as the same array in
        /// ExtraBytes, YUV420P is converted, and the result is cached.
        /// </summary>
        public override byte[] GetPixelData()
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

        protected DecodeStatus DecodeWithInput(VideoDecoderBase3 decoder, bool isKeyFrame, bool withImage = true)
        {
            // Checked first, so an uninitialized decoder fails without touching StreamBytes or the
            // buffer.
            if (!decoder.IsInitialized())
            {
                return DecodeStatus.Fail;
            }

            if (GetFirstBuffer() != null)
            {
                // The first buffer's bytes become the decode target and stay in StreamBytes even
                // if decoding then fails.
                lock (this)
                {
                    StreamBytes = GetFirstBuffer().Acquire();
                }
            }

            var frameType = isKeyFrame ? VideoCodecFrameType.Iframe : VideoCodecFrameType.Pframe;
            var frame = new EncodedVideoFrame(Source, frameType);
            var request = new VideoConversionRequest
            {
                SourceBuffer = DecodedPayload as byte[],
                TargetBuffer = StreamBytes,
                TargetFormat = PixelFormat
            };

            DecodeStatus decodeStatus;
            if (withImage)
            {
                var parameters = new VideoDecodingParams(BufferContracts.FrameSize.Empty, PrimaryVideoType);
                decodeStatus = isKeyFrame
                    ? decoder.DecodeMain(frame, parameters, ref request)
                    : decoder.DecodeAlternative(frame, parameters, ref request);
            }
            else
            {
                var parameters = new VideoDecodingParams(BufferContracts.FrameSize.Empty, PrimaryVideoType);
                // Without an image, the decoder's own state fields travel through the request by
                // ref and are written back below whatever the status, so they persist between
                // calls.
                request.SourceBuffer = decoder.initData;
                request.Target = decoder.inputSink;
                request.SourceFormat = decoder.pixelFormat;
                request.Source = decoder.outputSink;

                decodeStatus = isKeyFrame
                    ? decoder.DecodeWithPrimary(frame, parameters, ref request)
                    : decoder.DecodeWithSecondary2(frame, parameters, ref request);

                decoder.initData = request.SourceBuffer;
                decoder.inputSink = request.Target;
                decoder.pixelFormat = request.SourceFormat;
                decoder.outputSink = request.Source;
            }

            if (decodeStatus == DecodeStatus.Success)
            {
                lock (this)
                {
                    SecondaryVideoType = request.RequiredTypes;
                    SetWidth(request.Width);
                    SetHeight(request.Height);
                    StreamBytes = request.TargetBuffer;
                    PixelFormat = request.TargetFormat;

                    // The buffer gets back whatever array the decoder left in TargetBuffer, which
                    // need not be the array acquired above.
                    if (GetFirstBuffer() != null)
                    {
                        GetFirstBuffer().Update(StreamBytes);
                    }

                    // Only a decode with an image replaces DecodedPayload and the frame info; a
                    // decode without one keeps the previous values.
                    if (withImage)
                    {
                        DecodedPayload = request.SourceBuffer;
                        SetFrameInfo(request.Target, request.SourceFormat, request.Source);
                    }
                }
            }

            return decodeStatus;
        }
    }
}
