/*
 * Lists frame decoding modes, stored in a byte, and frame sequence decoding directions.
 */
namespace Gardalor.Decoders.DecodingSystem
{
    public enum FrameDecodings : byte
    {
        Full = 0,
        Partly = 1,
        OnlyDetection = 2,
        PartlyIntersected = 3,
        PartlyIncluded = 4,
        Another = 5,
        /// <summary>
        /// Follows the real values and equals their number, six.
        /// </summary>
        Count = 6
    }

    internal enum FramesSequenceDecodingDirection
    {
        Unspecified = 0,
        ForwardDefault = 1,
        Reverse = 2
    }
}
