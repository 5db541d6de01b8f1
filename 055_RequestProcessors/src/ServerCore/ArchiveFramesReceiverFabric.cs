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
        public virtual ntC63O37kRCCb315vN0i CreateReceiver(AuthInfo authInfo) => new ntC63O37kRCCb315vN0i(authInfo);
    }
}
