/*
 * Exception that carries the request id of the frame it concerns, which can be read afterwards
 * through GetRequestId.
 */
using System;

namespace AgentCore
{
    internal class FrameIdException
        : Exception
    {
        private readonly Guid requestId;

        /// <summary>
        /// Chains with an empty message and no inner exception, so the id is the only detail kept.
        /// </summary>
        public FrameIdException(Guid requestId)
            : this(string.Empty, null, requestId)
        {
        }

        public FrameIdException(string message, Guid requestId)
            : this(message, null, requestId)
        {
        }

        public FrameIdException(string message, Exception innerException, Guid requestId)
            : base(message, innerException)
        {
            this.requestId = requestId;
        }

        public Guid GetRequestId()
        {
            return requestId;
        }
    }
}
