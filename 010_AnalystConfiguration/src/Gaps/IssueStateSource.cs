using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class IssueStateSource
    {
        // <gen>
        public void RemoveSdIssueState(object issueId, object serverId, object stateId) { throw new NotImplementedException(); }
        public object GetSelfDiagnosticsIssues() { throw new NotImplementedException(); }
        public object GetLocalServerSdIssuesStates() { throw new NotImplementedException(); }
        // </gen>
    }
}
