/*
 * One stateless class serves as both the archive connection factory and the episode loader
 * factory. Each method builds a new connection, uploader or downloader on every call. It passes
 * its arguments through unchanged, so callers own the hub connection they hand in.
 */
using System;
using Gardalor.Archiving;
using Microsoft.AspNetCore.SignalR.Client;
namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    internal class SignalrArchiveServiceEpisodesServicesFactory :
        IArchiveServiceConnectionFactory,
        ISignalrArchiveEpisodesLoadersFactory
    {
        public IArchiveServiceConnection CreateConnection(Uri archiveService, string basicAuthToken)
            => new SignalrArchiveServiceConnection(archiveService, basicAuthToken);

        public SignalrArchiveEpisodeUploader CreateUploader(
            HubConnection archiveServerConnection,
            long episodeId,
            IFramesEnumerator framesEnumerator
        ) =>
            new SignalrArchiveEpisodeUploader(archiveServerConnection, episodeId, framesEnumerator);

        /// <summary>
        /// The caller must supply an already usable hub connection; the downloader takes it, the
        /// episode id, the receiver settings and bufferedReadPortion as given.
        /// </summary>
        public SignalrArchiveEpisodeDownloader CreateDownloader(
            HubConnection ltaConnection,
            long episodeId,
            ArchiveFramesReceiverParams archiveFramesReceiverParams,
            int bufferedReadPortion
        ) =>
            new SignalrArchiveEpisodeDownloader(ltaConnection
                , episodeId
                , archiveFramesReceiverParams
                , bufferedReadPortion
            );
    }
}
