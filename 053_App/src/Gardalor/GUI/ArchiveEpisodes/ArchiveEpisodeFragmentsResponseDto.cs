/*
 * Shape of the fragment search reply. The loader returns its EpisodeFragments list unchanged.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI.ArchiveEpisodes
{
    [Serializable]
    public class ArchiveEpisodeFragmentsResponseDto
    {
        public List<ArchiveEpisodeFragment> EpisodeFragments { get; set; }
    }
}
