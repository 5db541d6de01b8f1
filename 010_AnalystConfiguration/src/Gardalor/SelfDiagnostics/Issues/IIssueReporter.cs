using System;
using System.Collections.Generic;

namespace Gardalor.SelfDiagnostics.Issues
{
    public interface IIssueReporter
    {
        object AddSelfDiagnosticsIssue(IssueState arg0);
        object RegisterSelfDiagnosticsStateIfChanged(IssueState arg0);
    }
}
