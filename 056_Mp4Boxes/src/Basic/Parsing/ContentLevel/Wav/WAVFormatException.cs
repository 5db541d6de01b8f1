/*
 * Exception type used when WAV header bytes fail validation, with a message and an optional
 * wrapped cause.
 */
using System;

namespace Basic.Parsing.ContentLevel.Wav
{
    [Serializable]
    public class WAVFormatException : ApplicationException
    {
        public WAVFormatException(string message) : base(message)
        {
        }

        public WAVFormatException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
