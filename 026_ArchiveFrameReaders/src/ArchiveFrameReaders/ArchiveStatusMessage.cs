using System;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveFrameReaders
{
    /// <summary>
    /// One answer of an archive read session: a batch of frames of one stream with the link of its
    /// last frame, an end mark, or, with no frames, the end of reading.
    /// </summary>
    public class ArchiveStatusMessage : IDisposable
    {
        public Guid SessionId { get; }

        public FrameTypes FrameType { get; }

        public FrameRef Frames { get; private set; }

        public FrameLink LastLink { get; }

        public bool? IsEnd { get; }

        public ArchiveStatusMessage(Guid sessionId, FrameTypes frameType, FrameRef frames, FrameLink lastLink, bool? isEnd)
        {
            SessionId = sessionId;
            FrameType = frameType;
            Frames = frames;
            LastLink = lastLink;
            IsEnd = isEnd;
        }

        public ArchiveStatusMessage Copy()
        {
            return new ArchiveStatusMessage(SessionId, FrameType, Frames?.GetCopy(), LastLink, IsEnd);
        }

        public void Dispose()
        {
            Frames?.Dispose();
            Frames = null;
        }
    }
}
