/*
 * Data part of the GraphQL episode query reply, read through GraphqlResponseWrapper.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI.ArchiveEpisodes
{
    [Serializable]
    public class ArchiveEpisodesResponseDto
    {
        public List<ArchiveEpisode> Episodes { get; set; }
    }
}
