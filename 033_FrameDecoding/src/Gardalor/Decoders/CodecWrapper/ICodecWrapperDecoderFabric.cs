/*
 * Declares a factory that creates H.264 decoders for subscribers, along with the contract those
 * decoders follow. A decoder is initialised either on the CPU from init bytes or on the GPU with a
 * window and a device. It then decodes buffers into BGR and 8x8 outputs.
 */
using System;

using Gardalor.DirectView.Base;
using Gardalor.DirectView.Decoder;
using BufferContracts;

namespace Gardalor.Decoders.CodecWrapper
{
    public interface ICodecWrapperDecoderFabric : IDecodingFactory
    {
        ICodecWrapperH264HwDecoder CreateDecoderInstance(DecodingSubscriberParams decodingParametrs);
    }

    public interface ICodecWrapperH264HwDecoder : IDirectViewDecoderService, IDecoderExtension, IDisposable
    {
        int Blcountx { get; set; }

        int Blcounty { get; set; }

        int FrameHeight { get; set; }

        int FrameWidth { get; set; }

        /// <summary>
        /// Settable, unlike IsHwUsed, which only reports.
        /// </summary>
        bool IsHwAllowed { get; set; }

        bool IsHwUsed { get; }

        bool IsInit { get; }

        byte[] SpecInitData { get; set; }

        int InitCpu(byte[] specInitData);

        int InitGpu(IDirectViewWindow hwndSource, IDirectViewDevice device);

        /// <summary>
        /// The required types and both output arrays are passed by ref, so an implementation may
        /// replace them.
        /// </summary>
        bool DecodeBuffer(bool isKeyFrame, UndecodedData buff,
            ref VideoRequiredTypes videoRequiredType,
            ref byte[] bgrByRef, ref byte[] bgr8X8ByRef);

        void FreeUnmanaged();
    }
}
