/*
 * Declares a connection to the archive service. It uploads an episode by pulling frames from an
 * enumerator, and downloads one as a status-reporting frame enumerator. It raises an event for
 * each frames package uploaded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Archiving;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    public interface IArchiveServiceConnection
    {
        event Action FramesPackageSuccessfullyUploaded;
        
        Task<ArchiveEpisodeUploadStatus> UploadArchiveEpisodeAsync(long episodeId, IFramesEnumerator framesEnumerator, CancellationToken cancellationToken);

        Task<IArchiveEpisodeDownloadFramesEnumerator> GetArchiveEpisodeDownloadStreamAsync(long episodeId, ArchiveFramesReceiverParams archiveFramesReceiverParams, int bufferedReadPortion, CancellationToken cancellationToken);
    }
}
