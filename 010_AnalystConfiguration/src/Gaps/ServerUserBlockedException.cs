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

    }
}
