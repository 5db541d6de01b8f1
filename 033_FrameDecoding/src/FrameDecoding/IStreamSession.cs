/*
 * A stream session exposes a capacity, opens subscriptions, removes subscribers by id and raises
 * an event when its state changes. The file also defines a settable length contract and a handler
 * that turns a command request into a response.
 */
using System;

namespace FrameDecoding
{
    internal interface IStreamSession
    {
        int Capacity { get; }

        SubscriptionHandle OpenStream(SubscriptionParameters p0);

        void RemoveSubscriber(System.Guid p0);

        event System.EventHandler StateChanged;
    }

    internal interface IBufferSize
    {
        int Length { get; set; }
    }

    internal interface IStreamRequestHandler
    {
        CommandResponse HandleRequest(CommandRequest p0);
    }
}
