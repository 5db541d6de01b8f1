using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.NewArchive;

namespace ArchiveCommon
{
    /// <summary>
    /// The time ranges and sizes of all streams of the archive, with the earliest and latest
    /// times per channel, kind and media.
    /// </summary>
    public class ArchiveInfo2
    {
        private readonly List<ArchiveRange> ranges;

        public ArchiveInfo2(List<ArchiveRange> ranges)
        {
            this.ranges = ranges ?? new List<ArchiveRange>();
        }

        public List<ArchiveRange> GetRanges() => ranges;

        private IEnumerable<ArchiveRange> Of(Guid channelId, ArchiveTypes archiveType, MediaTypes mediaType) =>
            ranges.Where(r => r.Key.Id == channelId && r.Key.MediaType == mediaType && (r.Key.ArchiveType & archiveType) == archiveType);

        public DateTime? GetFirstFrameTime(Guid channelId, ArchiveTypes archiveType, MediaTypes mediaType) =>
            Of(channelId, archiveType, mediaType).Select(r => (DateTime?)r.Start).Min();

        public DateTime? GetLastFrameTime(Guid channelId, ArchiveTypes archiveType, MediaTypes mediaType) =>
            Of(channelId, archiveType, mediaType).Select(r => (DateTime?)r.End).Max();

        public DateTime? GetMinTime(Guid channelId, ArchiveTypes archiveType, MediaTypes mediaType) => GetFirstFrameTime(channelId, archiveType, mediaType);

        public DateTime? GetMinTime(IEnumerable<Guid> channelIds)
        {
            var ids = new HashSet<Guid>(channelIds ?? Enumerable.Empty<Guid>());
            return ranges.Where(r => ids.Contains(r.Key.Id)).Select(r => (DateTime?)r.Start).Min();
        }

        public DateTime? GetMinTimeArchive() => ranges.Select(r => (DateTime?)r.Start).Min();

        public DateTime? GetMaxTime() => ranges.Select(r => (DateTime?)r.End).Max();

        public long GetTotalSize(IEnumerable<Guid> channelIds)
        {
            var ids = new HashSet<Guid>(channelIds ?? Enumerable.Empty<Guid>());
            return ranges.Where(r => ids.Contains(r.Key.Id)).Sum(r => r.Size);
        }
    }
}
