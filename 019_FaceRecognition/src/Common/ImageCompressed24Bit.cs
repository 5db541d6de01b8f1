/*
 * Compressed 24-bit image held as a raw byte array and compared by content.
 */
using System;

namespace FaceRecognition.Common
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class ImageCompressed24Bit : IEquatable<ImageCompressed24Bit>
    {
        public byte[] Data;

        /// <summary>
        /// A null other yields false through the length check; otherwise the arrays must match in
        /// length and in every byte.
        /// </summary>
        public bool Equals(ImageCompressed24Bit other)
        {
            if (other?.Data.Length != Data.Length)
                return false;

            for (var ind = 0; ind < Data.Length; ind++)
            {
                if (Data[ind] != other.Data[ind])
                    return false;
            }

            return true;
        }
    }
}
