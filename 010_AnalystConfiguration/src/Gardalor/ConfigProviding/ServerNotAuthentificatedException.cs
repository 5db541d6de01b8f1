using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ServerNotAuthentificatedException : Exception
    {
        public ServerNotAuthentificatedException()
        {
        }

        public ServerNotAuthentificatedException(string message) : base(message)
        {
        }

        public ServerNotAuthentificatedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ServerNotAuthentificatedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
