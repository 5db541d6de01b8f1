using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class IssueCode
    {
        public static dynamic ArchiveIsBroken { get; set; }
        public static dynamic OsHighLoadCpu { get; set; }
        public static dynamic OsHighLoadMem { get; set; }
    }
}
