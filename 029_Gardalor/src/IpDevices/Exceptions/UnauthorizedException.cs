/*
 * Serializable exception for rejected credentials, where the parameterless constructor supplies a
 * fixed login error message.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.IpDevices.Exceptions
{
    [Serializable, SerializationMarker]
    public class UnauthorizedException : ApplicationException
    {
        public UnauthorizedException() : base("Wrong login or password")
        { }

        public UnauthorizedException(string message) : base(message)
        { }

        public UnauthorizedException(string message, Exception inner) : base(message, inner)
        { }

        /// <summary>
        /// Deserialization constructor that the runtime formatter uses to rebuild the exception
        /// from serialized data.
        /// </summary>
        protected UnauthorizedException(SerializationInfo info,
            StreamingContext context) : base(info, context)
        { }
    }
}
