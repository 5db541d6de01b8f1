/*
 * Base for picture frames decoded by a managed video codec. It runs one decode through a decoder,
 * keeps the output pixels in StreamBytes, and derives NV12 and RGB copies only when they are asked
 * for. Validity and decode status both go through the Partly decoding level. DecodeCodecFrame uses
 * the first buffer's bytes as the output target, taken under a lock on the frame. On success, it
 * writes the decoder's results back into the frame and that buffer under the same lock.
 */
namespace FrameDecoding {
    using System;
    using Gardalor.Decoders.Decoders.Video.Common;
    using Gardalor.Decoders.Frames;
    using Gardalor;
    using Gardalor.Config;
    using Gardalor.DecodingProviding;
    using Gardalor.DecodingSystem;
    using Gardalor.Decoders.DecodingSystem;
    using Gardalor.Decoders.Decoders;
    using Gardalor.Decoders.Decoders.Video;
    using Gardalor.IpDevices;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.Util;
    using McPixelFormats = Gardalor.McPixelFormats;

    internal abstract class CodecFrameDecoderBase : DecodedFrameBase {
        protected CodecFrameDecoderBase(BufferContracts.UndecodedData data)
            : base(data) {
        }
        
        public override FrameTypes FrameType => FrameTypes.Picture;
        
        public override bool IsValid() {
            return this.IsDecoded(FrameDecodings.Partly);
        }
        
        public override DecodeStatus GetDecodeStatus() {
            return this.DecodeFrame(FrameDecodings.Partly);
        }

        public override byte[] GetRawData() {
            // The NV12 result is cached in AuxiliaryBytes, so later calls return it without
            // converting again.
            if (AuxiliaryBytes != null) {
                return AuxiliaryBytes;
            }

            if (StreamBytes == null) {
                return null;
            }

            // Ничего не делаем, перекладываем как есть.
            if (PixelFormat == McPixelFormats.NV12) {
                return AuxiliaryBytes = StreamBytes;
            }

            // Конвертируем в NV12.
            if (PixelFormat != McPixelFormats.RGB) {
                // Only RGB output can be converted here; any other format yields null.
                return null;
            }
           
            this.UpdateRgbBuffer();
            // The converter fills AuxiliaryBytes in place, using the frame's current width and
            // height.
            Contracts.ArraySlicer.ConvertRgbToNv12(StreamBytes, GetWidth(), this.GetHeight(), AuxiliaryBytes);
            return AuxiliaryBytes;
        }
        
        public override byte[] GetPixelData() {
            // Mirrors GetRawData for RGB. The result is cached in ExtraBytes, RGB output is passed
            // through, NV12 is converted in place into ExtraBytes, and other formats yield null.
            if (ExtraBytes != null) {
                return ExtraBytes;
            }
            
            if (StreamBytes == null) {
                return null;
            }

            // Ничего не делаем, перекладываем как есть.
            if (PixelFormat == McPixelFormats.RGB) {
                return ExtraBytes = StreamBytes;
            }

            // Конвертируем в RGB.
            if (PixelFormat != McPixelFormats.NV12) {
                return null;
            }
            
            UpdateGrayBuffer();
            SupportServices.JpegConverter.ConvertNv12ToRgb(StreamBytes, GetWidth(), this.GetHeight(), ExtraBytes);
            return ExtraBytes;
        }

        /// <summary>
        /// Метод инициализации декодера с настройками, извлечёнными из первого ключевого кадра.
        /// </summary>
        /// <param name="decoder">Декодер, который необходимо инициализировать.</param>
        /// <param name="initData">Массив данных, хранящий информацию о первом ключевом кадре.</param>
        protected void EnsureInitialized(ManagedVideoDecoderBase decoder, byte[] initData) {
            // Re-initializes only when the decoder is not yet initialized or its stored init data
            // differs byte for byte, so repeated calls with the same key-frame data keep the
            // decoder's state.
            if (!decoder.IsInitialized() || !EqualityHelper.AreBytesEquals(decoder.GetSpecInitData(), initData)) {
                decoder.Init(initData);
            }
        }
        
        protected DecodeStatus DecodeCodecFrame(ManagedVideoDecoderBase decoder, VideoCodecFrameType videoCodecFrameType) {
            // Fails without touching any buffers when the decoder has not been initialized; this
            // method never initializes it.
            if (!decoder.IsInitialized()) {
                return DecodeStatus.Fail;
            }

            if (GetFirstBuffer() != null) {
                // The lock on the frame guards StreamBytes and the other decoded fields that the
                // post-decode block also writes.
                lock (this) {
                    StreamBytes = GetFirstBuffer().Acquire();
                }
            }

            var encodedFrame = new EncodedVideoFrame(Source, videoCodecFrameType);
            var decodingParams = new VideoDecodingParams(State, PrimaryVideoType);
            // DecodedPayload goes in as the source buffer and StreamBytes as the target; after a
            // successful decode, the request's buffers and sizes are read back.
            var request = new VideoConversionRequest() { SourceBuffer = DecodedPayload as byte[], TargetBuffer = StreamBytes, TargetFormat = PixelFormat };
            DecodeStatus status;
            if (videoCodecFrameType == VideoCodecFrameType.Iframe) {
                status = decoder.DecodeMain(encodedFrame, decodingParams, ref request);
            } else if (videoCodecFrameType == VideoCodecFrameType.Pframe) {
                status = decoder.DecodeAlternative(encodedFrame, decodingParams, ref request);
            } else if (videoCodecFrameType == VideoCodecFrameType.Bframe) {
                status = decoder.Decode_B(encodedFrame, decodingParams, ref request);
            } else {
                // Only I, P and B frame types are accepted; any other type throws before the
                // decoder is called.
                throw new ArgumentOutOfRangeException("videoCodecFrameType");
            }

            // The callback is registered whatever the status, before a failure returns.
            decoder.SetDecodeCallback(this);
            if (status != DecodeStatus.Success) {
                return status;
            }

            // All results are applied in one locked block. request.Target is passed as
            // SetFrameInfo's source size and request.Source as its target size.
            lock (this) {
                SecondaryVideoType = request.RequiredTypes;
                DecodedPayload = request.SourceBuffer;
                SetFrameInfo(request.Target, request.SourceFormat, request.Source);
                StreamBytes = request.TargetBuffer;
                PixelFormat = request.TargetFormat;
                SetWidth(request.Width);
                SetHeight(request.Height);
                if (GetFirstBuffer() != null) {
                    // Writes the new output bytes back into the first buffer so that it holds this
                    // decode.
                    GetFirstBuffer().Update(StreamBytes);
                }
            }

            return status;
        }
    }
}
