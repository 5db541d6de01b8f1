/*
 * Ids of the episodes to delete. The loader copies this list into a DeleteEpisodesRequestDto.
 */
using System.Collections.Generic;

namespace Gardalor.GUI.ArchiveEpisodes
{
    public class ArchiveEpisodesDeletedParameters
    {
        public List<long> Ids { get; set; }
    }
}
