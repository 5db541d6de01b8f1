/*
 * Exception carrying only a message, marked serializable so it can cross serialization boundaries.
 */
using System;
using System.Runtime.Serialization;

namespace ConfigStorage.Rest.Configure.Exceptions
{
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    internal class RestConfigurationBrokenException : Exception
    {
        public RestConfigurationBrokenException(string message) : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor required by the serializable exception pattern.
        /// </summary>
        protected RestConfigurationBrokenException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
