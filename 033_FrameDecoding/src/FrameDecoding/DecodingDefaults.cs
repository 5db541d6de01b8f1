/*
 * Holds a shared, writable default decoding level that starts as Partly.
 */
using Gardalor.Decoders.DecodingSystem;

namespace FrameDecoding
{
    class DecodingDefaults : ColorDecodingKeys
    {
        public static FrameDecodings DefaultDecoding = FrameDecodings.Partly;
    }
}
