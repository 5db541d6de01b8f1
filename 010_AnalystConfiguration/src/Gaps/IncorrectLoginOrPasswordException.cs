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

    }
}
