using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageCorruptedException : Exception
    {
        public ConfigStorageCorruptedException()
        {
        }

        public ConfigStorageCorruptedException(string message) : base(message)
        {
        }

        public ConfigStorageCorruptedException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
