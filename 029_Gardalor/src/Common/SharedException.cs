/*
 * Exception type with the usual four constructors: empty, message, message with inner exception,
 * and the protected serialization constructor that restores state from SerializationInfo so
 * instances can be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Gardalor.Common
{
    public class SharedException : Exception
    {
        // Methods
        public SharedException()
        {
        }

        public SharedException(string message)
            : base(message)
        {
        }

        public SharedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected SharedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

}
