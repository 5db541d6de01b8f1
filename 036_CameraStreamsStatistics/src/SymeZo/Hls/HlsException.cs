/*
 * Thrown for HLS failures such as missing or expired segments and empty playlists, with the usual
 * message, inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace SymeZo.Hls
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    internal class HlsException : Gardalor.GardalorException
    {
        public HlsException()
        {
        }

        public HlsException(string message)
            : base(message)
        {
        }

        public HlsException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected HlsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
