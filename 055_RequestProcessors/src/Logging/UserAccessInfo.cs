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
    public class UserAccessInfo
    {
        public string UserName { get; set; }
        public UserRights Rights { get; set; }

        /// <summary>Whether the user may configure the server.</summary>
        public bool HasConfigAccess() => Rights != null && Rights.CanConfigure;
    }
}
