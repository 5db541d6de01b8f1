using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageNoRigthsToConfigureException : Gardalor.ConfigProviding.ConfigStorageException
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

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ConfigStorageNoRigthsToConfigureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
