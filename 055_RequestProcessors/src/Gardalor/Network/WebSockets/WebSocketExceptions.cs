/*
 * Defines the exceptions raised around web-socket command handling. Each derives from
 * GardalorException and is marked Serializable and ClientData. Most follow the standard
 * constructor set, including the protected serialization constructor that passes info and context
 * to the base class. The timeout exception carries the request id and command type of the request
 * that timed out.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.ClientServer.WebSockets;
using Logging;

namespace Gardalor.Network.WebSockets
{
    [Serializable]
    [ClientData]
    public class CommandProcessorNotFoundException : GardalorException
    {
        public CommandProcessorNotFoundException()
        {
        }

        public CommandProcessorNotFoundException(string message) : base(message)
        {
        }

        public CommandProcessorNotFoundException(string message, Exception inner) : base(message, inner)
        {
        }

        protected CommandProcessorNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }


    [Serializable]
    [ClientData]
    public class WebSocketRequestTimedOutException : GardalorException
    {
        /// <summary>
        /// Uses an empty message, not null, and no inner exception.
        /// </summary>
        public WebSocketRequestTimedOutException(Guid requestId, CommandType commandType) : this(requestId, commandType,
            string.Empty, null)
        {
        }

        public WebSocketRequestTimedOutException(Guid requestId, CommandType commandType, string message) : this(
            requestId, commandType, message, null)
        {
        }

        /// <summary>
        /// All overloads funnel into this constructor, which is the only place RequestId and
        /// CommandType are assigned.
        /// </summary>
        public WebSocketRequestTimedOutException(Guid requestId, CommandType commandType, string message,
            Exception inner) : base(message, inner)
        {
            RequestId = requestId;
            CommandType = commandType;
        }

        /// <summary>
        /// RequestId can be reassigned after construction, while CommandType is fixed once the
        /// exception is built.
        /// </summary>
        public Guid RequestId { get; set; }

        public CommandType CommandType { get; }
    }

    [Serializable]
    [ClientData]
    public class WebSocketClosedException : GardalorException
    {
        public WebSocketClosedException()
        {
        }

        public WebSocketClosedException(string message) : base(message)
        {
        }

        public WebSocketClosedException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Restores the exception from serialized data by passing it to the base class.
        /// </summary>
        protected WebSocketClosedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }



    [Serializable]
    [ClientData]
    public class WebSocketAuthorizationFailedException : GardalorException
    {
        public WebSocketAuthorizationFailedException()
        {
        }

        public WebSocketAuthorizationFailedException(string message) : base(message)
        {
        }

        public WebSocketAuthorizationFailedException(string message, Exception inner) : base(message, inner)
        {
        }

        protected WebSocketAuthorizationFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
