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

    }
}
