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
    /// <summary>The server's side of its clients' HTTP links: opens the streamed body of a response.</summary>
    public partial class GatewayClient
    {
        /// <summary>The output as a body written in pieces; a piece that takes longer than timeoutSeconds ends it.</summary>
        public ResponseStream OpenResponseStream(System.IO.Stream output, int timeoutSeconds, int flags) => new ResponseStream(output, timeoutSeconds * 1000);

        public ResponseStream CreateResponseStream(System.IO.Stream output, int timeoutSeconds, int flags) => OpenResponseStream(output, timeoutSeconds, flags);
    }
}
