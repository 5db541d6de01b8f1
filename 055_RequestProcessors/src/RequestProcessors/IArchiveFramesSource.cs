/*
 * Serves archive frames: it opens an episode from an upload request and reports an upload status,
 * and it starts a frame download for one stream from a start position. Both calls are asynchronous
 * and cancellable.
 */
using System.Threading.Tasks;
using Gardalor.ArchiveEpisodes;
using Gardalor.Archiving;
using Logging;

namespace RequestProcessors
{
    public interface IArchiveFramesSource : IAnalyticsLifecycle
    {
        Task<ArchiveEpisodeUploadStatus> OpenEpisodeAsync(EpisodeUploadRequest request, System.Threading.CancellationToken cancellationToken);
        Task<IEpisodeDownload> StartFrameDownloadAsync(ArchiveFramesReceiverParams receiverParams, int streamIndex, long startPosition, System.Threading.CancellationToken cancellationToken);
    }
}
