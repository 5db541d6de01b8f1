/*
 * Defines a decoding subscriber that adds nothing to its base class beyond forwarding its three
 * dependencies.
 */
using Gardalor.Decoders.CodecWrapper;
using Decoding;

namespace DecodingSubscribers
{
    internal class DecoderSubscriber : DecodingSubscriberBase
    {
        public DecoderSubscriber(IDecodingContext context, IDecodingSettings settings, ICodecWrapperDecoderFabric decoderFabric) 
        : base(context, settings, decoderFabric)
        {
        }
    }
}
