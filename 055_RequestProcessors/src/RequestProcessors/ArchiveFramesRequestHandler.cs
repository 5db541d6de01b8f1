/*
 * Builds frame receivers for archive frame requests, all reading through one ArchiveManager
 * supplied at construction. CreateFramesReceiver returns a LocalArchiveFramesReceiver that reads
 * through that manager on the default channel type. Creating user sessions is not supported here.
 */
namespace RequestProcessors
{
    using System;
    using Gardalor;
    using Gardalor.Archive;
    using Gardalor.Archiving;
    using Gardalor.ClientServer;
    using Gardalor.Config;
    using ArchiveFramesReceiverFabric = ServerCore.ArchiveFramesReceiverFabric;
    using ServerFramesReceiver = ServerCore.ServerFramesReceiver;
    using ArchiveUserSession = ServerCore.ArchiveUserSession;
    using ArchiveFramesJobContext = ServerCore.ArchiveFramesJobContext;
    using ArchiveManager = ArchiveStorage.ArchiveManager;
    using IAnalyticsLifecycle = Logging.IAnalyticsLifecycle;

    internal class ArchiveFramesRequestHandler : ArchiveFramesReceiverFabric, IAnalyticsLifecycle
    {
        /// <summary>
        /// Shared by every receiver this handler creates and never replaced after construction.
        /// </summary>
        private readonly ArchiveManager archiveManager;

        public ArchiveFramesRequestHandler(ArchiveManager archiveManager)
        {
            this.archiveManager = archiveManager;
        }

        public ServerFramesReceiver CreateFramesReceiver(ArchiveFramesReceiverParams receiverParams,
                                                    ArchiveFramesJobContext source,
                                                    int bufferSize,
                                                    User user = null,
                                                    ServerUrls serverUrls = null)
        {
            // Each call wraps the shared manager in a fresh FrameReceiverSource, so receivers
            // share the storage but not a source object.
            return new LocalArchiveFramesReceiver(receiverParams,
                                                        source,
                                                        bufferSize,
                                                        new FrameReceiverSource(this.archiveManager),
                                                        ArchiveChannelType.Default);
        }

        public ArchiveUserSession CreateSession(AuthInfo authInfo)
        {
            // Callers that ask this handler for a session always get NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
