/*
 * Defines the exception thrown when a URL query parameter cannot be parsed. ChannelResolver2
 * throws it, and ChannelProcessorBase turns its message into an access denial.
 */
using System;
using System.Runtime.Serialization;
using Logging;

namespace Gardalor.ClientServer.RawProcessors
{
    [Serializable]
    [ClientData]
    public class ParameterParseException : Exception
    {
        public ParameterParseException() { }
        public ParameterParseException(string message) : base(message) { }
        public ParameterParseException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// This protected constructor lets runtime serialization rebuild the [Serializable]
        /// exception.
        /// </summary>
        protected ParameterParseException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
