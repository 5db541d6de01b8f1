/*
 * Thrown by HaspKeySelector when keys exist but none has a usable feature. It derives from
 * CarException, so handlers for that type also catch it.
 */
using System;
using System.Runtime.Serialization;
using Logging;

namespace PlateRecognition.Server.Calvara.Features.Hasp
{
    [Serializable]
    [CodeMarker]
    internal class AllKeysAreExpiredException : CarException
    {
        public AllKeysAreExpiredException()
        {
        }

        public AllKeysAreExpiredException(string message) : base(message)
        {
        }

        public AllKeysAreExpiredException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor that rebuilds the exception from serialized data, passed
        /// through to CarException.
        /// </summary>
        protected AllKeysAreExpiredException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
