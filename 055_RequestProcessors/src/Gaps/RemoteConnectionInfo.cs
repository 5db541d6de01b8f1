using System;

namespace Gardalor.ClientServer.RemoteClientControl
{
    public class RemoteConnectionInfo
    {
    }
}
