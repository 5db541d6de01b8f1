using System.Linq;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class IssueStateSource : Gardalor.SelfDiagnostics.Issues.IssueReporter
    {
        public void RemoveSdIssueState(Guid issueId, Guid serverId, Guid stateId) => States.RemoveAll(s => s.IssueId == issueId && s.ServerId == serverId && s.StateId == stateId);
        public List<Gardalor.SelfDiagnostics.Issues.IssueState> GetSelfDiagnosticsIssues() => States.ToList();

        public List<Gardalor.SelfDiagnostics.Issues.IssueState> States { get; } = new List<Gardalor.SelfDiagnostics.Issues.IssueState>();
        public List<Gardalor.SelfDiagnostics.Issues.IssueState> GetLocalServerSdIssuesStates() => States.ToList();
    }
}
