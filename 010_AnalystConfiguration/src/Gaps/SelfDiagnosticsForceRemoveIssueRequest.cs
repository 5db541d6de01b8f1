using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SelfDiagnosticsForceRemoveIssueRequest
    {
        // <gen>
        public object SelfDiagnosticsIssue { get; set; }
        // </gen>
    }
}
