/*
 * Builds archive service connections from a service URI and an authorization token.
 */
using System;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public interface IArchiveServiceConnectionFactory
    {
        IArchiveServiceConnection CreateConnection(Uri archiveService, string basicAuthToken);
    }
}
