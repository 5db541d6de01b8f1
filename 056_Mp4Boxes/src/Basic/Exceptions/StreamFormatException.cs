/*
 * Internal serializable exception that carries only a message, with no inner-exception
 * constructor.
 */
using System;

namespace Basic.Exceptions
{
    [Serializable]
    class StreamFormatException : Exception
    {
        public StreamFormatException(string message)
                : base(message)
            {
            }
    }
}
