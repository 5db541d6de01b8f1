/*
 * One running episode download: its payload, its current status, and a task awaiting a status.
 */
using System.Threading.Tasks;
using Gardalor.ArchiveEpisodes;

namespace RequestProcessors
{
    public interface IEpisodeDownload
    {
        object Payload();
        ArchiveEpisodeDownloadStatus Status();
        Task<ArchiveEpisodeDownloadStatus> WaitForStatusAsync();
    }
}
