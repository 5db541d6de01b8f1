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

    }
}
