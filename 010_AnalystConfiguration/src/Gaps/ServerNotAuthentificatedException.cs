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

    }
}
