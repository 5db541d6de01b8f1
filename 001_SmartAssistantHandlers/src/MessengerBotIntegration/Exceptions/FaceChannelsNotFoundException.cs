/*
 * Defines an exception for the case where no face channels are found. It uses the standard four
 * constructors, including the protected one that rebuilds it from serialized data.
 */
using System;
using System.Runtime.Serialization;
using Gardalor;
using SmartAssistantHandlers;

// ReSharper disable once CheckNamespace
namespace MessengerBotIntegration.Exceptions
{
    [Serializable]
    [EventAttachments.ApiContract]
    internal class FaceChannelsNotFoundException : GardalorException
    {
        public FaceChannelsNotFoundException()
        {
        }

        public FaceChannelsNotFoundException(string message) : base(message)
        {
        }

        public FaceChannelsNotFoundException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// This constructor restores the exception from SerializationInfo, so instances marked
        /// [Serializable] can be deserialized.
        /// </summary>
        protected FaceChannelsNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
