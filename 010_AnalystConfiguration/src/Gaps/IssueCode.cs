using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class IssueCode
    {
        // <gen>
        public static object ArchiveIsBroken { get; set; }
        public static object OsHighLoadCpu { get; set; }
        public static object OsHighLoadMem { get; set; }
        // </gen>
    }
}
