/*
 * One archive download session: it uploads an episode's frames taken from a raw frame reader, or
 * starts an episode download for one stream index. Both calls are asynchronous and cancellable.
 */
using System;
using System.Threading.Tasks;
using Gardalor.ArchiveEpisodes;
using Gardalor.Archiving;

namespace RequestProcessors
{
    public interface IArchiveDownloadSession : IDisposable
    {
        Task<ArchiveEpisodeUploadStatus> UploadEpisodeAsync(long episodeId, IRawFrameReader reader, System.Threading.CancellationToken cancellationToken);
        Task<IEpisodeDownload> StartEpisodeDownloadAsync(long episodeId, ArchiveFramesReceiverParams receiverParams, int streamIndex, System.Threading.CancellationToken cancellationToken);
    }
}
