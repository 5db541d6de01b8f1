using System;
using System.Runtime.Serialization;

namespace Gardalor.Network.WebSockets
{
    [Serializable]
    public class CommandProcessorNotFoundException : Exception
    {
        public CommandProcessorNotFoundException(){}
        public CommandProcessorNotFoundException(string message) : base(message){}
        public CommandProcessorNotFoundException(string message, Exception inner) : base(message, inner){}
        protected CommandProcessorNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context){}
    }
}
