/*
 * Exception for a codec that cannot be handled; Message and ToString both return "Unsupported
 * codec: " plus the stored codec string, without a type name or stack trace.
 */
using System;

namespace Basic.Device.MediaStreaming.Codecs
{
    [Serializable]
    public class UnsupportedCodecException : ApplicationException
    {
        private readonly string _codec;

        public UnsupportedCodecException(string codec)
        {
            _codec = codec;
        }

        public override string Message
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return "Unsupported codec: " + _codec;
        }
    }
}
