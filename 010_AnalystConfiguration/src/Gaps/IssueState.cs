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

        public IssueState(object osHighLoadMem)
        {
            OsHighLoadMem = osHighLoadMem;
        }

        public object OsHighLoadMem { get; set; }

        // <gen>
        public string ObjectId { get; set; }
        public object Status { get; set; }
        public string Parameter { get; set; }
        // </gen>
    }
}
