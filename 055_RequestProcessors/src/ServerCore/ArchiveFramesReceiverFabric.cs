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
    /// <summary>Opens the server's archive for the request processors.</summary>
    public class ArchiveFramesReceiverFabric
    {
        /// <summary>A session of the user on the archive.</summary>
        public virtual ArchiveUserSession CreateReceiver(AuthInfo authInfo) => new ArchiveUserSession(authInfo);
    }
}
