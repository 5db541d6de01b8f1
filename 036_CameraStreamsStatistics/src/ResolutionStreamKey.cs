/*
 * Pairs a resolution with a stream type as a key whose equality and hash depend only on those two
 * values, so equal pairs reach the same dictionary or set entry.
 */
namespace CameraStreamsStatistics
{
    internal class ResolutionStreamKey
    {
        public readonly Gardalor.ResolutionTypes Resolution;
        public readonly Gardalor.StreamTypes StreamType;

        public ResolutionStreamKey(Gardalor.ResolutionTypes resolutionType,
            Gardalor.StreamTypes streamType)
        {
            Resolution = resolutionType;
            StreamType = streamType;
        }

        public override bool Equals(object obj)
        {
            var item = obj as ResolutionStreamKey;
            if (item == null)
            {
                return false;
            }

            return item.Resolution == Resolution && item.StreamType == StreamType;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by 397 before XOR makes swapped values unlikely to hash alike;
                // unchecked lets the product wrap.
                return (Resolution.GetHashCode() * 397) ^ StreamType.GetHashCode();
            }
        }
    }
}
