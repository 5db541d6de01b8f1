/*
 * Serves video archive queries by passing the channel id and time range straight to
 * ArchiveFragmentReader and returning its fragment sequence as is.
 */
using System;
using System.Collections.Generic;
using Gardalor.Archiving;

namespace RequestProcessors
{
    /// <summary>
    /// Fragments repository.
    /// </summary>
    internal class ArchiveFragmentProvider : IVideoArchive
    {
        public IEnumerable<VideoFragment> GetVideoFragments(Guid channelId, DateTime beginTime, DateTime endTime)
        {
            return ArchiveFragmentReader.EnumerateArchiveFragments(channelId, beginTime, endTime);
        }
    }
}
