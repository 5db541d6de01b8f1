using System;

namespace FrameDecoding
{
    /// <summary>
    /// Holds a FrameId together with a FrameDecoderCore payload.
    /// </summary>
    internal struct FrameEntry
    {
        public Gardalor.RealTimeFrameProviding.FrameId Id;
        public FrameDecoderCore Payload;
    }

    /// <summary>
    /// Disposable, so its owner must dispose it.
    /// </summary>
    internal interface IVideoConverter : System.IDisposable
    {
        Gardalor.DecodingSystem.VideoConvertorParameters ConvertorParameters { get; }

        int ConvertFrame(Contracts.DecodedVideoFrame p0);

        void ConvertFrameTo(Contracts.DecodedVideoFrame p0, BufferContracts.NativeBufferBase p1);
    }
}
