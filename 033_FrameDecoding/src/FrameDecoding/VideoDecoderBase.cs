/*
 * Defines the abstract video decoder hierarchy. The root adds a copy-out hook that does nothing by
 * default. The managed branch declares the init and decode contract, frame geometry fields and an
 * untyped decode callback, and returns true for NeedLock. The simple branch adds nothing.
 */
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using BufferContracts;
// The decoded-frame chain (BitmapFrame over FrameDecoderCore) does not build yet; the callback is held untyped until it does.
using DecodedFrameBase = System.Object;

namespace FrameDecoding
{
    public abstract class VideoDecoderBase : DecoderBase
    {
        /// <summary>
        /// By default returns false and leaves both ref arguments as they were passed; subclasses
        /// override it to supply data.
        /// </summary>
        public virtual bool TryDecodeFrame(ref byte[] encodedData, 
            ref int encodedDataLength, FrameSize originalSize)
        {
            return false;
        }
    }

    public abstract class ManagedVideoDecoderBase : VideoDecoderBase
    {
        protected int frameWidth;
        protected int frameHeight;

        protected McPixelFormats format;

        protected int blockCountX;
        protected int blockCountY;

        private DecodedFrameBase decodeCallback;

        public abstract byte[] GetSpecInitData();

        public abstract bool IsInitialized();

        public abstract int Init (byte[] specInitData);

        /// <summary>
        /// The main, alternative and B entry points share one shape: an encoded frame and
        /// parameters go in, and results are written into the ref request.
        /// </summary>
        public abstract DecodeStatus DecodeMain (EncodedVideoFrame p,
            VideoDecodingParams vdp, ref VideoConversionRequest d);

        public abstract DecodeStatus DecodeAlternative (EncodedVideoFrame p,
            VideoDecodingParams vdp, ref VideoConversionRequest d);

        public abstract DecodeStatus Decode_B (EncodedVideoFrame rawUndecodedVideoData,
            VideoDecodingParams videoDataDecodingParams, ref VideoConversionRequest decodedVideoData);

        public DecodedFrameBase GetDecodeCallback()
        {
            return decodeCallback;
        }

        public void SetDecodeCallback(DecodedFrameBase value)
        {
            decodeCallback = value;
        }

        /// <summary>
        /// Overrides DecoderBase's NeedLock so that it returns true for every managed decoder.
        /// </summary>
        public override bool NeedLock
        {
            get
            {
                return true;
            }
        }
    }

    public abstract class SimpleVideoDecoderBase : VideoDecoderBase
    {
    }
}
