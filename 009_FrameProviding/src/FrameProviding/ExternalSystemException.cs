/*
 * External system failure exception, with a message and an optional underlying cause.
 */
using System;

namespace FrameProviding
{
    public class ExternalSystemException : Exception
    {
        public ExternalSystemException(string message) : base(message)
        {
        }

        public ExternalSystemException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
