using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageServerAlreadyExistsException : Exception
    {
        public ConfigStorageServerAlreadyExistsException()
        {
        }

        public ConfigStorageServerAlreadyExistsException(string message) : base(message)
        {
        }

        public ConfigStorageServerAlreadyExistsException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
