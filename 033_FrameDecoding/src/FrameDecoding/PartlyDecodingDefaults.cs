/*
 * Holds a static default decoding mode, Partly. It is not readonly, so any code can change it at
 * run time.
 */
namespace FrameDecoding
{
    internal class PartlyDecodingDefaults : ColorDecodingKeys
    {
        public static Gardalor.Decoders.DecodingSystem.FrameDecodings DefaultDecodingMode = Gardalor.Decoders.DecodingSystem.FrameDecodings.Partly;                                                   // Декодирование всех кадров или только I-кадров
    }
}
