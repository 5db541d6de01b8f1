/*
 * JSON body of the episode delete request, carrying the ids to remove.
 */
using System;
using System.Collections.Generic;
using DeviceTypes;

namespace Gardalor.GUI.ArchiveEpisodes
{
    [Serializable]
    [SerializableDto]
    public class DeleteEpisodesRequestDto
    {
        public List<long> Ids { get; set; }
    }
}
