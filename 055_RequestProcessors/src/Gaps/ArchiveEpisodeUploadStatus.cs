using System;

namespace Gardalor.ArchiveEpisodes
{
    public enum ArchiveEpisodeUploadStatus
    {
    }
}
