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
    public class UserRights
    {
        public System.Collections.Generic.IEnumerable<System.Guid> ForbiddenAnalyticModules { get; set; }
        public bool CanEditAnalyticPlugins { get; set; }
        public bool CanConfigure { get; set; }
        public System.Collections.Generic.List<System.Guid> AllowedChannels { get; set; }
    }
}
