/*
 * Application exception type with the usual set of constructors. The protected SerializationInfo
 * constructor lets an instance be rebuilt when it is deserialized.
 */
using System;
using System.Runtime.Serialization;
using Markers;

namespace PlateRecognition
{
    [Serializable]
    [EventMarker]
    public class CarException : ApplicationException
    {
        public CarException()
        {
        }

        public CarException(string message) : base(message)
        {
        }

        public CarException(string message, Exception inner) : base(message, inner)
        {
        }

        protected CarException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
