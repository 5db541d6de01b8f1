using System;

namespace FrameDecoding
{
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
