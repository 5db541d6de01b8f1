using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class GetNonExistedPlansRequest : Gardalor.ClientServer.ServerRequest
    {
        public string ServerUrl { get; set; }
        public List<Guid> PlansIds { get; set; }
    }
}
