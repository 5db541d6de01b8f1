using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageException : Exception
    {
        public ConfigStorageException()
        {
        }

        public ConfigStorageException(string message) : base(message)
        {
        }

        public ConfigStorageException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
