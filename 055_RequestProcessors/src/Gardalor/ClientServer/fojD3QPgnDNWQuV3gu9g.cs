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
    public class fojD3QPgnDNWQuV3gu9g : ncQTpl3gLFwb8D0Nb0Vm
    {
        public fojD3QPgnDNWQuV3gu9g(ArchiveFramesReceiverParams receiverParams, wuT5yX3gAX6NPdRUsOQ8 source, int bufferSize,
            ArchiveFrameReaders.ArchiveSource archiveSource, ArchiveChannelType channelType)
            : base(receiverParams, source, bufferSize, archiveSource, channelType)
        {
        }
    }
}
