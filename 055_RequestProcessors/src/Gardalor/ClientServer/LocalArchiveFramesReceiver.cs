using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;

namespace Gardalor.ClientServer
{
    /// <summary>The archive frames receiver (026's): from the request's link on, the channel's frames into the job's context.</summary>
    public class LocalArchiveFramesReceiver : ServerFramesReceiver
    {
        public LocalArchiveFramesReceiver(ArchiveFramesReceiverParams receiverParams, ArchiveFramesJobContext source, int bufferSize,
            ArchiveFrameReaders.ArchiveSource archiveSource, ArchiveChannelType channelType)
            : base(receiverParams, source, bufferSize, archiveSource, channelType)
        {
        }
    }
}
