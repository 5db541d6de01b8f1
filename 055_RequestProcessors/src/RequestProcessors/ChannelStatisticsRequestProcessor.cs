/*
 * Answers a channel statistics request with one snapshot of the channel's stream statistics,
 * streamed through a one-item queue that the base streaming processor reads from. Validation runs
 * the request context's channel check first, then confirms the channel is configured and bound to
 * this server. Initialization takes the snapshot and enqueues it. The work counts as done once the
 * queue is empty, so the stream ends after that one object, or at once if the snapshot failed.
 */
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Statistics;
using ServerCore;
using ServerRequest = ServerCore.ServerRequest;

namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    internal class ChannelStatisticsRequestProcessor : StreamedRequestProcessor<ChannelStatisticsRequest, ChannelStatistics>
    {
        private readonly RequestContext2 _server;
        private readonly IChannelsConfigReader _configReader;
        private readonly IRtChannelsProvider _cameraProvider;

        private readonly DataQueue<ChannelStatistics> _data;

        public ChannelStatisticsRequestProcessor(RequestContext2 server, IChannelsConfigReader configReader, IRtChannelsProvider cameraProvider)
        {
            _server = server;
            _configReader = configReader;
            _cameraProvider = cameraProvider;

            // The queue is handed to the base class as its reader, and at most one object is sent,
            // matching the single snapshot enqueued in _Initialize.
            _data = new DataQueue<ChannelStatistics>(1, false, false);
            base.MaxSentObjects = 1;
            queueReader = _data;
        }

        public override string ToString()
        {
            return "ChannelStatisticRequestProcessor";
        }

        protected override Exception _ValidateRequestSafe(ChannelStatisticsRequest c)
        {
            Exception d = _server.ValidateChannelRequest(c, base.ClientData);
            if (d != null)
                return d;

            return ValidateChannelOwnership(c);
        }

        protected override void _Initialize(ChannelStatisticsRequest c)
        {
            try
            {
                ChannelStatistics d = _cameraProvider.GetRealTimeCameraChannel(c.ChannelId).GetStreamsStatistics();

                _data.Enqueue(d);
            }
            catch (Exception f)
            {
                // Errors are only logged, so the queue stays empty, _WorkDone is true, and nothing
                // is sent.
                LoggerFactory.LogError(f, ToString() + ": Failed to get data for sending.");
            }
        }

        protected override void _PrepareDataForSending(ChannelStatisticsRequest c)
        {
        }

        protected override bool _WorkDone
        {
            get
            {
                return _data.Count <= 0;
            }
        }

        protected override void _Release()
        {
        }

        /// <summary>
        /// A channel whose config binds it to another server's id fails here even though it exists.
        /// A missing configuration fails before any channel lookup.
        /// </summary>
        private Exception ValidateChannelOwnership(ServerRequest c)
        {
            Guid d = c.ChannelId;

            if (!_configReader.ConfigExists)
                return new GardalorException(ErrorMessages.ErrorMessages.ConfigurationNotFound());

            ChannelFullConfig f = _configReader.FindChannelConfig(d);
            if (f == null)
                return new GardalorException(String.Format("Channel:{0} None in configuration", d));

            Guid r = f.Bindings.ServerId;
            Guid p = ServerCoreAccessor.GetServerId();

            if (r != p)
                return new GardalorException(String.Format("Channel: {0} Does not belong to the server: {1}", d, p));

            return null;
        }
    }
}
