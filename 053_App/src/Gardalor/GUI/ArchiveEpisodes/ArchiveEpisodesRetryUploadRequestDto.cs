/*
 * Episode ids sent as the JSON body of the retry-upload PUT request.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI.ArchiveEpisodes
{
    [Serializable]
    public class ArchiveEpisodesRetryUploadRequestDto
    {
        public List<long> Ids { get; set; }
    }
}
