using System;
using System.Runtime.Serialization;

namespace Basic.Exceptions
{
    /// <summary>
    /// The exception that is thrown when request for replacing an ip address failed.
    /// </summary>
    [Serializable]
    public class ChangeIpException : ApplicationException
    {
        /// <inheritdoc cref="T:System.Exception" />
        public ChangeIpException(string message)
            : base(message)
        {
        }

        /// <inheritdoc cref="T:System.Exception" />
        public ChangeIpException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <inheritdoc cref="T:System.Exception" />
        protected ChangeIpException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
