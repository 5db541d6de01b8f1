using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    public interface IServerStatusService
    {
    }
}
