using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
    [Serializable]

    public class IncorrectLoginOrPasswordException : Exception
    {
        public IncorrectLoginOrPasswordException()
        {
        }

        public IncorrectLoginOrPasswordException(string message) : base(message)
        {
        }

        public IncorrectLoginOrPasswordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected IncorrectLoginOrPasswordException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
