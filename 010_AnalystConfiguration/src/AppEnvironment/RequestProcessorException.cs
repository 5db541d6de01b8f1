using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class RequestProcessorException : Exception
    {
        public RequestProcessorException()
        {
        }

        public RequestProcessorException(string message) : base(message)
        {
        }

        public RequestProcessorException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected RequestProcessorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
