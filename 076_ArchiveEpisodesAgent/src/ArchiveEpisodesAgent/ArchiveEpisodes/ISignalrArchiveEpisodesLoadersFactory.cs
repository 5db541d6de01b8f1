/*
 * Creates per-episode uploader and downloader objects bound to an existing SignalR hub connection.
 * SignalrArchiveServiceConnection calls it only after confirming the connection is usable, and
 * passes its own hubConnection.
 */
using Gardalor.Archiving;
using Microsoft.AspNetCore.SignalR.Client;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    internal interface ISignalrArchiveEpisodesLoadersFactory
    {
        SignalrArchiveEpisodeUploader CreateUploader(HubConnection archiveServerConnection, long episodeId, IFramesEnumerator framesEnumerator);

        SignalrArchiveEpisodeDownloader CreateDownloader(
            HubConnection ltaConnection, 
            long episodeId,
            ArchiveFramesReceiverParams archiveFramesReceiverParams,
            int bufferedReadPortion);
    }
}
