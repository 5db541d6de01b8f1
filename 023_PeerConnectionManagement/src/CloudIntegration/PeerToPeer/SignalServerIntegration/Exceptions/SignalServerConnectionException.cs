/*
 * Exception raised when getting the signal server address, opening its WebSocket or closing it
 * fails; the inner exception, when given, holds the underlying cause.
 */
using System;
using System.Runtime.Serialization;
using Gardalor;
using Contracts;

namespace CloudIntegration.PeerToPeer.SignalServerIntegration.Exceptions
{
    [Serializable]
    [ByteSerializable]
    public class SignalServerConnectionException : GardalorException
    {
        public SignalServerConnectionException()
        {
        }

        public SignalServerConnectionException(string message)
            : base(message)
        {
        }

        public SignalServerConnectionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor that rebuilds the exception from SerializationInfo, as the
        /// Serializable attribute expects.
        /// </summary>
        protected SignalServerConnectionException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
