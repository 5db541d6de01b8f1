using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class IssueStateConverter
    {
        public static Gardalor.SelfDiagnostics.Issues.IssueState FromIssue(Gardalor.ClientServer.SelfDiagnostics.SelfDiagnosticsIssue issue)
        {
            return new Gardalor.SelfDiagnostics.Issues.IssueState { IssueId = issue.IssueId, ServerId = issue.ServerId, StateId = issue.StateId, ObjectId = issue.ObjectId, Parameter = issue.Parameter };
        }

        public static Gardalor.ClientServer.SelfDiagnostics.SelfDiagnosticsIssue ToDto(Gardalor.SelfDiagnostics.Issues.IssueState state)
        {
            return new Gardalor.ClientServer.SelfDiagnostics.SelfDiagnosticsIssue { IssueId = state.IssueId, ServerId = state.ServerId, StateId = state.StateId, ObjectId = state.ObjectId, Status = state.Status?.ToString(), Parameter = state.Parameter };
        }
    }
}
