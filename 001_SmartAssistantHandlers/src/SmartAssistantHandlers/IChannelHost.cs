/*
 * Holds a settable ISmartAssistantClient Channel and sends a key paired with a Guid.
 */
using EventAttachments;
using System;

namespace SmartAssistantHandlers
{
    internal interface IChannelHost : IBotComponent
    {
        ISmartAssistantClient Channel { get; set; }

        void Send(PersonSubscriptionKey key, Guid id);
    }
}
