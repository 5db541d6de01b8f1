using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class ServerUserBlockedException : Exception
    {
        public ServerUserBlockedException()
        {
        }

        public ServerUserBlockedException(string message) : base(message)
        {
        }

        public ServerUserBlockedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ServerUserBlockedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
