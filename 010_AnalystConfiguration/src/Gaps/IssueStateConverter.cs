using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class IssueStateConverter
    {
        // <gen>
        public static object FromIssue(object selfDiagnosticsIssue) { throw new NotImplementedException(); }
        // </gen>
    }
}
