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
    public class ncQTpl3gLFwb8D0Nb0Vm : ArchiveFrameReaders.ArchiveFramesReceiver
    {
        protected ncQTpl3gLFwb8D0Nb0Vm(ArchiveFramesReceiverParams receiverParams, wuT5yX3gAX6NPdRUsOQ8 source, int bufferSize,
            ArchiveFrameReaders.ArchiveSource archiveSource, ArchiveChannelType channelType)
            : base(receiverParams, source, bufferSize, archiveSource, channelType)
        {
        }
    }
}
