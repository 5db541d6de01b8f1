using System;
using System.Collections.Generic;

namespace AppEnvironment
{
   public enum IssueStatus
    {
        Resolved,
    }
}
