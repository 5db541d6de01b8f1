/*
 * Opens archive frames for an episode upload request by building a new chain on every call: an API
 * client feeds ArchiveFramesRequestHandler, which goes into ChannelFrameProvider, whose frame
 * source for the request's camera is wrapped in an ArchiveFrameStream bounded by the request's
 * actual end time and end time. Nothing is cached between calls.
 */
using Gardalor.Config;
using Gardalor.ClientServer;
using System.Threading;
using ServerCore;

namespace RequestProcessors
{
    class RealTimeFrameSourceFactory : IArchiveFrameOpener, Logging.IAnalyticsLifecycle
    {
        private readonly IChannelsConfigReader channelsConfigReader;
        private readonly IMultiServerConfigReader multiServerConfigReader;
        private readonly ApiClientFactory apiClientFactory;

        public RealTimeFrameSourceFactory(IChannelsConfigReader channelsConfigReader, IMultiServerConfigReader multiServerConfigReader, ApiClientFactory apiClientFactory)
        {
            this.channelsConfigReader = channelsConfigReader;
            this.multiServerConfigReader = multiServerConfigReader;
            this.apiClientFactory = apiClientFactory;
        }

        /// <summary>
        /// Reads only the camera id and the two end times from the request; the episode id is not
        /// used here.
        /// </summary>
        public IRawFrameReader OpenFrame(EpisodeUploadRequest request, CancellationToken cancellationToken)
        {
            // The two nulls and both false flags are passed as given; the caller's token goes on
            // to the stream.
            return new ArchiveFrameStream(new ChannelFrameProvider(new ArchiveFramesRequestHandler(apiClientFactory.CreateApiClient()), channelsConfigReader, multiServerConfigReader, null, null)
                .GetFrameSource(false, request.GetCameraId(), false), request.GetActualEndTimeUtc(), request.GetEndTimeUtc(), cancellationToken);
        }
    }
}
