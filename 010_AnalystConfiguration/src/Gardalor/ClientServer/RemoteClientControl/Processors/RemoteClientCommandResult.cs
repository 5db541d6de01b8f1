using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class RemoteClientCommandResult
    {
        public Exception ExecutionException { get; set; }
        public dynamic ResultObject { get; set; }
        public Guid RemoteClientCommandId { get; set; }
    }
}
