using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.RawFrames;
using Gardalor.RealTimeFrameProviding;

namespace m7PtxAxH3O98Jrwsbct
{
    /// <summary>
    /// Reads frames of an archive loaded whole (an archive file opened on its own, without the
    /// archive service): per channel the frames in time order. A position is the channel id and
    /// the frame's number.
    /// </summary>
    public class ArchiveIndexReader
    {
        private readonly Dictionary<Guid, RawFrameWrapper[]> channels;

        public ArchiveIndexReader(IDictionary<Guid, IEnumerable<RawFrameWrapper>> frames)
        {
            channels = frames.ToDictionary(p => p.Key, p => p.Value.OrderBy(f => f.TimeStamp).ToArray());
        }

        /// <summary>
        /// The first frame of the kind at the time or after it; by time (reverse or fast play) the
        /// first key frame. Null when there is none.
        /// </summary>
        public ArchivePos GetArchivePos(Guid channelId, bool videoOnly, DateTime time, bool byTime)
        {
            if (!channels.TryGetValue(channelId, out var frames))
                return null;
            for (int i = 0; i < frames.Length; i++)
            {
                if (frames[i].TimeStamp >= time && Fits(frames[i], videoOnly, byTime))
                    return new ArchivePos(channelId, i);
            }
            return null;
        }

        /// <summary>
        /// The next (or previous) frame of the kind; by time only key frames. Null at the end.
        /// </summary>
        public ArchivePos CalcNextArchivePos(Guid channelId, bool videoOnly, ArchivePos pos, bool forward, bool byTime)
        {
            if (pos == null || !channels.TryGetValue(channelId, out var frames))
                return null;
            int step = forward ? 1 : -1;
            for (long i = pos.FilePos + step; i >= 0 && i < frames.Length; i += step)
            {
                if (Fits(frames[i], videoOnly, byTime))
                    return new ArchivePos(channelId, i);
            }
            return null;
        }

        /// <summary>
        /// The frame at the position; with depends also the frames it needs, from its key frame on.
        /// </summary>
        public FrameRef GetArchiveFrame(Guid channelId, bool videoOnly, ArchivePos pos, bool withDepends)
        {
            if (pos == null || !channels.TryGetValue(channelId, out var frames) || pos.FilePos < 0 || pos.FilePos >= frames.Length)
                return null;
            int index = (int)pos.FilePos;
            if (!withDepends || !frames[index].IsVideoFrame())
                return new FrameRef(frames[index], channelId);
            int first = KeyFrameOf(frames, index);
            var chain = new List<RawFrameWrapper>();
            for (int i = first; i <= index; i++)
            {
                if (frames[i].IsVideoFrame())
                    chain.Add(frames[i]);
            }
            return new FrameRef(chain.ToArray(), channelId);
        }

        private static bool Fits(RawFrameWrapper frame, bool videoOnly, bool keyOnly)
        {
            if (videoOnly && !frame.IsVideoFrame())
                return false;
            return !keyOnly || !frame.IsVideoFrame() || !frame.IsDependentFrame();
        }

        private static int KeyFrameOf(RawFrameWrapper[] frames, int index)
        {
            if (!frames[index].IsVideoFrame())
                return index;
            for (int i = index; i >= 0; i--)
            {
                if (frames[i].IsVideoFrame() && !frames[i].IsDependentFrame())
                    return i;
            }
            return index;
        }
    }
}
