/*
 * Defines an exception for the case where no queue channels are found. It has the same four
 * constructors as its face counterpart, including the protected one for deserialization.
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
    internal class QueueChannelsNotFoundException : GardalorException
    {
        public QueueChannelsNotFoundException()
        {
        }

        public QueueChannelsNotFoundException(string message) : base(message)
        {
        }

        public QueueChannelsNotFoundException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// This constructor restores the exception from SerializationInfo, so instances marked
        /// [Serializable] can be deserialized.
        /// </summary>
        protected QueueChannelsNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
