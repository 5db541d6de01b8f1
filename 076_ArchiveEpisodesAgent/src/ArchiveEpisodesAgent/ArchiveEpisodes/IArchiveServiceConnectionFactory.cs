/*
 * Builds an IArchiveServiceConnection to the given service address using a basic-auth token.
 */
using System;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public interface IArchiveServiceConnectionFactory
    {
        IArchiveServiceConnection CreateConnection(Uri archiveService, string basicAuthToken);
    }
}
