/*
 * Creates video decoders from a decoder type or a channel resolution, and creates or updates sound
 * decoders from a sound frame.
 */
namespace FrameDecoding
{
    public interface IDecoderFactory : BufferContracts.IDecodingFactory
    {
        /// <summary>
        /// The None default is compiled into each call site that omits the argument, so changing it
        /// here does not affect callers that are already built.
        /// </summary>
        DecoderBase CreateDecoder(Gardalor.FrameDecoderTypes p0, Gardalor.DecodingSubscriberParams p1, Gardalor.Decoders.PlatformInvoke.IppDeinterlacingMethod p2 = Gardalor.Decoders.PlatformInvoke.IppDeinterlacingMethod.None);

        DxvaBalancer GetStatistics();

        DecoderBase CreateDecoderForFrame(ChannelResolution p0, Gardalor.DecodingSubscriberParams p1);

        Gardalor.Sound.SoundDecoder CreateSoundDecoder(Gardalor.Sound.SoundFrame p0);

        Gardalor.Sound.SoundDecoder UpdateSoundDecoder(Gardalor.Sound.SoundDecoder p0, Gardalor.Sound.SoundFrame p1);
    }
}
