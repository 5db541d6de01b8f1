using System;

namespace Gardalor.ClientServer
{
    /// <summary>A request processor could not serve the request; the message says why.</summary>
    [Serializable]
    public class RequestProcessorException : Exception
    {
        public RequestProcessorException() { }
        public RequestProcessorException(string message) : base(message) { }
        public RequestProcessorException(string message, Exception inner) : base(message, inner) { }
    }
}
