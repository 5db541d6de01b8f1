using AnalystConfiguration;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ProcessorContext
    {
        // <gen>
        public AutoVprsSourceImport GetArchiveSource() { throw new NotImplementedException(); }
        // </gen>
    }
}
