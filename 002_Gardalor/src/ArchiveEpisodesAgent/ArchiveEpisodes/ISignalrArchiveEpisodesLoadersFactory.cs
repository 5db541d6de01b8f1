/*
 * Declares the factory that creates per-episode SignalR uploaders and downloaders bound to an
 * existing hub connection. The archive service connection passes its one hub connection into both,
 * so its loaders share a single transport.
 */
using Gardalor.Archiving;
using Microsoft.AspNetCore.SignalR.Client;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    internal interface ISignalrArchiveEpisodesLoadersFactory
    {
        SignalrArchiveEpisodeUploader CreateUploader(HubConnection archiveServerConnection,
            long episodeId,
            IFramesEnumerator framesEnumerator);
        
        SignalrArchiveEpisodeDownloader CreateDownloader(HubConnection ltaConnection,
            long episodeId,
            ArchiveFramesReceiverParams archiveFramesReceiverParams,
            int bufferedReadPortion);
    }
}
