/*
 * Filter and paging settings for the episode search, serialized as the JSON body posted to the
 * episodes search endpoint. They cover a start-time window, user, camera and comment filters, sort
 * order on start time, and Limit and Offset for paging.
 */
using System;
using System.Collections.Generic;
using Gardalor.NewArchive;
using Gardalor.Util.ToStringCustomizing;

namespace Gardalor.GUI.ArchiveEpisodes
{
    [Serializable]
    public class ArchiveEpisodeLoadParameters
    {
        public DateTime MinStartTimeUtc { get; set; }

        public DateTime MaxStartTimeUtc { get; set; }

        public List<Guid> UserIds { get; set; }

        public string Comment { get; set; }

        public List<Guid> CameraIds { get; set; }

        public SortOrder StartTimeUtcSortOrder { get; set; }

        public int Limit { get; set; }

        public int Offset { get; set; }
    }
}
