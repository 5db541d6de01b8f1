/*
 * Opens a raw frame reader for an episode upload request, with cancellation.
 */
using Logging;

namespace RequestProcessors
{
    internal interface IArchiveFrameOpener : IAnalyticsLifecycle
    {
        IRawFrameReader OpenFrame(EpisodeUploadRequest request, System.Threading.CancellationToken cancellationToken);
    }
}
