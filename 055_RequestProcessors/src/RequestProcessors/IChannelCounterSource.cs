/*
 * Gives per-track frame counts and sequence numbers, with subscribe and unsubscribe calls for
 * frame handlers.
 */
using System;

namespace RequestProcessors
{
    internal interface IChannelCounterSource
    {
        void SubscribeValueChanged(Action<RtpFrame> handler);
        void UnsubscribeValueChanged(Action<RtpFrame> handler);
        uint GetFrameCount(MediaTrack track);
        ushort GetSequenceNumber(MediaTrack track);
    }
}
