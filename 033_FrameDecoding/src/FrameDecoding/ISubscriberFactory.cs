/*
 * Builds a frame queue writer from a stream type, a subscriber id, an int, a rotation mode and a
 * decoder subscriber.
 */
using System;

namespace FrameDecoding
{
    internal interface ISubscriberFactory
    {
        IFrameQueueWriter CreateSubscriber(Gardalor.IpDevices.ChannelStreamTypes p0, System.Guid p1, int p2, Gardalor.Config.RotationModes p3, Contracts.DecoderSubscriber p4);
    }
}
