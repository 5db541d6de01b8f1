using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class InstallUpdateRequest : ServerRequest
    {
        public bool IsFirstPacket { get; set; }
        public byte[] Bytes { get; set; }
        public long BytesOffset { get; set; }
        public bool IsLastPacket { get; set; }
    }
}
