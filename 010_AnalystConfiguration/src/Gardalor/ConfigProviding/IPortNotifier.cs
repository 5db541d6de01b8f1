using Gardalor.ClientServer.RemoteClientControl.Processors;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    public interface IPortNotifier
    {
        // <gen>
        List<RemoteConnectionInfo> Qc956FtxicT();
        // </gen>
    }
}
