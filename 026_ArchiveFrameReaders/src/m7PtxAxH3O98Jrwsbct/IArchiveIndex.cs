using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace m7PtxAxH3O98Jrwsbct
{
    /// <summary>
    /// What playback reads from an archive: frame links near a time, and frames from a link.
    /// </summary>
    public interface IArchiveIndex
    {
        /// <summary>
        /// True when the archive holds frames of the channel at or after the time.
        /// </summary>
        bool HasNewArchiveData(Guid channelId, DateTime time);

        /// <summary>
        /// Up to count links of frames of the type from the time on, forward or back.
        /// </summary>
        List<FrameLink> GetFrameLinks(Guid channelId, DateTime time, bool forward, int count, FrameTypes frameType);

        /// <summary>
        /// Reads count frames from the frame the link points to (or the one nearest its time),
        /// skipping offset frames first. With getLargeRawFrames the frames the first one depends on come
        /// first and mainIndex tells where it is. Returns the number of frames read.
        /// </summary>
        int ReadRawFrames(FrameLink link, int offset, int count, bool forward, RawFrameWrapper[] cachedFrames, FrameLink[] cachedLinks, bool getLargeRawFrames, out int mainIndex, out RawFrameWrapper[] frames, out FrameLink[] links);
    }
}
