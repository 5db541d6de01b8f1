using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SelfDiagnosticsForceRemoveIssueRequest : Gardalor.ClientServer.ServerRequest
    {
        public dynamic SelfDiagnosticsIssue { get; set; }
    }
}
