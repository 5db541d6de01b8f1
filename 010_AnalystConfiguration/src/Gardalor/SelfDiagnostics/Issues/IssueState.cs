using System;
using System.Collections.Generic;

namespace Gardalor.SelfDiagnostics.Issues
{
    [Serializable]

    public class IssueState
    {
        public IssueState()
        {
        }

        public IssueState(dynamic osHighLoadMem)
        {
            OsHighLoadMem = osHighLoadMem;
        }

        public dynamic OsHighLoadMem { get; set; }

        public string ObjectId { get; set; }
        public Guid IssueId { get; set; }
        public Guid ServerId { get; set; }
        public Guid StateId { get; set; }
        public dynamic Status { get; set; }
        public string Parameter { get; set; }
    }
}
