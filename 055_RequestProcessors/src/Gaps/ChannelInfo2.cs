using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Logging
{
    public class ChannelInfo2
    {
        public bool IsDisabled { get; set; }
        public Guid DevTypeId { get; set; }
        public bool IsSoundOn { get; set; }
        public bool ArchiveEnabled { get; set; }
        public bool IsSoundRecOn { get; set; }
        public Guid Id { get; set; }
    }
}
