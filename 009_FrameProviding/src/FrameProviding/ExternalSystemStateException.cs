/*
 * Exception with only a message, for an external system in an unexpected state.
 */
using System;

namespace FrameProviding
{
    public class ExternalSystemStateException : Exception
    {
        public ExternalSystemStateException(string message) : base(message) {
        }
    }
}
