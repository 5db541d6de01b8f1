using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class ConfigStorageDemoSaveException : Exception
    {
        public ConfigStorageDemoSaveException()
        {
        }

        public ConfigStorageDemoSaveException(string message) : base(message)
        {
        }

        public ConfigStorageDemoSaveException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ConfigStorageDemoSaveException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
