using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>A frames receiver: 026's archive frames receiver (Start, Stop, Join).</summary>
    public class ServerFramesReceiver : ArchiveFrameReaders.ArchiveFramesReceiver
    {
        protected ServerFramesReceiver(ArchiveFramesReceiverParams receiverParams, ArchiveFramesJobContext source, int bufferSize,
            ArchiveFrameReaders.ArchiveSource archiveSource, ArchiveChannelType channelType)
            : base(receiverParams, source, bufferSize, archiveSource, channelType)
        {
        }
    }
}
