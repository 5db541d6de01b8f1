using System;
using System.Collections.Generic;

namespace Gardalor.Network
{
    [Serializable]

    public class ParameterParseException : Exception
    {
        public ParameterParseException()
        {
        }

        public ParameterParseException(string message) : base(message)
        {
        }

        public ParameterParseException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
