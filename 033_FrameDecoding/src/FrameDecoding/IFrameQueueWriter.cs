/*
 * A frame writer bound to one subscriber id that combines the generic queue writer with disposal;
 * its members mirror IFrameQueue, though it does not derive from it.
 */
using System;

namespace FrameDecoding
{
    internal interface IFrameQueueWriter : Gardalor.IQueueWriter<Gardalor.RealTimeFrameProviding.FrameRef>, System.IDisposable
    {
        /// <summary>
        /// This property has a setter, so the id can be changed after the writer is created.
        /// </summary>
        System.Guid SubscriberId { get; set; }

        void Write(Gardalor.RealTimeFrameProviding.FrameRef p0);

        Contracts.DecodedAsyncDistributor GetSubscriberInfo(Contracts.DecoderSubscriber p0);

        Contracts.FrameChannel GetSubscriberStatus(Contracts.DecoderSubscriber p0);

        int GetPendingCount();

        event SubscriberStreamChangedHandler ChannelStreamChanged;
    }
}
