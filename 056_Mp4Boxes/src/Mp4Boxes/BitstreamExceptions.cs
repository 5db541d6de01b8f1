/*
 * Two exception types for malformed input: a general bitstream error, and the one the SPS reader
 * throws when a decoded field is outside its allowed range.
 */
using System;

namespace Mp4Boxes
{
    internal class BitstreamException : Exception
    {
        public BitstreamException(string message)
            : base(message)
        {
        }
    }

    internal class ParameterOutOfRangeException : Exception
    {
        public ParameterOutOfRangeException(string message)
            : base(message)
        {
        }
    }
}
