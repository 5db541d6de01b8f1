using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class ServerAccessDeniedException : Exception
    {
        public ServerAccessDeniedException()
        {
        }

        public ServerAccessDeniedException(string message) : base(message)
        {
        }

        public ServerAccessDeniedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ServerAccessDeniedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
