/*
 * Defines the plugin's own serializable exception type, with the usual constructor set for a
 * message, a wrapped inner exception, or rebuilding from serialized data.
 */
using System;
using System.Runtime.Serialization;
using PluginContracts;

namespace FaceRecognition
{
    // This type must be serialized and deserialized when it is passed across an appdomain boundary.
    [Serializable]
    [PIvZFiJVCxbvBblq5HLd]
    public class FaceException : ApplicationException
    {
        public FaceException() { }

        public FaceException(string message)
            : base(message)
        {
        }

        public FaceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Deserialization constructor, which the runtime calls to rebuild the exception on the
        /// receiving side.
        /// </summary>
        protected FaceException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
