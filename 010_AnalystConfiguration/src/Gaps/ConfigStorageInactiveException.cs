using System;
using System.Collections.Generic;

namespace Gardalor.Util.TaskUtility
{
    [Serializable]

    public class ConfigStorageInactiveException : Exception
    {
        public ConfigStorageInactiveException()
        {
        }

        public ConfigStorageInactiveException(string message) : base(message)
        {
        }

        public ConfigStorageInactiveException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
