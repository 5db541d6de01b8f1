using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.SelfDiagnostics
{
    [Serializable]

    public class SelfDiagnosticsGetIssuesRequest : Gardalor.ClientServer.ServerRequest
    {
    }
}
