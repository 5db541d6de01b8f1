/*
 * Exception whose only constructor needs both a message and an inner cause.
 */
using System;

namespace FrameProviding
{
    public class ExternalSystemWrappedException : Exception
    {
        public ExternalSystemWrappedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
