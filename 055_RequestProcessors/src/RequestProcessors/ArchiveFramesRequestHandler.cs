namespace RequestProcessors
{
    using System;
    using Gardalor;
    using Gardalor.Archive;
    using Gardalor.Archiving;
    using Gardalor.ClientServer;
    using Gardalor.Config;
    using I3kFg7PHw1p2F0hMRpsq;
    using ArchiveFramesReceiverFabric = ServerCore.ArchiveFramesReceiverFabric;
    using ncQTpl3gLFwb8D0Nb0Vm = ServerCore.ncQTpl3gLFwb8D0Nb0Vm;
    using ntC63O37kRCCb315vN0i = ServerCore.ntC63O37kRCCb315vN0i;
    using wuT5yX3gAX6NPdRUsOQ8 = ServerCore.wuT5yX3gAX6NPdRUsOQ8;
    using ArchiveManager = ArchiveStorage.ArchiveManager;
    using IAnalyticsLifecycle = Logging.IAnalyticsLifecycle;

    /// <summary>
    /// Creates archive frame receivers backed by the archive manager; sessions are not supported.
    /// </summary>
    internal class ArchiveFramesRequestHandler : ArchiveFramesReceiverFabric, IAnalyticsLifecycle
    {
        private readonly ArchiveManager archiveManager;

        public ArchiveFramesRequestHandler(ArchiveManager archiveManager)
        {
            this.archiveManager = archiveManager;
        }

        /// <summary>
        /// The user and server URLs are ignored, and the channel type is always Default.
        /// </summary>
        public ncQTpl3gLFwb8D0Nb0Vm CreateFramesReceiver(ArchiveFramesReceiverParams receiverParams,
                                                    wuT5yX3gAX6NPdRUsOQ8 source,
                                                    int bufferSize,
                                                    User user = null,
                                                    ServerUrls serverUrls = null)
        {
            return new fojD3QPgnDNWQuV3gu9g(receiverParams,
                                                        source,
                                                        bufferSize,
                                                        new FrameReceiverSource(this.archiveManager),
                                                        ArchiveChannelType.Default);
        }

        /// <summary>
        /// Always throws; this handler only creates receivers.
        /// </summary>
        public ntC63O37kRCCb315vN0i CreateSession(AuthInfo authInfo)
        {
            throw new NotSupportedException();
        }
    }
}
