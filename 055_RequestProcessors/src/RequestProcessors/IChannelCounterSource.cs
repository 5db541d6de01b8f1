using System;

namespace RequestProcessors
{
    /// <summary>
    /// Frame counts and track numbers per media track.
    /// </summary>
    internal interface IChannelCounterSource
    {
        event Action<RtpFrame> ValueChanged;
        uint GetFrameCount(MediaTrack track);
        ushort GetTrackNumber(MediaTrack track);
    }
}
