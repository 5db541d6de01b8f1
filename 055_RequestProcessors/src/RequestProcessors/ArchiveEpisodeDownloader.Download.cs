using Gardalor.ArchiveEpisodes;

namespace RequestProcessors
{
    /// <summary>IEpisodeDownload in the method form its readers call.</summary>
    public partial class ArchiveEpisodeDownloader
    {
        object IEpisodeDownload.Payload() => Payload;

        ArchiveEpisodeDownloadStatus IEpisodeDownload.Status() => Status;
    }
}
