using System;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveFrameReaders
{
    /// <summary>
    /// A batch of frames read from the archive with their links, walked one frame at a time. The
    /// first batch of a reader (IsInitializing) holds a frame with the frames it depends on.
    /// </summary>
    public class FrameSequence
    {
        private readonly RawFrameWrapper[] frames;
        private readonly FrameLink[] links;
        private readonly bool isInitializing;
        private int position;

        public FrameSequence(RawFrameWrapper[] frames, FrameLink[] links, bool isInitializing)
        {
            if (frames == null || links == null || frames.Length == 0 || frames.Length != links.Length)
                throw new ArgumentException("A frame sequence needs one link per frame and at least one frame.");
            this.frames = frames;
            this.links = links;
            this.isInitializing = isInitializing;
        }

        public bool IsInitializing()
        {
            return isInitializing;
        }

        public RawFrameWrapper CurrentFrame()
        {
            return frames[position];
        }

        public FrameLink CurrentFrameLink()
        {
            return links[position];
        }

        public DateTime CurrentTimeStamp()
        {
            return frames[position].TimeStamp;
        }

        /// <summary>
        /// Moves to the next frame; false, staying on the last one, when there is none.
        /// </summary>
        public bool TryAdvance()
        {
            if (position + 1 >= frames.Length)
                return false;
            position++;
            return true;
        }
    }
}
