using System;
using BufferContracts;
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;

namespace FrameDecoding
{
    /// <summary>Base of every decoder the factory creates.</summary>
    public abstract class DecoderBase
    {
        /// <summary>Whether callers must serialise access to the decoder.</summary>
        public virtual bool NeedLock => false;

        /// <summary>Set while a frame decodes on a decoder that needs the lock; frames waiting for it wait on <see cref="CanDecodeWakeEvent"/>.</summary>
        public bool InDecoding;

        public System.Threading.ManualResetEvent CanDecodeWakeEvent;

        /// <summary>Set when the decoder is being removed: frames then stop decoding on it.</summary>
        public volatile bool Deleting;

        /// <summary>Set while the pool frees the decoder; others wait on <see cref="freeUpEvent"/>. Once freed, IsFreeUpCompleted.</summary>
        public bool IsFreeUp;

        public System.Threading.ManualResetEvent freeUpEvent;

        public bool IsFreeUpCompleted;

        /// <summary>Releases the native decoder.</summary>
        public virtual void FreeUnmanaged()
        {
        }
    }

    /// <summary>Base of the H.264 decoders with three decode paths (main, B-frames, alternative): the managed decoders' key-frame (DecodeMain) and alternative paths are A and C.</summary>
    public abstract class VideoDecoderBase2 : ManagedVideoDecoderBase
    {
        public abstract byte[] SpecInitData { get; }

        public override byte[] GetSpecInitData() => SpecInitData;

        public override DecodeStatus DecodeMain(EncodedVideoFrame frame, VideoDecodingParams decodingParams, ref VideoConversionRequest request)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            DecodeStatus status = Decode_A(frame, decodingParams, ref request);
            DecodingDelay = Latency = clock.Elapsed.TotalMilliseconds;
            return status;
        }

        /// <summary>Milliseconds the last key frame took to decode (no queue here: the latency is the same).</summary>
        public double DecodingDelay { get; private set; }

        public double Latency { get; private set; }

        /// <summary>The decoder itself when it is of the asked type (a decoder offers no other services here).</summary>
        public object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        public override DecodeStatus DecodeAlternative(EncodedVideoFrame frame, VideoDecodingParams decodingParams, ref VideoConversionRequest request)
        {
            return Decode_C(frame, decodingParams, ref request);
        }
        public McPixelFormats OutputPixelFormat { get; protected set; }
        public int FrameWidth { get; protected set; }
        public int FrameHeight { get; protected set; }
        public int AlignedWidth { get; protected set; }
        public int AlignedHeight { get; protected set; }

        public virtual DecodeStatus Decode_A(EncodedVideoFrame frame, VideoDecodingParams decodingParams, ref VideoConversionRequest request)
        {
            return Decode_B(frame, decodingParams, ref request);
        }


        public virtual DecodeStatus Decode_C(EncodedVideoFrame frame, VideoDecodingParams decodingParams, ref VideoConversionRequest request)
        {
            return Decode_B(frame, decodingParams, ref request);
        }

        public virtual bool TryCopyDecodedFrame(ref byte[] buffer, ref int length, FrameSize frameSize)
        {
            return TryDecodeFrame(ref buffer, ref length, frameSize);
        }
    }

    /// <summary>Whether the process runs with the big-memory option (the 8x8-block output is then always filled from BGR).</summary>
    internal static class RuntimeInfo
    {
        /// <summary>Whether the code runs inside a designer, where no server threads are started.</summary>
        public static bool IsDesignMode()
        {
            return System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
        }

        public static bool IsMemoryAllocated()
        {
            return Environment.Is64BitProcess;
        }
    }
}
