/*
 * Serializable ApplicationException subtype for substream errors, with the standard set of
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Basic.Device.CameraService
{
    [Serializable]
    public class SubStreamException : ApplicationException
    {
        public SubStreamException()
        {
        }

        public SubStreamException(string message) : base(message)
        {
        }

        public SubStreamException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor that restores the exception state through the base class when
        /// deserializing.
        /// </summary>
        protected SubStreamException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
