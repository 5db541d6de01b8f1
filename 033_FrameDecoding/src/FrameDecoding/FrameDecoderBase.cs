/*
 * Adds nothing; forwards the undecoded source to CodecFrameDecoderBase.
 */
namespace FrameDecoding
{
    abstract class FrameDecoderBase : CodecFrameDecoderBase
    {
        protected FrameDecoderBase(BufferContracts.UndecodedData source) : base(source)
        {
        }
    }
}
