using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
    /// <summary>
    /// The archive as playback (026's ArchiveAccessor) reads it: a channel's recorded frames (video, and
    /// the other frames the archive task keeps beside it) merged by time. A frame link is the channel
    /// and the frame's time.
    /// </summary>
    public class ArchivePlaybackIndex : m7PtxAxH3O98Jrwsbct.IArchiveIndex
    {
        private readonly ArchiveManager archive;
        private readonly ArchiveTypes archiveType;

        public ArchivePlaybackIndex(ArchiveManager archive, ArchiveTypes archiveType = ArchiveTypes.Video)
        {
            this.archive = archive ?? throw new ArgumentNullException(nameof(archive));
            this.archiveType = archiveType;
        }

        public bool HasNewArchiveData(Guid channelId, DateTime time)
        {
            using (var source = archive.GetEventReader(Key(channelId, MediaTypes.Video)))
                return source != null && source.FindFragments(time, DateTime.MaxValue).Any(f => f.ToTimeUtc >= time);
        }

        public List<FrameLink> GetFrameLinks(Guid channelId, DateTime time, bool forward, int count, FrameTypes frameType)
        {
            return Read(channelId, time, forward, count, SearchTypes.Nearest)
                .Where(f => f.FrameType == frameType).Select(f => new FrameLink(channelId, f.TimeStamp, null)).ToList();
        }

        /// <summary>
        /// With getLargeRawFrames (forward) the frames from the key frame before the link's time come first and
        /// mainIndex is the first one at the time (before the recording: from its start); otherwise reading goes on after (or before) the link,
        /// skipping offset - 1 more frames.
        /// </summary>
        public int ReadRawFrames(FrameLink link, int offset, int count, bool forward, RawFrameWrapper[] cachedFrames, FrameLink[] cachedLinks,
            bool getLargeRawFrames, out int mainIndex, out RawFrameWrapper[] frames, out FrameLink[] links)
        {
            mainIndex = 0;
            List<RawFrameWrapper> read;
            if (getLargeRawFrames)
            {
                read = Read(link.Srcid, link.Timestmp, forward, count, SearchTypes.NearestIFrame, forward);
                // The engine's key frame search looks at or before the time: from before the recording, its start.
                if (read.Count == 0 && forward)
                    read = Read(link.Srcid, link.Timestmp, true, count, SearchTypes.Greater);
                mainIndex = Math.Max(0, read.FindIndex(f => forward ? f.TimeStamp >= link.Timestmp : f.TimeStamp <= link.Timestmp));
            }
            else
            {
                read = Read(link.Srcid, link.Timestmp, forward, count + Math.Max(0, offset - 1), forward ? SearchTypes.Greater : SearchTypes.Less)
                    .Skip(Math.Max(0, offset - 1)).ToList();
            }
            frames = read.ToArray();
            links = read.Select(f => new FrameLink(link.Srcid, f.TimeStamp, null)).ToArray();
            return frames.Length;
        }

        private ArchiveCommon.ArchiveKey Key(Guid channelId, MediaTypes mediaType) => new ArchiveCommon.ArchiveKey(archiveType, mediaType, channelId);

        /// <summary>
        /// Up to count frames of each stream from the time, merged in time order and cut to count; withDependencies
        /// puts the frames the first video frame depends on (the engine reads them with it) before it.
        /// </summary>
        private List<RawFrameWrapper> Read(Guid channelId, DateTime time, bool forward, int count, SearchTypes searchType, bool withDependencies = false)
        {
            var result = new List<RawFrameWrapper>();
            foreach (var mediaType in new[] { MediaTypes.Video, MediaTypes.Photo })
            {
                var key = Key(channelId, mediaType);
                using (var source = archive.GetEventReader(key))
                {
                    if (source == null)
                        continue;
                    using (var stream = source.CreateReader(time, mediaType == MediaTypes.Video ? searchType : (forward ? SearchTypes.GreaterOrEqual : SearchTypes.LessOrEqual)))
                    using (var reader = archive.CreateFrameReader(stream, key))
                    {
                        var chunks = reader.ReadRawFrames(new ArchiveCommon.ChunkRequest { Count = count, Forward = forward }, out _);
                        if (chunks != null)
                            result.AddRange(chunks.Where(c => c?.Chunk != null).Select(c => c.Chunk));
                        var first = chunks?.FirstOrDefault(c => c?.Chunk != null);
                        if (withDependencies && mediaType == MediaTypes.Video && first?.Dependencies != null)
                            result.AddRange(first.Dependencies.Where(d => d != null && d.TimeStamp < first.Chunk.TimeStamp)
                                .GroupBy(d => d.TimeStamp).Select(g => g.First()));
                    }
                }
            }
            var ordered = forward ? result.OrderBy(f => f.TimeStamp) : result.OrderByDescending(f => f.TimeStamp);
            return ordered.Take(count).ToList();
        }
    }
}
