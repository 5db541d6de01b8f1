using AnalystConfiguration;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ProcessorContext
    {
        // <gen>
        public ArchiveSource GetArchiveSource() { throw new NotImplementedException(); }
        // </gen>
    }
}
