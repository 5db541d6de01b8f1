/*
 * Exception type used for command execution failures; RemoteCommandDispatcher wraps a client-side
 * error in it. The protected constructor lets it be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace ConfigStorage.RequestProcessors
{
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    public class ExecuteException : ApplicationException
    {
        public ExecuteException(string message)
            : base(message)
        {
        }
        public ExecuteException(string message, Exception inner)
            : base(message, inner)
        {
        }
        protected ExecuteException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {
        }
    }
}
