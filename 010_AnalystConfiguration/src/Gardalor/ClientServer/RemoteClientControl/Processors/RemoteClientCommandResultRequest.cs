using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class RemoteClientCommandResultRequest : Gardalor.ClientServer.ServerRequest
    {
        public RemoteClientCommandResult RemoteClientCommandResult { get; set; }
    }
}
