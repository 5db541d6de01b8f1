using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class RemoteClientCommandResultRequest
    {
        // <gen>
        public RemoteClientCommandResult RemoteClientCommandResult { get; set; }
        // </gen>
    }
}
