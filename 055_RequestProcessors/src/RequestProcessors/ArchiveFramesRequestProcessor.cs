/*
 * Streams archive frames for one channel to a client. _Initialize subscribes to server config
 * changes and starts a FrameReceiver that reads from the archive service into a 2048-slot queue,
 * which it hands to the base class as queueReader. Run wraps the send callback so that each
 * frame's picture bytes follow its link. A config change rechecks the user's archive rights, and
 * losing them makes _WorkDone report completion. _Release clears the queue, unsubscribes and
 * releases the receiver.
 */
using System;
using AppEnvironment;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using FrameReceiving;
using ServerCore;

namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    public class ArchiveFramesRequestProcessor : StreamedRequestProcessor<ArchiveFramesRequest, object>
    {
        private readonly RequestContext2 _server;
        private readonly ICommonConfigController _commonConfigReader;
        private readonly IAuthorizator _authorizator;
        /// <summary>
        /// _authInfo and channelId are kept from the request so ReconfigureServerConfig can recheck
        /// rights later.
        /// </summary>
        private AuthInfo _authInfo;
        private Guid channelId;
        /// <summary>
        /// Set only by ReconfigureServerConfig. Once true, it ends the stream through _WorkDone.
        /// </summary>
        private bool noRightsForArchive;
        private readonly DataQueue<object> _queue;
        private FrameReceiver _archiveReader;

        public override string ToString()
        {
            return $"ArchiveFramesRequestProcessor";
        }

        public ArchiveFramesRequestProcessor(RequestContext2 server, ICommonConfigController commonConfigReader, IAuthorizator authorizator)
        {
            _queue = new DataQueue<object>(2048);
            _server = server;
            _commonConfigReader = commonConfigReader;
            _authorizator = authorizator;
            // This is the default limit. CheckNetworkTypeTypeAndSetQueueCapasity may raise it on
            // public networks.
            MaxSentObjects = 5;
            queueReader = _queue;
        }

        protected override void _Initialize(ArchiveFramesRequest request)
        {
            _authInfo = request.AuthInfo;
            channelId = request.ChannelId;
            // The handler stays subscribed until _Release removes it.
            _commonConfigReader.ConfigOnServerChanged += ReconfigureServerConfig;
            var receiverParams = request.ReceiverParams;
            // If the client may not receive sound frames, the parameters are rebuilt with every
            // other value copied and a null sound link.
            if (receiverParams.SoundLink != null && !_server.CanSendSoundFrames(request, ClientData))
            {
                receiverParams = new ArchiveFramesReceiverParams(receiverParams.GroupId, receiverParams.ChannelId, receiverParams.VideoLink,
                    null, receiverParams.SessionId, receiverParams.IsForward, receiverParams.Speed, receiverParams.CanSkipFrames, 
                    receiverParams.ForceOnlyI, receiverParams.ForceOnlyIfromDb, receiverParams.OneVideoFrameOnly, receiverParams.SearchType,
                    receiverParams.DisableOldArchive);
            }
            _archiveReader = new FrameReceiver(new FrameReceiverSource(ServerCoreAccessor.GetArchiveService()), 
                receiverParams, _queue, request.MaxBufferedVideoFrames, request.ArchiveType);
            // Frames are pushed into _queue from here on, so _WorkDone depends on IsSending and
            // the queue count.
            _archiveReader.StartSendingArchiveFrames();
        }

        /// <summary>
        /// A frame's picture bytes (RawFrame.UndecodedRefData) are not serialized with it: after each frame's link its bytes
        /// follow as a byte[] (when it has any), which a reader puts back into the frame before the link.
        /// </summary>
        protected override void Run(ArchiveFramesRequest request, Action<object> send)
        {
            Gardalor.RealTimeFrameProviding.RawFrameWrapper frame = null;
            base.Run(request, answer =>
            {
                send(answer);
                if (answer is Gardalor.RealTimeFrameProviding.RawFrameWrapper wrapper)
                    frame = wrapper;
                else if (answer is FrameLink && frame != null)
                {
                    // A frame with no undecoded data, or no pixels, sends nothing after its link.
                    var bytes = frame.Frame?.UndecodedRefData?.GetPixels();
                    if (bytes != null)
                        send(bytes);
                    // Clearing the remembered frame means a later link with no new wrapper sends
                    // no bytes.
                    frame = null;
                }
            });
        }

        protected override void _PrepareDataForSending(ArchiveFramesRequest request)
        {
            
        }

        protected override bool _WorkDone
        {
            get
            {
                if (noRightsForArchive)
                    return true;
                // The property pattern is false for a null receiver too. The stream is done once
                // no receiver is sending and the queue is empty.
                return !(_archiveReader is { IsSending: true })
                       && _queue.Count == 0;
            }
        }

        protected override void _Release()
        {
            // Clearing first drops queued frames so nothing more is sent after release.
            _queue?.Clear();
            _commonConfigReader.ConfigOnServerChanged -= ReconfigureServerConfig;
            _archiveReader?.Release();
        }

        protected override Exception _ValidateRequestSafe(ArchiveFramesRequest request)
        {
            CheckNetworkTypeTypeAndSetQueueCapasity(request.ReceiverParams);
            return _server.ValidateRequst(request, ClientData);
        }

        private void ReconfigureServerConfig()
        {
            try
            {
                // If the user lookup or rights check throws, the error is only logged and
                // noRightsForArchive keeps its previous value.
                var user = _authorizator.TryGetAuthenticatedUser(_authInfo);
                noRightsForArchive = !_authorizator.IsGrantedArchiveForUser(user, channelId);
            }
            catch (Exception ex)
            {
                LoggerFactory.LogError(ex, "Error check user access permission");
            }
        }

        private void CheckNetworkTypeTypeAndSetQueueCapasity(ArchiveFramesReceiverParams request)
        {
            if (NetworkType == NetworkType.Public)
            {
                // On a public network the limit is 5 when frames may be skipped and 100 otherwise.
                // Other network types keep the constructor's 5.
                MaxSentObjects = (byte)(request.CanSkipFrames ? 5 : 100);
            }
        }
    }
}
