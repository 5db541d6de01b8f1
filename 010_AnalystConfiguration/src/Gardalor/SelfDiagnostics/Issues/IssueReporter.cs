using System;
using System.Collections.Generic;

namespace Gardalor.SelfDiagnostics.Issues
{
    [Serializable]

    public class IssueReporter
    {
    }
}
