using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageNoRigthsToConfigureException : Exception
    {
        public ConfigStorageNoRigthsToConfigureException()
        {
        }

        public ConfigStorageNoRigthsToConfigureException(string message) : base(message)
        {
        }

        public ConfigStorageNoRigthsToConfigureException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
