/*
 * Exception type that carries a message and an optional inner exception, derived from
 * ApplicationException; its protected constructor lets the serializable type be rebuilt from
 * SerializationInfo when deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Basic.Exceptions
{
    [Serializable]
    public class CgiCommandExecutorException : ApplicationException
    {
        public CgiCommandExecutorException(string message)
            : base(message)
        {
        }

        public CgiCommandExecutorException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected CgiCommandExecutorException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
