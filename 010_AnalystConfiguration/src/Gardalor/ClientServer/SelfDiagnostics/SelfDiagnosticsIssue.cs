using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.SelfDiagnostics
{
    [Serializable]

    public class SelfDiagnosticsIssue
    {
        public Guid IssueId { get; set; }
        public Guid ServerId { get; set; }
        public Guid StateId { get; set; }
        public string ObjectId { get; set; }
        public string Status { get; set; }
        public string Parameter { get; set; }
    }
}
