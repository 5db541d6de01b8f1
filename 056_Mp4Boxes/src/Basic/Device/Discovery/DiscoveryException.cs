using System;
using System.Runtime.Serialization;

namespace Basic.Device.Discovery
{
    /// <summary>
    /// Represents exception occurred in discovery module
    /// </summary>
    [Serializable]
    public class DiscoveryException : ApplicationException
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveryException"/> class
        /// </summary>
        public DiscoveryException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveryException"/> class
        /// with a specified error message and a reference to
        /// the inner exceprion that is the cause of this exception
        /// </summary>
        public DiscoveryException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Used for serialization
        /// </summary>
        protected DiscoveryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
