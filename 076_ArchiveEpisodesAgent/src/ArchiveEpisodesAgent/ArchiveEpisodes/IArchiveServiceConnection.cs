/*
 * Connection to an archive service that either uploads an episode by draining an IFramesEnumerator
 * or opens a download cursor for an episode. In the SignalR implementation, both calls first wait
 * for connection setup. FramesPackageSuccessfullyUploaded is raised once every frame of an upload
 * has been streamed.
 */
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public interface IArchiveServiceConnection
    {
        event Action FramesPackageSuccessfullyUploaded;

        Task<ArchiveEpisodeUploadStatus> UploadArchiveEpisodeAsync(
            long episodeId, 
            IFramesEnumerator framesEnumerator, 
            CancellationToken cancellationToken);

        Task<IArchiveEpisodeDownloadFramesEnumerator> GetArchiveEpisodeDownloadStreamAsync(
            long episodeId,
            ArchiveFramesReceiverParams archiveFramesReceiverParams,
            int bufferedReadPortion,
            CancellationToken cancellationToken);
    }
}
